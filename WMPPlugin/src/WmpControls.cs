/*
 * Forwards playback commands and position queries to the controls of the single shared Windows
 * Media Player instance. The wrapper therefore keeps no state, and any number of WmpControls
 * objects drive the same player. Frame stepping and the timecode position are not on the base
 * controls interface, so they are reached by casting to IWMPControls3.
 */
using System;
using PlayerPalPlugin;
using Microsoft.MediaPlayer.Interop;

namespace WMPPlugin
{
	/// <summary>
	/// Summary description for WmpControls.
	/// </summary>
	public class WmpControls : MarshalByRefObject, IControls
	{
		public WmpControls()
		{
		}
		#region IControls Members

		public void FastForward()
		{
            WmpNativePlayer.Instance.controls.fastForward();
		}

		public void FastReverse()
		{
            WmpNativePlayer.Instance.controls.fastReverse();
		}

		public void Next()
		{
            WmpNativePlayer.Instance.controls.next();
		}

		public void Pause()
		{
            WmpNativePlayer.Instance.controls.pause();
		}

		public void Play()
		{
			WmpNativePlayer.Instance.controls.play();
		}

        public void PlayItem(PlayerPalPlugin.ITrack track)
		{
        }

		public void Previous()
		{
            WmpNativePlayer.Instance.controls.previous();
		}

		/// <summary>
		/// The cast is a COM interface query; if the player's controls object does not support
		/// IWMPControls3, it throws InvalidCastException.
		/// </summary>
		public void Step(int step)
		{
            ((IWMPControls3)WmpNativePlayer.Instance.controls).step(step);
		}

		public void Stop()
		{
            WmpNativePlayer.Instance.controls.stop();
		}

		public ITrack CurrentTrack
		{
			get
			{
				throw new NotImplementedException(); 
			}
			set
			{            
				// The value must wrap an IWMPMedia, because WmpConversions casts its NativeTrack;
				// a null value fails before anything is assigned.
				WmpNativePlayer.Instance.controls.currentItem = WmpConversions.NativeTrack(value);
			}
		}

		public double CurrentPosition
		{
			get
			{
				return WmpNativePlayer.Instance.controls.currentPosition;
			}
			set
			{
			}
		}

		public string CurrentPositionString
		{
			get
			{
				return WmpNativePlayer.Instance.controls.currentPositionString;
			}
		}

		public string CurrentPositionTimecode
		{
			get
			{
                return ((IWMPControls3)WmpNativePlayer.Instance.controls).currentPositionTimecode;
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

		#endregion
	}
}
