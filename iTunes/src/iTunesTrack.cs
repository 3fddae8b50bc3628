/*
 * Wraps one iTunes COM track behind the plugin's ITrack interface, with tag reads and writes going
 * straight through to the native track object. Deriving from MarshalByRefObject lets callers in
 * another application domain use it by reference. Artwork is exported on demand into a shared
 * cache folder under common application data. GetItemInfo turns string item names into track
 * values and uses the track's file path to find a folder image. Star ratings are converted to and
 * from the 0 to 100 scale that iTunes stores.
 */
using System;
using System.IO;
using iTunesLib;
using NLog;
using PlayerPalPlugin;
using MediaType=PlayerPalPlugin.MediaType;

namespace iTunes
{
    public class iTunesTrack : MarshalByRefObject, ITrack
    {
        private IITTrack _NativeTrack;
        private static Logger logger = LogManager.GetLogger("iTunesTrack");

        public iTunesTrack()
        {
        }

        public iTunesTrack(IITTrack track)
        {
            _NativeTrack = track;
        }

        /// <summary>
        /// Returns the path of a cached image file holding the track's first artwork, and writes
        /// the file only when none of that name exists yet. Returns null when the track has no
        /// artwork, or when choosing the extension or saving throws, since that exception is caught
        /// and logged below.
        /// </summary>
        public string GetArtWorkUrl()
        {
            if (_NativeTrack.Artwork.Count > 0)
            {
                string baseDirectory =
                    (Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) +
                     "\\PlayerPal\\iTunesArtCache");
                // A failure here is only logged; the method still builds the path and tries the
                // save, whose own failure is caught below.
                try
                {
                    if (!Directory.Exists(baseDirectory))
                    {
                        Directory.CreateDirectory(baseDirectory);
                    }
                }
                catch (Exception e)
                {
                    logger.ErrorException("Unable to create cache directory", e);
                }

                // The name is built from artist and album alone, so tracks that report the same
                // pair map to the same cache file and the image is written once for them.
                string filePath = ArtWorkManager.NormalisedName(Artist, AlbumTitle);
                filePath = baseDirectory + Path.DirectorySeparatorChar + filePath;
                if (_NativeTrack.Artwork.Count > 0)
                {
                    try
                    {
                        // Index 1 is the first item, as iTunes COM collections count from one.
                        if (_NativeTrack.Artwork[1].Format == ITArtworkFormat.ITArtworkFormatJPEG)
                        {
                            filePath = filePath + ".jpeg";
                        }
                        else if (_NativeTrack.Artwork[1].Format == ITArtworkFormat.ITArtworkFormatBMP)
                        {
                            filePath = filePath + ".bmp";
                        }
                        else if (_NativeTrack.Artwork[1].Format == ITArtworkFormat.ITArtworkFormatPNG)
                        {
                            filePath = filePath + ".png";
                        }
                        else
                        {
                            // An unsupported format is thrown into the catch below, so it is
                            // logged and the method returns null instead of a path.
                            throw new Exception("Unknown art type.");
                        }
                        // An existing file is reused as it is, so artwork later changed in iTunes
                        // is not written again while the old file remains.
                        if (!File.Exists(filePath))
                        {
                            _NativeTrack.Artwork[1].SaveArtworkToFile(filePath);
                        }
                        return filePath;
                    }
                    catch (Exception e)
                    {
                        logger.ErrorException("Unable to create artwork", e);
                    }
                }
            }
            return null;
        }

        public bool IsMemberOf(IPlaylist pPlaylist)
        {
            throw new NotImplementedException();
        }

        private void app_OnAboutToPromptUserToQuitEvent()
        {
            logger.Debug("Releasing track");
            // ReleaseComObject returns the remaining count of runtime references, so looping until
            // it reaches zero drops each reference this wrapper holds and lets iTunes quit.
            while (System.Runtime.InteropServices.Marshal.ReleaseComObject(_NativeTrack) > 0)
            {
            }
        }

        public int AttributeCount
        {
            get { throw new NotImplementedException(); }
        }

        public double Duration
        {
            get { return _NativeTrack.Duration; }
        }

        public string DurationString
        {
            get
            {
                // Whole minutes, unpadded, then seconds padded to two digits; the cast applies to
                // Duration before dividing, so 185.7 seconds becomes 185, giving 3 and 5, hence
                // 3:05.
                string result = string.Format("{0:0}", (int)Duration / 60);
                result += ":";
                result += string.Format("{0:00}", (int)Duration % 60);
                return result;
            }
        }

        public string Url
        {
            get
            {
                // Only file or CD tracks carry a Location; any other kind of track gives an empty
                // string, which GetItemInfo treats as having no file.
                var fileTrack = _NativeTrack as IITFileOrCDTrack;
                return fileTrack == null
                           ? ""
                           : fileTrack.Location;
            }
        }

        public string Title
        {
            get { return _NativeTrack.Name; }
            set { _NativeTrack.Name = value; }
        }

        public string Artist
        {
            get
            {
                // A missing artist is turned into an empty string, so GetArtWorkUrl and
                // GetItemInfo get a string rather than null here.
                if (_NativeTrack.Artist == null)
                    return "";
                return _NativeTrack.Artist;
            }
            set { _NativeTrack.Artist = value; }
        }

