/*
 * Detects a second running copy by counting processes that share this executable's file name.
 */
using System.Diagnostics;
using System.IO;

using System.Windows.Forms;

namespace PlayerPalServerWinFormVersion
{
    public class ThisApplication
    {
        public ThisApplication()
        {
        }

        public static bool MultipleInstancesRunning
        {
            get
            {
                string name = Path.GetFileNameWithoutExtension(Application.ExecutablePath);
                Process[] instancesOfThisApp = Process.GetProcessesByName(name);

                // The count includes the current process, so more than one means another copy is
                // running.
                if (instancesOfThisApp.Length > 1)
                {
                    return true;
                }
                return false;
            }
        }
    }
}
