namespace PlayerPalPlugin
{
	//UPDATED Interface version 200604181200 
	// ADDED - bool AutoRewind - This flag is set when the last track of single track playlist is played to its conclusion
	// Otherwise to enable single playlist track auto replays this flag is used to determine what the player is doing
	/// <summary>
	/// player settings...
	/// </summary>
	public interface ISettings
	{
		bool AutoStart
		{
			get;
			set;
		}
		/// <summary>
		/// Balance and Volume are integers whose range is set by the implementing player.
		/// </summary>
		int Balance
		{
			get;
			set;
		}
		bool IsAvailable{get;}
		bool Mute
		{
			get;
			set;
		}
		int PlayCount
		{
			get;
			set;
		}
		double Rate
		{
			get;
			set;
		}
		int Volume
		{
			get;
			set;
		}
		/// <summary>
		/// Set when the last track of a single-track playlist has played to its end.
		/// </summary>
		bool AutoRewind
		{
			get;
			set;
		}
		bool Repeat
		{
			get;
			set;
		}
		bool Shuffle
		{
			get;
			set;
		}
		bool GetPlayMode(string bstrPlayMode);
		/// <summary>
		/// Play modes are named by string and switched on or off with the flag.
		/// </summary>
		void SetPlayMode(string bstrPlayMode, bool varfPlayMode);
	}
}
