/*
 * Polls a set of libraries on a timer and raises LibraryChanged whenever a library's track count
 * differs from the count last seen. Counts are recorded when Libraries is assigned and updated as
 * each difference is found, so a given change is reported once. The interval is given in seconds,
 * and zero turns polling off. With no synchronizing object set, Elapsed runs on a thread-pool
 * thread, so listeners are called off the caller's thread.
 */
using System;
using System.Threading;
using System.Timers;
using PlayerPalPlugin;
using Timer = System.Timers.Timer;

namespace PlayerPalSearchIndexPlugin
{
    public class LibraryMonitor
    {
        #region EventHandlers

        /// <summary>
        /// Raised if a library changes itself.  Listeners can request a single BuildIncremental
        /// on receipt of this event
        /// </summary>
        public delegate void LibraryChangedEventHandler(object sender, EventArgs e);

        #endregion EventHandlers

        private ILibrary[] _Libraries;
        private long[] _TrackCounts;
        private Timer _CheckTimer;
        private double _CheckInterval = 0.0;

        /// <summary>
        /// The timer is created before Libraries and CheckInterval are assigned because the
        /// CheckInterval setter configures it.
        /// </summary>
        public LibraryMonitor(ILibrary[] libraries, double checkInterval)
        {
            _CheckTimer = new Timer();
            _CheckTimer.Enabled = false;
            _CheckTimer.Elapsed += new ElapsedEventHandler(_CheckTimer_Elapsed);
            Libraries = libraries;
            CheckInterval = checkInterval;
        }

        public ILibrary[] Libraries
        {
            get { return _Libraries; }
            set
            {
                _Libraries = value;
                // Assigning Libraries resets the baseline, so differences from before the
                // assignment are never reported; a null array throws here.
                _TrackCounts = new long[_Libraries.Length];
                for (int i = 0; i < _Libraries.Length; i++)
                {
                    _TrackCounts[i] = _Libraries[i].Count;
                }
            }
        }

        public double CheckInterval
        {
            get { return _CheckInterval; }
            set
            {
                //Convert this seconds value into MS type speak
                _CheckInterval = value*1000;

                // The getter returns the stored milliseconds, so setting 30 reads back as 30000.
                _CheckTimer.AutoReset = true;

                //A check interval of 0 means we turn off this functionality
                if (_CheckInterval == 0.0)
                {
                    _CheckTimer.Enabled = false;
                    // Returning early leaves Interval at its previous value.
                    return;
                }
                else
                {
                    _CheckTimer.Enabled = true;
                }

                _CheckTimer.Interval = _CheckInterval;
            }
        }

        private void _CheckTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            for (int i = 0; i < _Libraries.Length; i++)
            {
                int count = _Libraries[i].Count;
                // A rise or a fall in count both count as a change; if several libraries changed
                // in one tick, the event is raised once for each.
                if (_TrackCounts[i] != count)
                {
                    _TrackCounts[i] = count;
                    if (LibraryChanged != null)
                    {
                        LibraryChanged(this, new EventArgs());
                    }
                }
            }
        }
        public event LibraryChangedEventHandler LibraryChanged;
    }
}
