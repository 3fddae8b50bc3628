/*
 * Repeater that only adds a Title kept in view state. Its PreRender just calls the base, so it
 * binds wherever its data source is set.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace CalraNix.PlayerPal.Skinning.Widgets
{
	/// <summary>
	/// Displays a single album and its tracks.
	/// </summary>
	public class Album : Repeater
	{
		public Album()
		{
			
		}

		public string Title
		{
			get
			{
				if (ViewState["Title"] != null)
				{
					return (string)ViewState["Title"];
				}
				else
				{
					return string.Empty;
				}
			}
			set { ViewState["Title"] = value; }
		}


		protected override void OnPreRender (EventArgs e)
		{
			base.OnPreRender (e);
		}
	}
}
