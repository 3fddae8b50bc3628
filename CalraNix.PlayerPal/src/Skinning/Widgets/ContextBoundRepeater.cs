/*
 * Repeater that binds at PreRender to whatever the current request's Items holds under KeyName, so
 * page code can pass it data for that request alone.
 */
using System;
using System.Web.UI.WebControls;

namespace CalraNix.PlayerPal.Skinning.Widgets
{
	public class ContextBoundRepeater : Repeater
	{
		public ContextBoundRepeater()
		{
		}

		#region Properties
		/// <summary>
		/// Gets or sets the key name.
		/// </summary>
		public string KeyName
		{
			get
			{
				if (ViewState["ContextKeyName"] != null)
				{
					return (string)ViewState["ContextKeyName"];
				}
				else
				{
					return string.Empty;
				}
			}
			set { ViewState["ContextKeyName"] = value; }
		}
		#endregion

		#region Events
		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			
			// get the key name and datasource
			if (KeyName == string.Empty)
			{
				throw new ArgumentNullException("KeyName", "You have not specified a KeyName.  Without this nothing can be displayed.");
			}

			// A missing item gives null, and the repeater renders no items.
			this.DataSource = this.Context.Items[KeyName];
			this.DataBind();
		}
		#endregion
	}
}
