using System.Collections;

namespace PlayerPalPlugin
{
	//UPDATED Interface verison 200604181200
	/// <summary>
	/// Library interface for PlayerPal
	/// </summary>
	public interface ILibrary
	{
		int Count{get;}
		IPlaylist[] Playlists
		{
			get;
			set;
		}
		ITrack Add(string trackUrl);
		IPlaylist GetAll();
		IPlaylist GetByAlbum(string albumTitle);
		IPlaylist GetByAttribute(string attributeName, string attributeValue);
		IPlaylist GetByAuthor(string author);
		IPlaylist GetByGenre(string genre);
		IPlaylist PlaylistNamed(string name);
		IPlaylist NewPlaylist(string name);
		/// <summary>
		/// The flags choose whether a missing playlist is created and whether it is emptied.
		/// </summary>
		IPlaylist PlayerPalPlaylist(bool createIfMissing, bool empty);
		void DeletePlaylist(string name);

        // Returns the URL of the artwork for an album
        // typically this will be the absolute path to the artwork
        // but if the artwork is not held locally, this is the place to implement your custom remote location
        // No restrictions are made on the return url value
        string GetArtWorkUrl(string albumTitle);

		/// <summary>
		/// The delete flag decides whether the media is removed beyond the library entry.
		/// </summary>
		void Remove(ITrack track, bool delete);
		string[] PlaylistNames{get;}
		/// <summary>
		/// Lists the values of one attribute for the given media type.
		/// </summary>
		ArrayList GetAttributeStrings(string attributeName, string mediaType);
		
	}
	
}
