/*
 * A toggle button whose on state reads and writes the remote player's repeat setting, so a click
 * flips repeat.
 */
using PlayerPalPlugin.RemoteAccess;


namespace CalraNix.PlayerPal.Skinning.Widgets
{
	public class RepeatToggleButton : ToggleButton
	{
		public RepeatToggleButton()
		{
		}

		public override bool IsOn 
		{
			get
			{
				return RemotePlayer.Instance.Settings.Repeat;
			}
			set
			{
				RemotePlayer.Instance.Settings.Repeat = value;
			}
		}
   
	
	}
}
