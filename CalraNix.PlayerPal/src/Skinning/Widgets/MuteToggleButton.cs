/*
 * A toggle button whose on state reads and writes the remote player's mute setting, so a click
 * flips mute.
 */
using PlayerPalPlugin.RemoteAccess;

namespace CalraNix.PlayerPal.Skinning.Widgets
{
	public class MuteToggleButton : ToggleButton
	{
		public MuteToggleButton()
		{
		}

		public override bool IsOn 
		{
			get {
				return RemotePlayer.Instance.Settings.Mute;
			}
			set {
				RemotePlayer.Instance.Settings.Mute = value;
			}
		}

   
	
	}
}
