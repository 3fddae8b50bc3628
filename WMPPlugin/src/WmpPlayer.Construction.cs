/*
 * Passes its own type to the base constructor, then subscribes handlers to the shared native
 * player's current-item, media-collection and play-state events.
 */
using Microsoft.MediaPlayer.Interop;

namespace WMPPlugin
{
    public partial class WmpPlayer
    {
        public WmpPlayer()
            : base(typeof(WmpPlayer))
        {
            WindowsMediaPlayerClass player = WmpNativePlayer.Instance;
            player.CurrentItemChange += new CurrentItemChangeHandler(Instance_CurrentItemChange);
            player.MediaCollectionChange += new MediaCollectionChangeHandler(Instance_MediaCollectionChange);
            player.PlayStateChange += new PlayStateChangeHandler(Instance_PlayStateChange);
        }
    }
}
