/*
 * Writes the attribute names and values of a media item or playlist to the trace listeners,
 * between start and end marker lines. Every method carries Conditional("DEBUG"), so in builds
 * without DEBUG the calls are removed, along with the evaluation of their arguments.
 */
using System.Diagnostics;
using Microsoft.MediaPlayer.Interop;


namespace WMPPlugin
{
	/// <summary>
	/// Summary description for WmpDebug.
	/// </summary>
	public class WmpDebug
	{
        [Conditional("DEBUG")]
		public static void TraceMediaAttributes(IWMPMedia media)
		{
			
			    Trace.WriteLine("--START TRACK INFO--\n");
                // Attributes are indexed from 0 to attributeCount - 1; each name is fetched and
                // then used again as the key for its value.
                for (int j = 0; j < media.attributeCount; j++)
                {
                    Trace.WriteLine(media.getAttributeName(j) + "=" + media.getItemInfo(media.getAttributeName(j)));
                }
                Trace.WriteLine("--END TRACK INFO--\n");
            
		}

        [Conditional("DEBUG")]
        public static void TraceMediaAttribute(IWMPMedia media, string name)
        {
            Trace.WriteLine("--START TRACK INFO--\n");

            Trace.WriteLine(name + "=" + media.getItemInfo(name));
            Trace.WriteLine("--END TRACK INFO--\n");
        }

        [Conditional("DEBUG")]
		public static void TracePlaylistAttributes(IWMPPlaylist playlist)
		{
			
			Trace.WriteLine("--START PLAYLIST INFO--\n");
			for (int i = 0; i < playlist.attributeCount; i++)
			{
				Trace.WriteLine(playlist.get_attributeName(i) + "=" + playlist.getItemInfo(playlist.get_attributeName(i)) );
			}
			Trace.WriteLine("--END PLAYLIST INFO--\n");
		}
	}
}
