namespace PlayerPalPlugin
{
	/// <summary>
	/// the kind of media a track holds
	/// </summary>
	public enum MediaType
	{
		/// <summary>
		/// Numbering starts at 1, so a default zero value is not a valid member.
		/// </summary>
		Audio = 1,
		Radio = 2,
		Video = 3,
		Playlist = 4,
		Unknown = 5,
	}
}
