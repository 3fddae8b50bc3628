using System;
using PlayerPalPlugin;
using PlayerPalPlugin.RemoteAccess;
using System.Threading;

namespace CalraNix.PlayerPal.UserControls
{
	public class Monitor
	{
		/// <summary>
		/// Polls every 150 ms until the state matches or the timeout passes. Example: 5 seconds
		/// gives a 5000 ms budget.
		/// </summary>
		public void SleepUntilStateIs(PlayState playState, int timeoutSeconds)
		{
			// This is the start time; the deadline is this value plus the timeout.
			long endSleeping = Environment.TickCount;
			long timeoutMilliseconds = timeoutSeconds * 1000;
			while (RemotePlayer.Instance.PlayState != playState)
			{
				// if our playState is Playing, and
				// the next thing to happen is stopped, drop out too
				if ((playState == PlayState.Playing) &&
					(RemotePlayer.Instance.PlayState == PlayState.Stopped))
					break;

				Thread.Sleep(150);
				if (Environment.TickCount > endSleeping + timeoutMilliseconds)
				{
					break;
				}
			}
		}
	}
}
