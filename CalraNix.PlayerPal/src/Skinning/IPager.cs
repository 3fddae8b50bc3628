/*
 * Contract for a pager holding the current page and the page count, with an event for when each of
 * them changes.
 */
using System;

namespace CalraNix.PlayerPal.Skinning
{
	public delegate void CurrentPageChangedEventHandler(object sender, EventArgs e);
	public delegate void PageCountChangedEventHandler(object sender, EventArgs e);
	public interface IPager
	{
		event CurrentPageChangedEventHandler CurrentPageChanged;
		event PageCountChangedEventHandler PageCountChanged;
		int CurrentPage{get;set;}
		int PageCount{get;set;}
	}
}
