/*
 * Fills the tray context menu and acts on its items. Opening the browser and exiting are raised as
 * events for the owning form to handle. The other items work directly: clearing the album-art
 * cache, starting a full index build, toggling start at logon and opening online help. Item labels
 * use the player name stored in the registry. Each time the menu opens, the sync item is enabled
 * only while the index status is NotCompleted. Exit asks for confirmation while a full index build
 * is running.
 */
using System;
using System.Windows.Forms;
using NLog;
using System.Diagnostics;

namespace PlayerPalServerWinFormVersion
{
    public class PlayerPalMenu
    {
        public delegate void MenuEventHandler(object sender, EventArgs e);
        public event MenuEventHandler ExitApplicationClicked;
        public event MenuEventHandler LaunchPlayerPalClicked;

        public ContextMenu _Menu;
        /// <summary>
        /// Kept so that _Menu_Popup can enable or disable it each time the menu opens.
        /// </summary>
        public MenuItem _SyncMusicMenuItem;
        
        private static Logger logger = LogManager.GetLogger("PlayerPalMenu");

        #region Constructors

        public PlayerPalMenu(ContextMenu menu)
        {
            _Menu = menu;
            Populate();
            _Menu.Popup += new EventHandler(_Menu_Popup);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Labels embed the registry player name, so an empty name gives "Sync with  music
        /// library". Items are added in a different order from their creation: the logon toggle
        /// comes before help, and the dash caption makes a separator line above Exit.
        /// </summary>
        private void Populate()
        {
            string player = PlayerPalRegistry.InstalledPlayer;

            MenuItem openInBrowserMenu = new MenuItem("Open in default browser");
            openInBrowserMenu.Click += new EventHandler(this.openInBrowserMenu_Click);
            // Shown as the default item, matching the browser launch done when the tray icon is
            // double-clicked.
            openInBrowserMenu.DefaultItem = true;

            MenuItem syncMusic = new MenuItem("Sync with " + player + " music library");
            syncMusic.Click += new EventHandler(this.syncMusic_Click);
            _SyncMusicMenuItem = syncMusic;

            MenuItem syncAlbumArt = new MenuItem("Check " + player + " for latest album art");
            syncAlbumArt.Click += new EventHandler(this.syncAlbumArt_Click);

            MenuItem help = new MenuItem("Help online");
            help.Click += new EventHandler(this.help_Click);

            MenuItem autoStart = new MenuItem("Start at logon");
            // The check mark starts from whether a PlayerPal entry exists in the Run key.
            autoStart.Checked = PlayerPalRegistry.AutoStart;
            autoStart.Click += new EventHandler(this.autoStart_Click);

            MenuItem line = new MenuItem("-");

            MenuItem exit = new MenuItem("Exit");
            exit.Click += new EventHandler(this.exit_Click);

            _Menu.MenuItems.Add(openInBrowserMenu);
            _Menu.MenuItems.Add(syncMusic);
            _Menu.MenuItems.Add(syncAlbumArt);
            _Menu.MenuItems.Add(autoStart);
            _Menu.MenuItems.Add(help);
            _Menu.MenuItems.Add(line);
            _Menu.MenuItems.Add(exit);
        }

        private void openInBrowserMenu_Click(object Sender, EventArgs e)
        {
            if (LaunchPlayerPalClicked != null)
            {
                LaunchPlayerPalClicked(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Asks before exiting only while the status is Full. When progress is known the text gives
        /// counts, for example 250 of 1000 tracks. Answering No keeps the app running. Any
        /// exception while reading the index state falls through to exiting anyway.
        /// </summary>
        private void exit_Click(object Sender, EventArgs e)
        {
            try
            {
                //Don't allow an exit while indexing
                PlayerPalPlugin.Search.IndexingStatus status = PlayerPalPlugin.RemoteAccess.RemoteSearchIndex.Instance.Status;
                PlayerPalPlugin.IIndexingProgress progress = PlayerPalPlugin.RemoteAccess.RemoteSearchIndex.Instance.Progress;
                if (status == PlayerPalPlugin.Search.IndexingStatus.Full)
                {
                    string msg = "PlayerPal is currently synchronising with your music library.  If you exit now PlayerPal will not know about " +
                        "all your music.  You can still exit and re-sync next time you use PlayerPal.\n\nExit PlayerPal without completing music sync?";
                    if (progress != null)
                    {
                        msg = "PlayerPal is currently synchronising with your music library.  If you exit now PlayerPal will only know " +
                          "how to display " + progress.TracksIndexedCount.ToString() + " of your " + progress.TracksToIndexCount.ToString() + " tracks.  " +
                          "You can still exit and re-sync next time you use PlayerPal.\n\nExit PlayerPal without completing music sync?";
                    }
                    DialogResult result =
                        MessageBox.Show(msg,
                        "Exit PlayerPal without completing music sync?", MessageBoxButtons.YesNo);

                    if (result == DialogResult.Yes)
                    {
                        if (ExitApplicationClicked != null)
                        {
                            ExitApplicationClicked(this, EventArgs.Empty);
                        }
                    }
                }
                else
                {
                    if (ExitApplicationClicked != null)
                    {
                        ExitApplicationClicked(this, EventArgs.Empty);
                    }
                }
            }
            catch
            {
                if (ExitApplicationClicked != null)
                {
                    ExitApplicationClicked(this, EventArgs.Empty);
                }
            }
        }


        private void syncAlbumArt_Click(object Sender, EventArgs e)
        {
            ClearPlayerPalArtCache();
        }

        /// <summary>
        /// A full build starts only when the status is NotCompleted, the same state in which
        /// _Menu_Popup enables this item; otherwise only the art cache is cleared.
        /// </summary>
        private void syncMusic_Click(object sender, EventArgs e)
        {
            ClearPlayerPalArtCache();
            if (PlayerPalPlugin.RemoteAccess.RemoteSearchIndex.Instance.Status == PlayerPalPlugin.Search.IndexingStatus.NotCompleted)
            {
                PlayerPalPlugin.RemoteAccess.RemoteSearchIndex.Instance.BuildFull();
            }
        }

        /// <summary>
        /// Deletes only the files directly inside the cache folder, not those in subfolders; a file
        /// that cannot be deleted is skipped and the rest are still removed.
        /// </summary>
        private static void ClearPlayerPalArtCache()
        {
            try
            {
                string folder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\PlayerPal\\iTunesArtCache\\";
                if (System.IO.Directory.Exists(folder))
                {
                    string[] files = System.IO.Directory.GetFiles(folder);
                    foreach (string file in files)
                    {
                        try
                        {
                            System.IO.File.Delete(file);
                        }
                        catch
                        {
                            //We don't really care if this fails...
                        }
                    }
                }
            }
            catch (Exception)
            {
                //Stop the camp fire - this is nonessential stuff
            }
        }

        private void help_Click(object sender, EventArgs e)
        {
            Form1.OpenUrl("http://help.tunehelper.example/");
        }
                
        /// <summary>
        /// Re-evaluated every time the menu opens, so the sync item follows the current indexing
        /// state; on an error the item keeps its last state.
        /// </summary>
        private void _Menu_Popup(object sender, EventArgs e)
        {
            try
            {
                PlayerPalPlugin.Search.IndexingStatus status = PlayerPalPlugin.RemoteAccess.RemoteSearchIndex.Instance.Status;
                _SyncMusicMenuItem.Enabled = (status == PlayerPalPlugin.Search.IndexingStatus.NotCompleted);
            }
            catch (Exception ex)
            {
                logger.ErrorException("", ex);
            }
        }

        /// <summary>
        /// The check mark is read back from the registry after writing, so if the write fails
        /// silently the mark stays as it was.
        /// </summary>
        private void autoStart_Click(object sender, EventArgs e)
        {
            bool newValue = !PlayerPalRegistry.AutoStart;
            PlayerPalRegistry.AutoStart = newValue;
            MenuItem menuItem = sender as MenuItem;
            if (menuItem != null)
            {
                menuItem.Checked = PlayerPalRegistry.AutoStart;
            }
        }
        #endregion
    }
}
