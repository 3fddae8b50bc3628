/*
 * Interfaces for a user's settings (chosen skin, search results per page and where to redirect
 * after the playlist is cleared) and for a factory that builds them from an HttpContext.
 */
using CalraNix.PlayerPal;
using System.Web;

/// <summary>
/// Provides access to the settings for a user
/// It is expected that classes that implement this will
/// store their state in sessions or cookies
/// </summary>
public interface ISettings
{
	CalraNix.PlayerPal.Skin Skin
	{
		get;
		set;
	}

	int SearchResultsPageSize
	{
		get;
		set;
	}

	string OnPlaylistClearRedirectTo
	{
		get;
		set;
	}
}

/// <summary>
/// Allows us to manufacture an instance of a class that implements
/// <see cref="ISettings"/>
/// </summary>
public interface ISettingsFactory
{
	ISettings GetSettings(HttpContext context);
}
