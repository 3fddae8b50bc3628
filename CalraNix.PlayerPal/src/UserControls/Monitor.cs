/*
 * Blocks the calling thread, polling the player every 150 ms, until it reaches a play state or the
 * timeout passes.
 */
using System;
using PlayerPalPlugin;
using PlayerPalPlugin.RemoteAccess;

namespace CalraNix.PlayerPal.UserControls
{
	public class Monitor
	{
		public void SleepUntilStateIs(PlayState playState, int timeoutSeconds)
		{
			long start = Environment.TickCount;
			long maximumWaitTimeInMilliseconds = timeoutSeconds * 1000;
			while (RemotePlayer.Instance.PlayState != playState)
			{
				// When waiting for Ready, Paused also counts as reached.
				if (playState == PlayState.Ready && RemotePlayer.Instance.PlayState == PlayState.Paused)
				{
					return;
				}
				System.Threading.Thread.Sleep(150);
				if (Environment.TickCount > start + maximumWaitTimeInMilliseconds)
				{
					return;
				}
			}
		}
	}
}
