/*
 * Fixed key strings for settings and error information; each property returns its own name as a
 * constant.
 */
namespace CalraNix.PlayerPal
{
    public class ContextCacheKeys
    {
        public static string SettingsKey
        {
            get { return "SettingsKey"; }
        }

        public static string ErrorInfoKey
        {
            get { return "ErrorInfoKey"; }
        }
    }
}
