namespace WMPPlugin
{
	/// <summary>
	/// Summary description for WmpAttributes.
	/// </summary>
	public class WmpAttributes
	{
		/// <summary>
		/// Library query attribute name used by WmpPlaylist when it looks up tracks by source URL.
		/// </summary>
		public const string SOURCE_URL = "SourceUrl";
		public WmpAttributes()
		{
		}
	}
}
