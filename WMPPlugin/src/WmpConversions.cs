/*
 * Recovers the native media object from a plugin track by casting its NativeTrack, which throws
 * InvalidCastException for any other type.
 */
using PlayerPalPlugin;
using Microsoft.MediaPlayer.Interop;

namespace WMPPlugin
{
	/// <summary>
	/// Summary description for WmpConversions.
	/// </summary>
	public class WmpConversions
	{
		public WmpConversions()
		{
		}

		public static IWMPMedia NativeTrack(ITrack track)
		{
            return (IWMPMedia)(track.NativeTrack);
		}
	}

   

}
