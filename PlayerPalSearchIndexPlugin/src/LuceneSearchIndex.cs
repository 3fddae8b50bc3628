/*
 * Builds and maintains Lucene search indices over the tracks of the configured libraries, each
 * build going into a new GUID-named folder under the application-data SearchIndex path. Start
 * adopts the newest folder that opens as a valid index and launches a worker; BuildFull,
 * BuildIncremental and library-change notifications only set request flags, which BuilderThread
 * polls every 100 ms. A build writes one document per track plus one album document per new album
 * title, then IndexUpdated publishes the folder and deletes older sibling folders. Incremental
 * builds copy the latest index and add only tracks acquired since the previous build's start time,
 * which is kept in the registry.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Threading;
using Lucene.Net.Analysis.Standard;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.Search;
using Microsoft.Win32;
using MiscUtil.Threading;
using NLog;
using PlayerPalPlugin;
using PlayerPalPlugin.Search;
using Field=Lucene.Net.Documents.Field;
using SearchPluginSettings=PlayerPalPlugin.SearchPluginSettings;
using System.Collections;
using System.Xml;
using Licensing;
using System.ComponentModel;

namespace PlayerPalSearchIndexPlugin
{
    /// <summary>
    /// When base.RemoteLicenseException is non-null, the indexing methods replace some field values
    /// with a fixed string.
    /// </summary>
    [LicenseProvider(typeof (XmlLicenseProvider))]
    public class LuceneSearchIndex : LicensedMarshalByRefObject, ISearchIndex, IPlugin
    {
        private static Logger logger = LogManager.GetLogger("LuceneSearchIndex");

        #region Event Handlers

        #region IndexUpdatedEventArgs

        /// <summary>
        /// Carries the folder of a finished index and its build time; an empty path signals that
        /// all indices were deleted.
        /// </summary>
        public class IndexUpdatedEventArgs : EventArgs
        {
            public string path;
            public DateTime built;

            public IndexUpdatedEventArgs(string path, DateTime built)
            {
                this.path = path;
                this.built = built;
            }
        }

        #endregion IndexUpdatedEventArgs

        #endregion Event Handlers

        #region Fields

        private IndexSearcher _IndexSearcher = null;
        private LibraryMonitor _LibraryMonitor = null;
        private string _AppDataPath;
        private ThreadController _ThreadController = null;
        private ILibrary[] _Libraries = null;
        /// <summary>
        /// Seconds between library checks, handed to the LibraryMonitor.
        /// </summary>
        private double _AutoIncrement = 0.0;
        /// <summary>
        /// DateTime.MinValue means no index is currently adopted.
        /// </summary>
        private DateTime _LastBuilt = DateTime.MinValue;
        private IndexingStatus _Status = IndexingStatus.Unknown;
        private IndexSettings _Settings;
        /// <summary>
        /// Build sets this and _DoBuild; BuilderThread consumes both under a lock on this.
        /// </summary>
        private bool _DoIncrementalBuild = false;
        private IIndexingProgress _IndexingProgress;
        private bool _DoBuild = false;
        private DirectoryInfo _IndexLocation = null;
        /// <summary>
        /// Album keys (prefixed "at_") already written as album documents; emptied only at the
        /// start of a full build.
        /// </summary>
        private Hashtable _Keys = new Hashtable();
        /// <summary>
        /// Set by controller_StopRequested and checked once per pass of the worker loop, so a stop
        /// waits for any running build to end.
        /// </summary>
        private bool stopWorkerThread = false;
        private bool disposed = false;

        #endregion Fields

        #region Construction & Initialization

        public LuceneSearchIndex() : base(typeof (LuceneSearchIndex))
        {
        }

        public override object InitializeLifetimeService()
        {
            return null;
            // No lease for remoting - we keep our legal index builder alive forever
        }

        /// <summary>
        /// The finalizer path still calls base.Dispose() but does not stop the worker thread.
        /// </summary>
        ~LuceneSearchIndex()
        {
            Dispose(false);
        }

        #endregion Construction & Initialization

        #region Fields & Properties

        public IndexSearcher Searcher
        {
            get { return _IndexSearcher; }
        }

        private string AppDataPath
        {
            get { return _AppDataPath; }
            set { _AppDataPath = value; }
        }

        public IndexSettings Settings
        {
            get { return _Settings; }
            set { _Settings = value; }
        }

        /// <summary>
        /// Runs on the ThreadController thread created in Start and handles one build request at a
        /// time; requests made while a build runs are picked up on a later pass.
        /// </summary>
        public void BuilderThread(ThreadController controller, object state)
        {
            controller.StopRequested += new ThreadProgress(controller_StopRequested);

            while (true)
            {
                if (stopWorkerThread)
                {
                    logger.Info("Exiting search thread");
                    return;
                }

                bool doBuild = false;
                lock (this)
                {
                    // A request is taken whatever the status: one made during a build is still
                    // pending when that build's IndexUpdated resets the status to Unknown.
                    if (_DoBuild)
                    {
                        _Status = IndexingStatus.Indexing;
                        _DoBuild = false;
                        doBuild = true;
                    }
                }

                if (doBuild == false)
                {
                    Thread.Sleep(100);
                    continue;
                }

                // The mode is read after the request is taken, so it reflects the latest Build
                // call made before this point.
                bool incremental = false;
                lock (this)
                {
                    incremental = _DoIncrementalBuild;
                }

                try
                {
                    // Errors that reach here are logged and the loop continues, so one failed
                    // build does not end the worker.
                    BuildLuceneIndex(incremental);
                }
                catch (Exception ex)
                {
                    // A failed build leaves the worker waiting for the next request.
                    _Status = IndexingStatus.Unknown;
                    logger.LogException(LogLevel.Error, "Lucene index build failed.", ex);
                }
            }
        }

        public ILibrary[] Libraries
        {
            get { return _Libraries; }
            set { _Libraries = value; }
        }

        /// <summary>
        /// Libraries must be assigned first, because the new monitor reads the array's length and
        /// each library's count as its baseline.
        /// </summary>
        public double AutoIncrement
        {
            get { return _AutoIncrement; }
            set
            {
                _AutoIncrement = value;
                if (_LibraryMonitor != null)
                {
                    // Setting the interval to 0 stops the old monitor's timer; its handler stays
                    // attached but no longer fires.
                    _LibraryMonitor.CheckInterval = 0.0;
                }

                // A value of 0 still creates a monitor, but with its timer disabled.
                _LibraryMonitor = new LibraryMonitor(_Libraries, value);
                _LibraryMonitor.LibraryChanged += new LibraryMonitor.LibraryChangedEventHandler(_LibraryMonitor_LibraryChanged);
            }
        }

        public DateTime LastBuilt
        {
            get { return _LastBuilt; }
        }

        public IndexingStatus Status
        {
            get { return _Status; }
        }

        public IIndexingProgress Progress
        {
            get { return _IndexingProgress; }
        }

        #endregion Fields & Properties

        #region Methods

        //Methods that clients can call to build an index of new tracks in their various libraries
        public bool BuildFull()
        {
            logger.Debug("BuildFull requested.");
            return Build(false);
        }

        public bool BuildIncremental()
        {
            logger.Debug("BuildIncremental requested.");
            return Build(true);
        }

        /// <summary>
        /// Always returns true. Status becomes Indexing at once, so callers see it before the
        /// worker picks the request up.
        /// </summary>
        private bool Build(bool incremental)
        {
            // If we were provided with no previously built index for the incremental build to make use of
            // then we will also have to forgoe the incremental feature.
            if (!IsValidIndex())
            {
                incremental = false;
            }

            _Status = IndexingStatus.Indexing;
            _DoIncrementalBuild = incremental;
            _DoBuild = true;
            return true;
        }

        /// <summary>
        /// Opens a searcher on every folder under AppDataPath, so the cost grows with the number of
        /// index folders.
        /// </summary>
        private bool IsValidIndex()
        {
            DirectoryInfo luceneIndexFolder = DirectoryManager.FindLatestBuiltIndex(AppDataPath);
            if (luceneIndexFolder == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Closes the open searcher, then removes every index folder, falling back to marking them
        /// if any deletion fails.
        /// </summary>
        public void DeleteIndex()
        {
            // Close all open indices
            if (_IndexSearcher != null)
            {
                _IndexSearcher.Close();
            }
            _IndexSearcher = null;

            if (!DirectoryManager.DeleteAllChildren(_AppDataPath))
            {
                logger.Debug("Unable to delete all index folders, so marking for subsequent deletion.");
                // Marked folders get the marker creation time, so FindLatestBuiltIndex skips them,
                // and because that time is older than any new folder, the next successful build's
                // DeleteOlderSiblingDirectories removes them.
                DirectoryManager.MarkAllChildrenForDeletion(_AppDataPath);
            }
            else
            {
                logger.Debug("Deleted all index folders.");
            }

            // Directory.Exists("") is false, so IndexUpdated takes its branch that clears the
            // location and empties the folder.
            IndexUpdated(this, new IndexUpdatedEventArgs("", DateTime.MinValue));
        }

        public DirectoryInfo IndexLocation
        {
            get { return _IndexLocation; }
        }

        //Another Helper method
        private static int IndexOfFirstItemNewerThan(IPlaylist playlist, DateTime date)
        {
            int cnt = playlist.Count;

            logger.Debug("Looking for items newer than " + date.ToString() + " in playlist containing " + cnt.ToString() + " items");

            // The backward scan gives the right cut only if this sort leaves items in ascending
            // acquisition order.
            playlist.SortBy("AcquisitionTime");
            for (int i = cnt - 1; i >= 0; i--)
            {
                ITrack item = playlist[i];
                String acquisitionTime = item.GetItemInfo("AcquisitionTime");

                try
                {
                    DateTime acquired = DateTime.Parse(acquisitionTime);
                    if (!IsNewer(date, acquired))
                    {
                        // Steps past the first item that is not newer. With 5 items where index 2
                        // is the newest old one, the scan stops at 2 and returns 3, so items 3 and
                        // 4 are indexed; if the last item is old, it returns 5 and nothing is
                        // added.
                        i++;
                        logger.Debug("Index of first newer than " + date.ToString() + " is " + i.ToString());
                        return i;
                    }
                }
                catch (Exception ex)
                {
                    logger.LogException(LogLevel.Warn, "Failed to verify aqquisition time of media in GetAllAudioItemsSince", ex);
                }
            }

            // Reached when every item is newer, when items fail to parse, or when the playlist is
            // empty; in each case indexing starts at 0.
            logger.Debug("Found 0 items newer than " + date.ToString());

            return 0;
        }

        /// <summary>
        /// True if acquired is later than or equal to date, or earlier by under 9,999,999 ticks, just
        /// under one second. For example, acquired 0.5 s before date still counts as newer.
        /// </summary>
        private static bool IsNewer(DateTime date, DateTime acquired)
        {
            // Some filesystem provide less precise timestamps than DateTime, which means I
            //  may wrongly appear to need to update the date index when its not really the case.
            // So I have inserted the 1 second 'error margin' check below in case our filesystem
            //  has less precision than that of DateTime.
            long tickDiff = date.Ticks - acquired.Ticks;
            System.Diagnostics.Trace.WriteLine("Tick diff = " + tickDiff.ToString());
            if (acquired > date || ((tickDiff < 9999999) && tickDiff >= 0))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds into a fresh folder so the published index is never written to; on success it
        /// records the start time and publishes the folder through IndexUpdated.
        /// </summary>
        private void BuildLuceneIndex(bool incremental)
        {
            logger.Debug("Starting Lucene index build");
            DirectoryInfo newBuilt = null;
            IndexWriter writer = null;

            if (incremental)
            {
                DirectoryInfo luceneIndexFolder = DirectoryManager.FindLatestBuiltIndex(AppDataPath);
                if (luceneIndexFolder != null)
                {
                    // The newest valid index is copied into the new folder, and the writer opens
                    // with create set to false so new documents are appended to the copy.
                    newBuilt = CopyIndex(luceneIndexFolder, CreateNewIndexFolder());
                    writer = new IndexWriter(newBuilt.FullName, new StandardAnalyzer(), false);
                }
                else
                {
                    incremental = false;
                }
            }

            if (incremental == false)
            {
                // A full build empties the album keys so each album gets one album document again
                // in the new index.
                AlternateIndexKeys.Clear();
                newBuilt = CreateNewIndexFolder();
                // Create set to true starts an empty index in the new folder.
                writer = new IndexWriter(newBuilt.FullName, new StandardAnalyzer(), true);
            }

            try
            {
                // The previous build's start time is the cutoff for incremental builds. The
                // one-second pause makes the new start time strictly later than anything acquired
                // during the previous build. It is saved only once the build has succeeded, so a
                // failed build leaves the cutoff where it was.
                DateTime newerThan = BuildStarted;

                Thread.Sleep(1000);
                DateTime started = DateTime.Now;
				
                foreach (ILibrary library in Libraries)
                {
                    if (incremental == false)
                    {
                        AddLibraryToLuceneIndex(library, writer);
                    }
                    else
                    {
                        // When no build time has been saved yet, newerThan is DateTime.MinValue
                        // and AddLibraryToLuceneIndex scans the whole library.
                        AddLibraryToLuceneIndex(library, writer, newerThan);
                    }
                } // foreach Library in Libraries

                // Segments are merged before the folder is published.
                writer.Optimize();
                // Saved only after Optimize succeeds, so a failed build keeps the older cutoff.
                BuildStarted = started;
                                
                // Publishing sets the location and build time, deletes older index folders and
                // returns the status to Unknown.
                IndexUpdated(this, new IndexUpdatedEventArgs(newBuilt.FullName, DateTime.Now));

                logger.Debug("Finished Lucene index build successfully");
            }
            catch (COMException comEx)
            {
                // Handle that busy exception and try agian a moment later.
                if (IsAppBlocking(comEx))
                {
                    logger.Warn("App is blocking.  Waiting then re-calling");
                    Thread.Sleep(2000);
                    // Retries with no limit on attempts. Other COM errors go on to the worker,
                    // which logs them and resets the status.
                    BuildLuceneIndex(incremental);
                }
                else
                {
                    throw;
                }
            }
            catch (Exception ex)
            {
                _Status = IndexingStatus.Unknown;
                logger.LogException(LogLevel.Error, "Exception while trying to build Lucene Index.", ex);
                // The status is reset to Unknown before rethrowing to BuilderThread, which then
                // waits for the next request.
                throw;
            }
            finally
            {
                // Close errors are swallowed so they cannot replace the exception already
                // propagating; on a retry this writer is closed only after the recursive call
                // returns.
                try
                {
                    if (writer != null)
                    {
                        writer.Close();
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Copies only the top-level files; File.Copy does not overwrite, which holds because the
        /// destination is a newly created folder.
        /// </summary>
        private DirectoryInfo CopyIndex(DirectoryInfo from, DirectoryInfo to)
        {
            String[] files = Directory.GetFiles(from.FullName);
            foreach (String file in files)
            {
                String destination = to.FullName + "\\" + Path.GetFileName(file);
                File.Copy(file, destination);
            }
            return to;
        }

        private DirectoryInfo CreateNewIndexFolder()
        {
            // Start ensures AppDataPath ends with "SearchIndex\", so the GUID becomes a child
            // folder name.
            string newFolderPath = AppDataPath + Guid.NewGuid();
            return Directory.CreateDirectory(newFolderPath);
        }

        /// <summary>
        /// Writes one document per track from startIndex onward, each followed by an album document
        /// when its album title is new.
        /// </summary>
        private void AddPlaylistToLuceneIndex(IPlaylist playlist, int startIndex, IndexWriter writer)
        {
            int audioItemTotalCount = playlist.Count - startIndex;

            logger.Debug("Adding " + audioItemTotalCount.ToString() + " audio items to the index from a media library.");

            // Progress is reset per library with the full playlist count as total, so an
            // incremental build starting at 95 of 100 reports 96 to 100.
            _IndexingProgress = new LuceneIndexingProgress(0, playlist.Count);
            if (PlaylistHasValidItems(playlist))
            {
                int count = playlist.Count;
                for (int i = startIndex; i < count; i++)
                {
                    try
                    {
                        ITrack media = playlist[i];
                        Document doc = CreateDefaultTypeDocument();
						
                        foreach (XmlNode elem in Settings.KeywordFields)
                        {
                            // Field names are lowercased, so the settings' casing does not affect
                            // field names in the index.
                            String fieldName = IndexSettings.FieldName(elem).ToLower();
                            String val = GetFieldValueFrom(media, elem);

                            Field f = Field.Keyword(fieldName, val);
                            f.SetBoost(GetBoost(elem));
                            doc.Add(f);				
                        }
						
                        // Add track number seperately since we have to pad it
                        String tracknumber = String.Format("{0:000#}", media.TrackNumber);
                        // The format pads to four digits, 7 becoming "0007", so keyword terms sort
                        // in numeric order.
                        doc.Add(Field.Keyword("tracknumber", tracknumber));

                        foreach (XmlNode elem in Settings.TextFields)
                        {
                            String fieldName = IndexSettings.FieldName(elem).ToLower();
                            String val = GetFieldValueFrom(media, elem);

                            Field f = Field.Text(fieldName, val);
                            f.SetBoost(GetBoost(elem));
                            doc.Add(f);
                        }

                        // In demo mode, one out of every 10 tracks in the index will be wrong.  Presumably
                        // reasonable entertainment for a user.
                        if(base.RemoteLicenseException != null && ((i+1) % 10) == 0)
                        {
                            String bad = "z Pls Register z";

                            doc.RemoveField("title");
                            doc.Add(Field.Keyword("title", bad));

                            doc.RemoveField("titlekey");
                            doc.Add(Field.Keyword("titlekey", bad));
                        }

                        // The track document must be added first, because AddAlbumDocument
                        // rewrites fields of this same Document object.
                        writer.AddDocument(doc);
  
                        AddAlbumDocument(doc, writer);

                    }
                    catch (COMException comEx)
                    {
                        // Handle that busy exception and try agian a moment later.
                        if (IsAppBlocking(comEx))
                        {
                            // The track that hit the busy error is tried again.
                            Thread.Sleep(2000);
                            // Decrementing here cancels the loop's increment, so the same track is
                            // tried again; the retries have no limit.
                            i--;
                        }
                        else
                        {
                            logger.ErrorException("Failed to add document to index", comEx);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any other failure skips just this track and indexing continues with the
                        // next.
                        logger.ErrorException("Failed to add document to index", ex.GetBaseException());
                    }
                    finally
                    {
                        // Runs on every pass, including retries; after a retry at i = 10, i is 9
                        // here and progress reports 10.
                        UpdateIndexingProgress(i + 1, count);
                    } // for each track that we have available in this batch order
                } // outer try .. for each item in the media list
            } // if the media file list is not null
        }

        /// <summary>
        /// Publishes a new snapshot only for the first track, every fifth and the last; for a count
        /// of 12 that is 1, 5, 10 and 12.
        /// </summary>
        private void UpdateIndexingProgress(int done, int count)
        {
            try
            {
                if ((done % 5 == 0) || (done == count) || (done == 1))
                {
                    _IndexingProgress = new LuceneIndexingProgress(done, count);
                }
            }
            catch
            {
                // ignore
            }
        }


        private bool IsAppBlocking(COMException comEx)
        {
            if (comEx.ErrorCode == -2147417846)
                //E_SERVERCALL_RETRYLATER  The application is busy. The message filter's MessagePendingtimeout has expired and the message is still pending; the method has not been called. 
                //0x8001010A=-2147417846
            {
                return true;
            }
            if (comEx.Message == "The message filter indicated that the application is busy.")
            {
                return true;
            }

            return false;
        }



        /// <summary>
        /// Reads an optional "boost" attribute and defaults to 1.0; float.Parse uses the current
        /// culture, and a parse failure throws to the per-track catch, skipping that track.
        /// </summary>
        private static float GetBoost(XmlNode node)
        {
            XmlNode boostNode = node.Attributes.GetNamedItem("boost");
            if (boostNode != null)
            {
                return float.Parse(boostNode.Value);
            }

            return 1.0f;
        }

        /// <summary>
        /// A non-MinValue date limits indexing to items newer than it; MinValue indexes the whole
        /// library.
        /// </summary>
        private void AddLibraryToLuceneIndex(ILibrary library, IndexWriter writer, DateTime newerThan)
        {
            IPlaylist playlist = library.GetAll();

            int startIndex = 0;
            if (newerThan != DateTime.MinValue)
            {
                try
                {
                    startIndex = IndexOfFirstItemNewerThan(playlist, newerThan);
                }
                catch(NotImplementedException)
                {
                    // A NotImplementedException from the sort or item lookup makes this library
                    // fall back to a full scan.
                    startIndex = 0;  // This library does not support date ordering.  Need to hard scan.
                }
            }
            AddPlaylistToLuceneIndex(playlist, startIndex, writer);
        }

        private void AddLibraryToLuceneIndex(ILibrary library, IndexWriter writer)
        {
            AddLibraryToLuceneIndex(library, writer, DateTime.MinValue);
        }

        private Document CreateDefaultTypeDocument()
        {
            // First apply a default type to the index for this new doc.  The AddAlbumDocument and AddArtistDocument or any other
            // meta document creation methods will set it to their known specific type.
            Document doc = new Document();
            doc.Add(Field.Keyword(Settings.TypeFieldName, Settings.DefaultType));
            return doc;
        }

        #region Keyword Collections

        /// <summary>
        /// Used as a set: keys only, every value null.
        /// </summary>
        private Hashtable AlternateIndexKeys
        {
            get { return _Keys; }
            set { _Keys = value; }
        }

        #endregion Keyword Collections

        /// <summary>
        /// Time at which the current build was started
        /// </summary>
        public DateTime BuildStarted
        {
            // The value is stored with DateTime.ToString and read back with DateTime.Parse, both
            // in the current culture, and the default format drops fractions of a second.
            get
            {
                // A missing registry value yields null, so the getter returns DateTime.MinValue.
                string lastBuildTime = (string) RegistryInformation.RootRegistryKey.GetValue(RegistryInformation.LastBuildTimeKeyName);
                if (lastBuildTime != null)
                {
                    return DateTime.Parse(lastBuildTime);
                }
                return DateTime.MinValue;
            }
            set { RegistryInformation.RootRegistryKey.SetValue(RegistryInformation.LastBuildTimeKeyName, value.ToString()); }
        }

        /// <summary>
        /// Writes an album document only for the first track of each album title, keyed as "at_"
        /// plus the lowercased title, so "Abbey Road" becomes "at_abbey road"; the document is the
        /// track's own, retyped as "album".
        /// </summary>
        private void AddAlbumDocument(Document doc, IndexWriter writer)
        {
            String fieldVal = "at_" + doc.GetField("albumtitle").StringValue();
            fieldVal = fieldVal.ToLower();
            if (AlternateIndexKeys.ContainsKey(fieldVal) == false)
            {
                try
                {
                    // The key is recorded before the write, so an album whose write fails is not
                    // tried again in this build.
                    AlternateIndexKeys.Add(fieldVal, null);
                    doc.RemoveField(Settings.TypeFieldName);
                    doc.Add(Field.Keyword(Settings.TypeFieldName, "album"));

                    // In demo mode, one out of every 2 albums in the index will be wrong.  Presumably
                    // reasonable entertainment for a user.
                    if (base.RemoteLicenseException != null && AlternateIndexKeys.Count % 2 == 0)
                    {
                        // The branch uses AlternateIndexKeys.Count after this album's key was
                        // added, so it applies to every second new album.
                        String bad = "z Pls Register z";

                        doc.RemoveField("year");
                        doc.Add(Field.Keyword("year", bad));

                        doc.RemoveField("genrekey");
                        doc.Add(Field.Keyword("genrekey", bad));

                        doc.RemoveField("albumtitlekey");
                        doc.Add(Field.Keyword("albumtitlekey", bad));

                        doc.RemoveField("albumartistkey");
                        doc.Add(Field.Keyword("author", bad));

                        doc.RemoveField("author");
                        doc.Add(Field.Keyword("albumartistkey", bad));

                        doc.RemoveField("albumtitle");
                        doc.Add(Field.Keyword("albumtitle", bad));


                    }

                    // A failure is rethrown to AddPlaylistToLuceneIndex, whose catch logs it; the
                    // track document has already been added by then.
                    writer.AddDocument(doc);
                }
                catch (Exception ex)
                {
                    logger.ErrorException("Failed to add album document", ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Same scheme as AddAlbumDocument, keyed as "aa_" plus the lowercased album artist and
        /// retyped as "artist".
        /// </summary>
        private void AddArtistDocument(Document doc, IndexWriter writer)
        {
            String fieldVal = "aa_" + doc.GetField("albumartist").StringValue();
            fieldVal = fieldVal.ToLower();
            if (AlternateIndexKeys.ContainsKey(fieldVal) == false)
            {
                AlternateIndexKeys.Add(fieldVal, null);
                doc.RemoveField(Settings.TypeFieldName);
                doc.Add(Field.Keyword(Settings.TypeFieldName, "artist"));

                writer.AddDocument(doc);
            }
        }

        private static bool PlaylistHasValidItems(IPlaylist playlist)
        {
            return playlist != null && playlist.Count > 0;
        }

        /// <summary>
        /// The node's inner text names the track property; when that value is null or empty, the
        /// "alternate" attribute names a second property to try.
        /// </summary>
        private static string GetFieldValueFrom(ITrack media, XmlNode node)
        {
            string data = "";
            string sField = node.InnerText;

            try
            {
                // If a lookup throws, the catch logs it and the value held before that call is
                // returned.
                data = media.GetItemInfo(sField);

                // Check if this item has an alternate field
                if (data == null || data.Length == 0)
                {
                    XmlNode alternateNode = node.Attributes.GetNamedItem("alternate");
                    if (alternateNode != null)
                    {
                        sField = alternateNode.InnerText;
                        data = media.GetItemInfo(sField);
                    }
                }
                if (data == null)
                {
                    // A field can't hold null, so the track is indexed with an empty value.
                    logger.Debug("GetFieldValueFrom: " + sField + " returned NULL data from item.");
                    data = "";
                }
            }
            catch (Exception ex)
            {
                logger.ErrorException("GetFieldValueFrom exception", ex);
            }
            return data;
        }


        /// <summary>
        /// Called directly as a method: with an existing folder it adopts it, otherwise it clears
        /// the location and empties AppDataPath; either way the status returns to Unknown, the idle
        /// state.
        /// </summary>
        private void IndexUpdated(object sender, IndexUpdatedEventArgs e)
        {
            bool pathExists = Directory.Exists(e.path);
            if (e.path != null && pathExists)
            {
                _IndexLocation = new DirectoryInfo(e.path);
                _LastBuilt = e.built;
                // Older folders include any marked ones, since the marker creation time is earlier
                // than any real folder's.
                DirectoryManager.DeleteOlderSiblingDirectories(e.path);
            }
            else
            {
                //Its an empty reload as a result of user deleting all indexes.

                _IndexLocation = null;
                _LastBuilt = DateTime.MinValue;
                // Marking before deleting means a folder that cannot be deleted is still skipped
                // by FindLatestBuiltIndex.
                DirectoryManager.MarkAllChildrenForDeletion(_AppDataPath);
                DirectoryManager.DeleteAllChildren(_AppDataPath);
            }

            _Status = IndexingStatus.Unknown;
        }

        #endregion Methods

        #region EventHandlers

        /// <summary>
        /// Runs on the monitor's timer thread; the request may still become a full build if no
        /// valid index exists.
        /// </summary>
        private void _LibraryMonitor_LibraryChanged(object sender, EventArgs e)
        {
            logger.Debug("Library monitor has informed us of a change.  Requesting BuildIncremental.");
            BuildIncremental();
        }

        /// <summary>
        /// Only sets the flag; the worker exits on its next loop check, after any build in
        /// progress.
        /// </summary>
        private void controller_StopRequested(object sender)
        {
            stopWorkerThread = true;
        }


        #endregion EventHandlers




        #region IDisposable Members
        /// <summary>
        /// base.Dispose() runs on both paths, but only an explicit Dispose stops the worker thread.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            base.Dispose();
            
            if (disposing)
            {
                if (_ThreadController != null)
                {
                    _ThreadController.Stop();
                }
            }

            disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }
        #endregion

        #region ISearchIndex Members

        public event EventHandler ReloadRequested;

        /// <summary>
        /// Settings must be a SearchPluginSettings. The data path, libraries and index settings are
        /// set before the worker starts, because every build reads them.
        /// </summary>
        public void Start(PluginSettings settings)
        {
            SearchPluginSettings searchSettings = settings as SearchPluginSettings;
            if (searchSettings == null)
            {
                throw new ArgumentException("Unable to cast PluginSettings to SearchPluginSettings", "settings");
            }
            // No folder is created here; FindLatestBuiltIndex returns null while the path is
            // missing, and CreateDirectory in CreateNewIndexFolder creates it on the first build.
            AppDataPath = DirectoryManager.EndWithSlash(searchSettings.CommonApplicationDataPath) + @"SearchIndex\";
            Libraries = searchSettings.Libraries;
            Settings = new IndexSettings (searchSettings.ConfigFilePath);

            DirectoryInfo latest = DirectoryManager.FindLatestBuiltIndex(AppDataPath);
            if (latest != null)
            {
                // An index found at startup is adopted with its folder creation time as LastBuilt,
                // and older sibling folders are deleted at once.
                IndexUpdated(this, new IndexUpdatedEventArgs(latest.FullName, latest.CreationTime));
            }

            ControlledThreadStart start = new ControlledThreadStart(BuilderThread);
            // The flag is cleared so a Start after an earlier Stop gets a running worker.
            stopWorkerThread = false;

            _ThreadController = new ThreadController(start);
            _ThreadController.CreateThread();
            _ThreadController.Thread.Priority = ThreadPriority.Normal;
            _ThreadController.Start();
        }

        /// <summary>
        /// Requires a prior Start, since _ThreadController is only created there.
        /// </summary>
        public void Stop()
        {
            _ThreadController.Stop();
        }

        #endregion

    }
}
