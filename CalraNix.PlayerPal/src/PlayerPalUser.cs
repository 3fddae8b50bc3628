/*
 * Returns the settings stored in the current request's Items, or null if none are stored.
 */
using CalraNix.PlayerPal ;
using CalraNix.PlayerPal.Settings ;


namespace CalraNix.PlayerPal
{
	public class PlayerPalUser
	{

		public static ISettings Settings
		{
			get
			{
				return (ISettings)System.Web.HttpContext.Current.Items[ContextCacheKeys.SettingsKey];
			}
		}

	}
}
