namespace PlayerPalPlugin
{
	//UPDATED Interface version 200604181200 No changes rquired for this update
	/// <summary>
	/// represents a media
	/// </summary>
	public interface ITrack
	{
		int AttributeCount{get;}
		double Duration{get;}
		string DurationString{get;}
		string Url{get;}
		string Title
		{
			get;
			set;
		}
		string Artist
		{
			get;
			set;
		}
		string Genre
		{
			get;
			set;
		}
		string AlbumTitle
		{
			get;
			set;
		}
		int Rating
		{
			get;
			set;
		}
		/// <summary>
		/// The player's own track object, for callers that need features outside this interface.
		/// </summary>
		object NativeTrack{get;}
		int Year
		{
			get;
			set;
		}
		int TrackNumber{get;}
        //Given path to file that contains artwork, 
        //add it to the track. 
        void AddArtWorkFromFile(string filePath);
		string GetArtWorkUrl();
		/// <summary>
		/// Counts the values stored for the given attribute type and language.
		/// </summary>
		int GetAttributeCountByType(string type, string language);
		string GetAttributeName(int index);
		string GetItemInfo(string itemName);
		string GetItemInfoByAtom(int atom);
		/// <summary>
		/// Returns an object because attribute values are not always strings.
		/// </summary>
		object GetItemInfoByType(string bstrType, string language, int index);
		string GetMarkerName(int markerNumber);
		double GetMarkerTime(int markerNumber);
		/// <summary>
		/// True when the track belongs to the given playlist.
		/// </summary>
		bool IsMemberOf(IPlaylist playlist);
		bool IsReadOnlyItem(string itemName);
		void SetItemInfo(string itemName, string value);
		MediaType MediaType{get;}
		int PlayOrderIndex{get;}
	}
}