        public string Genre
        {
            get
            {
                if (_NativeTrack.Genre == null)
                    return "";
                return _NativeTrack.Genre;
            }
            set { _NativeTrack.Genre = value; }
        }

        public string AlbumTitle
        {
            get
            {
                if (_NativeTrack.Album == null)
                    return "";
                return _NativeTrack.Album;
            }
            set { _NativeTrack.Album = value; }
        }

        public int Rating
        {
            get
            {
                // iTunes keeps ratings from 0 to 100; only exact multiples of 20 map to stars, so
                // a stored 50 or 90 reads as 0 stars.
                int rating = _NativeTrack.Rating;
                switch (rating)
                {
                    case 100:
                        return 5;
                    case 80:
                        return 4;
                    case 60:
                        return 3;
                    case 40:
                        return 2;
                    case 20:
                        return 1;
                    default:
                        return 0;
                }
            }
            set
            {
                int rating = 0;
                // Stars are multiplied by 20, so 3 becomes 60; values outside 0 to 5 throw before
                // the native track is touched.
                switch (value)
                {
                    case 5:
                        rating = 100;
                        break;
                    case 4:
                        rating = 80;
                        break;
                    case 3:
                        rating = 60;
                        break;
                    case 2:
                        rating = 40;
                        break;
                    case 1:
                        rating = 20;
                        break;
                    case 0:
                        rating = 0;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("rating");
                }
                _NativeTrack.Rating = rating;
            }
        }

        /// <summary>
        /// The raw COM object is exposed as object, so callers must cast it to IITTrack to use it.
        /// </summary>
        public object NativeTrack
        {
            get { return _NativeTrack; }
        }

        public int Year
        {
            get { return _NativeTrack.Year; }
            set { throw new NotImplementedException(); }
        }

        public int TrackNumber
        {
            get { return _NativeTrack.TrackNumber; }
        }

        #region ITrack Members

        public void AddArtWorkFromFile(string filePath)
        {
            _NativeTrack.AddArtworkFromFile(filePath);
        }

        public int GetAttributeCountByType(string bstrType, string bstrLanguage)
        {
            throw new NotImplementedException();
        }

        public string GetAttributeName(int lIndex)
        {
            throw new NotImplementedException();
        }

        public string GetItemInfo(string name)
        {
            // The name is lower-cased first, so every case label below is lower case and matching
            // ignores the caller's casing.
            name = name.ToLower();
            if (name.StartsWith("playerpal_"))
            {
                // Goes through the "sourceurl" case below to get the track's file path, which is
                // empty for a track that is no file, such as a stream.
                string path = GetItemInfo("SourceURL");
                if (path.Length > 0)
                {
                    // Looks for folder.jpg in the same directory as the track's file; an empty
                    // path skips this, and File.Exists on it is false, so it stays empty.
                    path = System.IO.Path.GetDirectoryName(path) + "\\folder.jpg";
                }
                if (!File.Exists(path))
                {
                    path = "";
                }
                return path;
            }
            else
            {
                string result = "";
                switch (name)
                {
                    case "acquisitiontime":
                        result = _NativeTrack.DateAdded.ToString();
                        break;
                    case "title":
                        result = Title;
                        break;
                    case "albumtitle":
                        result = AlbumTitle;
                        break;
                    case "author":
                        result = Artist;
                        break;
                    case "genre":
                        result = Genre;
                        break;
                    // Album artist names also return the track artist, as no separate album artist
                    // value is read here.
                    case "albumartist":
                        result = Artist;
                        break;
                    case "wm/albumartist":
                        result = Artist;
                        break;
                    case "year":
                        result = _NativeTrack.Year.ToString();
                        break;
                    case "sourceurl":
                        // A null Url yields a new GUID string that differs on each call; an empty
                        // Url is returned as is, which the playerpal_ branch above relies on.
                        result = Url == null ? Guid.NewGuid().ToString() : Url;
                        break;
                    case "mediatype":
                        result = "audio";
                        break;
                    default:
                        var e = new ArgumentException("Unknown item name or item name not mapped to itunes.  Value is \"" + name + "\"");
                        logger.LogException(LogLevel.Error, e.Message, e);
                        throw e;
                }
                // A null value, possible since Title passes the native name through unchecked, is
                // written to trace output by item name and still returned.
                if (result == null)
                {
                    System.Diagnostics.Trace.WriteLine(name);
                }
                return result;
            }
        }


        public string GetItemInfoByAtom(int lAtom)
        {
            throw new NotImplementedException();
        }

        public object GetItemInfoByType(string bstrType, string bstrLanguage, int lIndex)
        {
            throw new NotImplementedException();
        }

        public string GetMarkerName(int MarkerNum)
        {
            throw new NotImplementedException();
        }

        public double GetMarkerTime(int MarkerNum)
        {
            throw new NotImplementedException();
        }

        public bool IsReadOnlyItem(string bstrItemName)
        {
            throw new NotImplementedException();
        }

        public void SetItemInfo(string bstrItemName, string bstrVal)
        {
            throw new NotImplementedException();
        }

        public MediaType MediaType
        {
            get { return MediaType.Audio; }
        }

        public int PlayOrderIndex
        {
            // Shifts iTunes' play order index down by one, so a track at iTunes index 1 gets 0.
            get { return _NativeTrack.PlayOrderIndex - 1; }
        }

        #endregion
    }
}
