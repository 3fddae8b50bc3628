/*
 * Gives the registry value name for the last build time and opens or creates a fixed key under
 * HKEY_LOCAL_MACHINE on every access.
 */
using Microsoft.Win32;

namespace PlayerPalSearchIndexPlugin
{
    public class RegistryInformation
    {
        public static string LastBuildTimeKeyName
        {
            get { return "LastBuildTime"; }
        }

        public static RegistryKey RootRegistryKey
        {
            get
            {
                return Registry.LocalMachine.CreateSubKey(@"Software\PlayerPal");
            }
        }
    }
}
