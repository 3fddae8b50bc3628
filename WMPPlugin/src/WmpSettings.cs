/*
 * Exposes the player settings the host can change. Mute, volume, loop and shuffle read and write
 * the shared player's settings object, while the other members return fixed values without
 * touching the player.
 */
using System;
using PlayerPalPlugin;
using Microsoft.MediaPlayer.Interop;


namespace WMPPlugin
{
    /// <summary>
    /// Summary description for WmpSettings.
    /// </summary>
    public class WmpSettings : MarshalByRefObject, ISettings
    {
        public WmpSettings()
        {
        }

        #region ISettings Members

        public bool GetPlayMode(string bstrPlayMode)
        {
            return true;
        }

        public void SetPlayMode(string bstrPlayMode, bool varfPlayMode)
        {
        }

        public bool AutoStart
        {
            get
            {
                return true;
            }
            set
            {
            }
        }

        public int Balance
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        public bool IsAvailable
        {
            get
            {
                return true;
            }
        }

        public bool Mute
        {
            get
            {
                // Every WmpSettings instance reads the same player, so a change made through one
                // is seen by all.
                return WmpNativePlayer.Instance.settings.mute;
            }
            set
            {
                WmpNativePlayer.Instance.settings.mute = value;
            }
        }

        public int PlayCount
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        public double Rate
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        public int Volume
        {
            get
            {
                return WmpNativePlayer.Instance.settings.volume;
            }
            set
            {
                // Valid volumes run from 0 to 100 inclusive. 100 is stored, while 101 or -1 throws
                // before anything is written, so the player keeps its old level.
                if (value < 0)
                {
                    throw new Exception("Volume is less than 0");
                }

                if (value > 100)
                {
                    throw new Exception("Volume is greater than 100");
                }

                WmpNativePlayer.Instance.settings.volume = value;
            }
        }

        public bool AutoRewind
        {
            get
            {
                return true;
            }
            set
            {
            }
        }

        public bool Repeat
        {
            get
            {
                // The player's loop mode is what the host calls Repeat.
                return WmpNativePlayer.Instance.settings.getMode("loop");
            }
            set
            {
                WmpNativePlayer.Instance.settings.setMode("loop", value);
            }
        }

        public bool Shuffle
        {
            get
            {
                // Shuffle maps to the player's shuffle mode by name.
                return WmpNativePlayer.Instance.settings.getMode("shuffle");
            }
            set
            {
                WmpNativePlayer.Instance.settings.setMode("shuffle", value);
            }
        }

        #endregion

       
    }
}
