using System;

namespace PlayerPalPlugin
{
	/// <summary>
	/// Playlist interface for PlayerPal
	/// </summary>
	//UPDATED Interface version 200604181200 No changes rquired for this update
	public interface IPlaylist
	{
		int AttributeCount{get;}
		int Count{get;}
		bool IsIdentical{get;}
		/// <summary>
		/// Positional access to tracks.
		/// </summary>
		ITrack this[int lIndex]{get;}
		string Name
		{
			get;
			set;
		}

        bool IsReadOnly
        {
            get;
        }

        // will return -1 if no current track is present
        int CurrentItemIndex();

        //for partial playlist searching
        int CurrentItemIndex(int start, int finish);

        // adds a track to the playlist
        void AddTrack(string url);

        // adds an array of tracks
        // Each track that fails to be added contributes to an Inner Exception that is thrown after the operation tries to add all the tracks
        // The thrown exception is a generic one though
        void AddTracks(string[] urls);

        // Any kind of action that removes all items from the current playlist
        void RemoveAllItems(); 

		string GetItemInfo( string name );

        /// <summary>
        /// The track is inserted before the item currently at lIndex.
        /// </summary>
        void InsertItem(int lIndex, ITrack track); // insert an item before the one given

        void MoveItem(int lIndexOld, int lIndexNew); // moves an item to a new position

		/// <summary>
		/// Removes the track by reference, not by position.
		/// </summary>
		void RemoveItem( ITrack track ); // removes the track from the playlist
		void SetItemInfo( string itemName, string itemValue );

        // These three methods below deal with the new PlayerPlayListManager rules
        // All coments here so that each IPlugin dev doesnt have to implement the cmthread client library
        // A playlist should use the play list rules manager only if a value doesnt already exist?
        // Identical list must check that the item does not exists already -> use else if when checking values
        void AddGenre(string genre);
        /// <summary>
        /// Identical lists must not add a value that already exists.
        /// </summary>
        void AddArtist(string artistName);
        void AddYear(string year);
		string GetAttributeName(int lIndex);
		void SortBy(string attributeCalled);
	}
}
