namespace PlayerPalPlugin
{
	/// <summary>
	/// the playback state of the player
	/// </summary>
	public enum PlayState
	{
		Undefined = 0,
		Stopped = 1,
		Paused = 2,
		Playing = 3,
		ScanForward = 4,
		ScanReverse = 5,
		Buffering = 6,
		Waiting = 7,
		MediaEnded = 8,
		Transitioning = 9,
		Ready = 10,
		Reconnecting = 11,
		/// <summary>
		/// Last marks the end of the range rather than a real state.
		/// </summary>
		Last = 12,
		// Names that the iTunes plugin returns for the same states.
		FastForward = ScanForward,
		Rewind = ScanReverse,
		Other = Undefined,
	}
}
