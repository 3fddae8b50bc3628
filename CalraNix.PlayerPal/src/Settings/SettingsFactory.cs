/*
 * Gives BasePage the settings of the user making the request, read from the request's cookies.
 */
using System.Web;

namespace CalraNix.PlayerPal.Settings
{
	public class SettingsFactory : ISettingsFactory
	{
		public ISettings GetSettings(HttpContext context)
		{
			return new CookieSettings();
		}
	}
}
