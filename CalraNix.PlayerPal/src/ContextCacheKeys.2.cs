/*
 * Fixed string keys for per-request storage; BasePage stores the request's settings in
 * HttpContext.Items under SettingsKey.
 */
namespace CalraNix.PlayerPal
{
    public class ContextCacheKeys
    {
        public static string SettingsKey
        {
            get
            {
                return "SettingsKey";
            }
        }

        public static string ErrorInfoKey
        {
            get
            {
                return "ErrorInfoKey";
            }
        }
    }
}
