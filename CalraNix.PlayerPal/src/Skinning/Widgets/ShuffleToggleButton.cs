/*
 * Toggle whose state is the remote player's shuffle setting itself, so a click flips shuffle and
 * the image always shows the live value.
 */
using PlayerPalPlugin.RemoteAccess;

namespace CalraNix.PlayerPal.Skinning.Widgets
{
	public class ShuffleToggleButton : CalraNix.PlayerPal.Skinning.ToggleButton
	{
		public ShuffleToggleButton()
		{
		}

		public override bool IsOn
		{
			get
			{
				return RemotePlayer.Instance.Settings.Shuffle;
			}
			set
			{
				RemotePlayer.Instance.Settings.Shuffle = value;
			}
		}
	}
}
