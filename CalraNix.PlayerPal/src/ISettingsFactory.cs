using System.Web;

public interface ISettingsFactory
{
	ISettings GetSettings(HttpContext context);
}
