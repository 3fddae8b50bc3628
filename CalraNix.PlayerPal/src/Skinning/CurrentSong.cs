/*
 * Reports on the remote player's current track: whether one is loaded, and how long until a caller
 * should check again.
 */
using PlayerPalPlugin.RemoteAccess;

namespace CalraNix.PlayerPal.Skinning
{
    public class CurrentSong
    {
        public CurrentSong()
        {

        }

        public bool IsValid
        {
            get
            {
                if (RemotePlayer.Instance.CurrentTrack != null)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Returns the seconds until the track ends plus 2. For example, duration 200 and position
        /// 150.7 give (int)49.3 = 49, so the result is 51. The cast truncates toward zero. If there
        /// is no track or the duration is not positive, the result is 30.
        /// </summary>
        public static int SecondsLeft
        {
            get
            {
                if (RemotePlayer.Instance.CurrentTrack != null &&
                    RemotePlayer.Instance.CurrentTrack.Duration > 0)
                {
                    int left =
                        (int)(RemotePlayer.Instance.CurrentTrack.Duration -
                        RemotePlayer.Instance.Controls.CurrentPosition);
                    left += 2;

                    return left;
                }

                return 30; // check every 30 secs if no current track
            }
        }
    }
}
