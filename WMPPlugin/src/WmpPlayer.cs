/*
 * Implements the player facade over the shared WmpNativePlayer instance. Property reads create
 * fresh WmpControls, WmpSettings, WmpTrack and WmpPlaylist wrappers, so this object keeps almost
 * no state of its own. The one value it holds is an auto-stop counter: AutoStopTrackCount sets how
 * many current-item changes may pass, and Instance_CurrentItemChange counts them down and stops
 * playback on the last one.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using PlayerPalPlugin;
using Microsoft.MediaPlayer.Interop;
using NLog;
using Licensing;

namespace WMPPlugin
{
    [LicenseProvider(typeof(XmlLicenseProvider))]
    public partial class WmpPlayer : Licensing.LicensedMarshalByRefObject, IPlayer, IPlugin
    {
        #region fields

        /// <summary>
        /// Remaining current-item changes before playback stops; 0 turns the auto-stop off.
        /// </summary>
        int autoStopTrackCount = 0;

        #endregion

        #region private fields

        private static Logger logger = LogManager.GetLogger("WmpPlayer");
#endregion

        /// <summary>
        /// Keeps remote proxies to this player valid for as long as the hosting domain runs.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null; //means infinite lifetime
        }

        
        ~WmpPlayer()
        {
            Dispose(false);
        }


        /// <summary>
        /// Allow access to the native Player through the facade, 
        /// though handle with care, as you will not be able to
        /// touch the UI thread of PlayerPal directly, at least that's
        /// the rule i'll write at the moment because WMP using a 
        /// single threaded apartment.
        /// </summary>
        public WindowsMediaPlayerClass NativePlayer
        {
            get
            {
                return WmpNativePlayer.Instance;
            }
        }

        public IPlaylist NewPlaylist(string bstrName, string bstrURL)
        {
            throw new NotImplementedException("Feature not implemted");
        }


        #region IPlayer Members
        public string Url
        {
            get
            {
                return WmpNativePlayer.Instance.URL;
            }
            set
            {

                WmpNativePlayer.Instance.URL = value;
            }
        }

        public IControls Controls
        {
            get
            {
                return new WmpControls();
            }
        }

        public ITrack CurrentTrack
        {
            get
            {
                // With nothing loaded, currentMedia is null and the property returns null instead
                // of a wrapper around nothing.
                if (WmpNativePlayer.Instance.currentMedia != null)
                {
                    return new WmpTrack(WmpNativePlayer.Instance.currentMedia);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // Only tracks that wrap an IWMPMedia are accepted; the cast throws
                // InvalidCastException for other native objects.
                IWMPMedia newMedia = (IWMPMedia)value.NativeTrack;

                WmpNativePlayer.Instance.currentMedia = newMedia;
            }
        }

        public IPlaylist CurrentPlaylist
        {
            get
            {
                return new WmpPlaylist(WmpNativePlayer.Instance.currentPlaylist);
            }
            set
            {
                // Assigning null falls back to the media collection's entry named
                // PlayerPal_Playlist instead of clearing the current playlist.
                if (value == null)
                {
                    WmpNativePlayer.Instance.currentPlaylist = WmpNativePlayer.Instance.mediaCollection.getByName("PlayerPal_Playlist");
                }
                else
                {
                    // The value must be a WmpPlaylist, because only that type carries the native
                    // playlist to assign.
                    WmpPlaylist windowsPlaylist = (WmpPlaylist)value;
                    this.NativePlayer.currentPlaylist = windowsPlaylist.NativePlaylist;
                }
                
            }
        }


        public PlayState PlayState
        {
            get
            {
                // The native play state integer is cast straight to PlayState, so the enum's
                // values must match the player's numbering.
                return (PlayState)WmpNativePlayer.Instance.playState;
            }
        }

        public ISettings Settings
        {
            get
            {
                return new WmpSettings();
            }
        }

        void Instance_CurrentItemChange(object pdispMedia)
        {
            Trace.WriteLine("Instance_CurrentItemChange");
            // With a count of 3, the first change takes it to 2, the second to 1, and the third
            // stops playback and resets it to 0. A count of 0 lets changes pass untouched.
            switch (autoStopTrackCount)
            {
                
                case 1:
                    NativePlayer.controls.stop();
                    // The reset goes through the property, where 0 passes the non-negative check.
                    AutoStopTrackCount = 0;
                    break;
                case 0:
                    break;
                default:
                    autoStopTrackCount--;
                    break;

            }

        }

        void Instance_MediaCollectionChange()
        {
           
        }

        public int AutoStopTrackCount
        {
            get
            {
                return autoStopTrackCount;
            }
            set
            {
                // Negative counts are rejected before assignment, so the countdown never starts
                // below zero.
                if (value < 0)
                {
                    throw new ArgumentException("Track count cannot be less than 0");
                } else
                {
                    autoStopTrackCount = value;
                }
            }
        }

        void Instance_PlayStateChange(int NewState)
        {
            Trace.WriteLine(NewState);
        }

        #endregion

        #region extension methods

        public IPlaylist MediaCollectionByName(string name)
        {
            // getByName searches the media collection, not the playlist collection.
            return new WmpPlaylist(NativePlayer.mediaCollection.getByName(name));
        }

        #endregion

        #region IPlugin Members

        public event System.EventHandler ReloadRequested;

        public void Start(PlayerPalPlugin.PluginSettings settings)
        {
        }

        public void Stop()
        {
        }

        #endregion
    }
}
