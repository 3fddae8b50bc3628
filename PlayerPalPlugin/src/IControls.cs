namespace PlayerPalPlugin
{
	//UPDATED Interface version 200604181200 No changes rquired for this update

	/// <summary>
	/// represents the media playback controls
	/// </summary>
	public interface IControls
	{
		/// <summary>
		/// The track currently loaded for playback; setting it changes what is played.
		/// </summary>
		ITrack CurrentTrack
		{
			get;
			set;
		}
		double CurrentPosition
		{
			get;
			set;
		}
		string CurrentPositionString{get;}
		string CurrentPositionTimecode
		{
			get;
			set;
		}
		bool IsAvailable{get;}
		void FastForward();
		void FastReverse();
		void Next();
		void Pause();
		void Play();
		void PlayItem(ITrack track);
		void Previous();
		/// <summary>
		/// Steps lStep frames or items, depending on the player.
		/// </summary>
		void Step(int lStep);
		void Stop();
	}
}
