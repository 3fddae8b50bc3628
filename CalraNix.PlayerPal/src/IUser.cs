/*
 * Interface for a user's name, password and ISettings, each readable and replaceable.
 */
using CalraNix.PlayerPal;
using System.Web;

/// <summary>
/// Provides access to a user
/// Implementations are expected to use .net membership
/// or profile for persistance
/// </summary>
public interface IUser
{
	string Name
	{
		get;
		set;
	}

	string Password
	{
		get;
		set;
	}

	ISettings Settings
	{
		get;
		set;
	}
}
