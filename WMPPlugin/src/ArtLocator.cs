using System.IO;
using Microsoft.MediaPlayer.Interop;

namespace WMPPlugin
{
	/// <summary>
	/// Locates album art stored beside a track on disk.
	/// </summary>
	public class ArtLocator
	{
		public ArtLocator()
		{
		}
        /// <summary>
        /// Warning: WMP is slow in releasing the file that is the art, 
        /// So invoking the property returned string a moment after getting the
        /// path here may cause the art to be locked...
        /// Also, check http://support.microsoft.com/?scid=kb;en-us;Q245689
        /// for releasing a locked file.
        /// </summary>
        /// <param name="track">The track mathcing up with the art we want</param>
        /// <returns>path to art on disk</returns>
        public static string FindArt(IWMPMedia track)
        {
		    // The trailing backslash lets each candidate file name be appended directly to the
		    // track's folder.
		    string trackPath = Path.GetDirectoryName(track.getItemInfo("SourceURL")) + "\\";
            // The collection ID is part of the names of the per-album art files checked below.
            string albumId = track.getItemInfo("WM/WMCollectionID");
            //There exists some sort of specific order of preference for the pic
            //that we should follow. The following code is written with that in mind...

            string location = "";
        

            //Most perferable
            location = trackPath+"AlbumArt_" + albumId + "_Large.jpg";

            // Candidates are tried from most to least preferred, and the first file that exists
            // wins, so changing the order changes which image callers get.
            if (File.Exists(location))
            {
                return location;
            }

            //Next Most preferable
            location=trackPath+ "folder.jpg";
            if (File.Exists(location))
            {
                return location;

            }

            //Next perferable
            location =trackPath+ "AlbumArt_" + albumId + "_Small.jpg";
            if (File.Exists(location))
            {
                return location;

            }

            //Least preferable
            location = trackPath+"AlbumArtSmall.jpg";
            // Smallest, generic image, checked last.
            if (File.Exists(location))
            {
                return location;
            }
           
            //Default to response of returning null
            return null;
        }
    }
}
