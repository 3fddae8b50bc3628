using System;
using System.IO;
using NLog;
using System.Timers;

namespace PlayerPalServerWinFormVersion
{
    public class LogDeleter
    {
        private Timer _CheckTimer;
        public int _MaxMegabytes;
        private static Logger logger = LogManager.GetLogger("LogDeleter");

        public LogDeleter()
        {
        }

        /// <summary>
        /// Constructor - starts checking.
        /// </summary>
        public LogDeleter(TimeSpan checkInterval, int maxMegabytes)
        {
            _MaxMegabytes = maxMegabytes;

            // Timer takes milliseconds; one hour gives 3,600,000. AutoReset keeps it firing on
            // every interval.
            _CheckTimer = new Timer(checkInterval.TotalSeconds * 1000);
            _CheckTimer.Elapsed += new ElapsedEventHandler(_CheckTimer_Elapsed);
            _CheckTimer.AutoReset = true;
            _CheckTimer.Start();
        }

        /// <summary>
        /// Periodic check occurs.
        /// </summary>
        void _CheckTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            DeleteLogIfReady();
        }

        /// <summary>
        /// Check the log size, delete it if it's too big.
        /// </summary>
        public void DeleteLogIfReady()
        {
            try
            {
                string logfile = AppDomain.CurrentDomain.BaseDirectory + "ppwinformserver.log";
                string shadowfile = AppDomain.CurrentDomain.BaseDirectory + "ppwinformserver_last.log";

                if (File.Exists(logfile))
                {
                    FileInfo fi = new FileInfo(logfile);
                    // Limit in bytes: 10 MB is 10 * 1024 * 1024 = 10,485,760. A file exactly at
                    // the limit is kept.
                    if (fi.Length > (_MaxMegabytes * 1024 * 1024))
                    {
                        //Copy it over the shadow first so we don't get into a situation where we save the current log and delete it -
                        //then stop PlayerPal thus losing the info on the issue for further diagnosis.
                        File.Copy(logfile, shadowfile, true);
                        File.Delete(logfile);
                    }
                }
            }
            catch(Exception ex)
            {
                // Catching here keeps a locked or missing file from becoming an unhandled
                // exception on the timer thread.
                logger.ErrorException("Log check/rotate failed", ex);
            }
        }
    }
}
