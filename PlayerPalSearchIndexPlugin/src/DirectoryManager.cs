using System;
using System.IO;
using NLog;

namespace PlayerPalSearchIndexPlugin
{
    public class DirectoryManager
    {
        private static Logger logger = LogManager.GetLogger("DirectoryManager");
        /// <summary>
        /// Index folders whose creation time equals this exact value count as marked for deletion;
        /// FindLatestBuiltIndex skips them and DirectoryIsMarked tests against it.
        /// </summary>
        public static DateTime _MarkerTime = new DateTime(2004, 4, 17, 19, 1, 1);

        /// <summary>
        /// Deletes every sibling of path created before path itself, so the freshly built index is
        /// kept along with anything newer. Folders that cannot be deleted, for example because a
        /// searcher still holds them open, are silently left for a later pass.
        /// </summary>
        public static void DeleteOlderSiblingDirectories(string path)
        {
            DateTime keepBuiltCreationTime = Directory.GetCreationTime(path);

            DirectoryInfo parent = Directory.GetParent(path);
			
            string[] directories = Directory.GetDirectories(parent.FullName);
            foreach (string dir in directories)
            {
                // Equal creation times are kept, so a sibling created in the same clock tick
                // survives.
                if (Directory.GetCreationTime(dir) < keepBuiltCreationTime)
                {
                    try
                    {
                        Directory.Delete(dir, true);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Checks for the alternate separator but appends a backslash, so a path already ending in
        /// a backslash still gets a second one.
        /// </summary>
        public static string EndWithSlash(string path)
        {
            if (!path.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
            {
                path += @"\";
            }
            return path;
        }

        /// <summary>
        /// Used when folders cannot be removed yet: stamping the marker creation time hides them
        /// from FindLatestBuiltIndex, and later they fall before any real index in
        /// DeleteOlderSiblingDirectories.
        /// </summary>
        public static void MarkAllChildrenForDeletion(string path)
        {
            string[] dirsToDelete = Directory.GetDirectories(path);
            foreach (string dir in dirsToDelete)
            {
				try
				{
					Directory.SetCreationTime(dir, _MarkerTime);	
				}
				catch(Exception ex)
				{
					logger.LogException(LogLevel.Error,
						                "Unable to mark directory for deletion",
						                ex);
				}
            }
        }

        /// <summary>
        /// Returns false if any child folder could not be deleted; the remaining children are still
        /// attempted.
        /// </summary>
        public static bool DeleteAllChildren(string path)
        {
            string[] dirsToDelete = Directory.GetDirectories(path);
            bool success = true;
            foreach (string dir in dirsToDelete)
            {
                try
                {
                    Directory.Delete(dir, true);
                }
                catch
                {
                    success = false;
                }
            }
            return success;
        }

        /// <summary>
        /// Returns the unmarked child folder with the newest last-write time that Lucene can open
        /// as an index, or null when the folder is missing or holds no such index.
        /// </summary>
        public static DirectoryInfo FindLatestBuiltIndex(string appDataPath)
        {
            DirectoryInfo luceneIndexFolder = null;

            // Does the path of previously built indices exist yet?
            if (!Directory.Exists(appDataPath))
            {
                return luceneIndexFolder;
            }

            DateTime folderModifiedTime = DateTime.MinValue;

            // First identify the folder of a previous built index.  If none are sent to call then we will
            // guess and choose the folder with the latest timestamp but containing a proper index which
            // on initial creation all Lucene indices should contain.
            string[] dirs = Directory.GetDirectories(appDataPath);
            foreach (string dir in dirs)
            {
                // Check the integrity of the previously built index.
                // This is raising some COM exception on Vista for some reason. We handle it.
				
                Lucene.Net.Search.IndexSearcher searcher = null;
                try
                {
                    // Opening a searcher is the integrity test; any failure leaves searcher null so the
                    // folder is skipped.
                    searcher = new Lucene.Net.Search.IndexSearcher(dir);
                    searcher.Close();
                }
                catch
                {
                    searcher = null;
                }

                if (searcher != null)
                {
                    DateTime theTime = Directory.GetLastWriteTime(dir);
                    // Strictly greater, so on equal write times the first folder in enumeration
                    // order wins.
                    if (theTime > folderModifiedTime && !DirectoryIsMarked(dir))
                    {
                        folderModifiedTime = theTime;
                        luceneIndexFolder = new DirectoryInfo(dir);
                    }
                }
            }
            return luceneIndexFolder;
        }

        public static bool DirectoryIsMarked(string path)
        {
            if (Directory.GetCreationTime(path) == _MarkerTime)
            {
                return true;
            }
            return false;
        }

    }
}
