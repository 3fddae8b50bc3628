using System;
using System.Web.UI.WebControls;

namespace CalraNix.PlayerPal.Skinning
{
	public delegate void PageCountChangedEventHandler(object sender, EventArgs e);

	/// <summary>
	/// Interface that identifies a given control as a Pager, being able to go forward
	/// and backward a page of content from an IPagedDataProvider.
	/// 
	/// </summary>	
	public interface IPager
	{
		event CurrentPageChangedEventHandler CurrentPageChanged;  
		event PageCountChangedEventHandler PageCountChanged;
		int CurrentPage { get ; set; }
		int PageCount { get ; set; }

	}
}
