using System;

namespace PlayerPalPlugin
{
	//UPDATED Interface version 200604181200 No changes rquired for this update

	/// <summary>
	/// Playlist Collection
	/// </summary>
	public interface IPlaylistCollection
	{
		/// <summary>
		/// The number of playlists reachable by index.
		/// </summary>
		int Count{get;}
		/// <summary>
		/// Looks a playlist up by its name.
		/// </summary>
		IPlaylist ItemByName(string Name);
		IPlaylist ItemByIndex(int Index);
	}
}
