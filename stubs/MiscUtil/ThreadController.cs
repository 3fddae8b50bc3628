// Stand-in for MiscUtil.Threading (MiscUtil is not served by any package registry): a
// controllable worker thread with only the members PlayerPal calls. The worker swallows an
// exception that escapes it, so a failed task never ends the process.
using System;
using System.Threading;

namespace MiscUtil.Threading
{
    public delegate void ControlledThreadStart(ThreadController controller, object state);

    public delegate void ThreadProgress(object sender);

    public class ThreadController
    {
        private readonly ControlledThreadStart starter;
        private Thread thread;

        public ThreadController(ControlledThreadStart starter)
        {
            if (starter == null)
            {
                throw new ArgumentNullException("starter");
            }
            this.starter = starter;
        }

        public event ThreadProgress StopRequested;

        public Thread Thread
        {
            get { return thread; }
        }

        public void CreateThread()
        {
            lock (this)
            {
                if (thread != null)
                {
                    throw new InvalidOperationException("Thread already created");
                }
                thread = new Thread(RunTask);
            }
        }

        public void Start()
        {
            lock (this)
            {
                if (thread == null)
                {
                    CreateThread();
                }
                thread.Start();
            }
        }

        public void Stop()
        {
            ThreadProgress handler = StopRequested;
            if (handler != null)
            {
                handler(this);
            }
        }

        private void RunTask()
        {
            try
            {
                starter(this, null);
            }
            catch (Exception)
            {
            }
        }
    }
}
