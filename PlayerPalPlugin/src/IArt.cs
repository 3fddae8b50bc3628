namespace PlayerPalPlugin
{
	/// <summary>
	/// represents a piece of artwork
	/// </summary>
	public interface IArt
	{
		/// <summary>
		/// Location and format of one piece of artwork.
		/// </summary>
		string Path{get;}
		string Format{get;}
	}
}
