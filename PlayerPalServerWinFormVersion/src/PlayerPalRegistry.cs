/*
 * Reads and writes per-user registry settings: the player name under the current user's
 * software\playerpal key, and the PlayerPal value in the current user's Run key that starts the
 * program at logon. Every access swallows its errors and falls back to a default instead of
 * throwing.
 */
using System;
using System.Diagnostics;

namespace PlayerPalServerWinFormVersion
{
    public class PlayerPalRegistry
    {
        public PlayerPalRegistry()
        {
        }

        /// <summary>
        /// A missing key makes OpenSubKey return null, so the next call throws and the empty string
        /// is returned; a key without the player value yields null instead.
        /// </summary>
        public static string InstalledPlayer
        {
            get
            {
                string player = "";
                try
                {
                    Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.CurrentUser;
                    Microsoft.Win32.RegistryKey sk1 = rk.OpenSubKey("software\\playerpal");
                    player = (string)sk1.GetValue("player");
                }
                catch
                {
                    //We don't care if it fails, default to empty string
                }
                return player;
            }
        }

        /// <summary>
        /// True when a PlayerPal value exists under Run, whatever that value holds.
        /// </summary>
        public static bool AutoStart
        {
            get
            {
                try
                {
                    Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.CurrentUser;
                    Microsoft.Win32.RegistryKey sk1 = rk.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run");
                    object autoStart = sk1.GetValue("PlayerPal");
                    return (autoStart != null);
                }
                catch (Exception)
                {

                }
                return false;
            }
            set
            {
                try
                {
                    Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.CurrentUser;
                    // Creating opens the key where it exists, as it always does on Windows; Mono's
                    // registry starts without it.
                    Microsoft.Win32.RegistryKey sk1 = rk.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run");
                    if (value == true)
                    {
                        string[] args = Environment.GetCommandLineArgs();
                        // args[0] is the program path, quoted so that a path containing spaces
                        // runs as a single command.
                        sk1.SetValue("PlayerPal", "\"" + args[0] + "\"");
                    }
                    else
                    {
                        // Passing false makes removing an absent value a no-op instead of an
                        // error.
                        sk1.DeleteValue("PlayerPal", false);
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.Message);
                    //Fail silently
                }
            }
        }
    }
}
