/*
 * These are contracts for a user and its settings; PlayerPalUser reads ISettings per request.
 */
using System;
using PlayerPal = CalraNix.PlayerPal ;

public interface ISettings
{	
	PlayerPal.Skin Skin { get; set; }

	int SearchResultsPageSize { get ;set;}

	String OnPlaylistClearRedirectTo { get ;set;}




}

public interface IUser 
{	string Name {	get; set;}

	string Password {	get; set;}

	ISettings Settings {get; set;}



}
