/*
 * A toggle button whose on state reads and writes the remote player's shuffle setting, so a click
 * flips shuffle.
 */
using CalraNix.PlayerPal.Skinning.Widgets;
using PlayerPalPlugin.RemoteAccess;

namespace CalraNix.PlayerPal.Skinning.Widgets
{
	public class ShuffleToggleButton : ToggleButton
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
