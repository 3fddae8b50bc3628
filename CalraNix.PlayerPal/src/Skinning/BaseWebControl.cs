/*
 * Base for skin widgets: command events from inner lists are passed to the hosting BasePage, and
 * per-control settings are kept in a cookie named after the control's ClientID.
 */
using System;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web;

namespace CalraNix.PlayerPal.Skinning
{
	public class BaseWebControl : WebControl
	{
		public BaseWebControl()
		{
		}

        /// <summary>
        /// The cast throws if the page is not a BasePage.
        /// </summary>
        public BasePage BasePage
        {
            get { return (BasePage)Page; }
        }

		#region Command Hooks

		public virtual void DoCommand(object source, CommandEventArgs e) {
            this.BasePage.DoCommand(source, e);
		}

		/// <summary>
		/// Both list command args derive from CommandEventArgs, so these overloads funnel into the
		/// one above.
		/// </summary>
		public virtual void DoCommand(object source, RepeaterCommandEventArgs e) {
			DoCommand(source, (CommandEventArgs) e);
		}
		
		public virtual void DoCommand(object source, DataListCommandEventArgs e) {
			DoCommand(source, (CommandEventArgs) e);
		}

		#endregion

        /// <summary>
        /// Reads the request cookie, so a value set in this request shows only on the next; when a
        /// name has several values, the first wins.
        /// </summary>
        public string GetInterSessionSetting(string name, string defaultValue)
        {
            string cookieID = this.ClientID;
            string value = defaultValue;
            if (HttpContext.Current.Request.Cookies.Get(cookieID) != null && HttpContext.Current.Request.Cookies.Get(cookieID).Values.GetValues(name) != null)
            {
                value = HttpContext.Current.Request.Cookies.Get(cookieID).Values.GetValues(name)[0];
            }
            return value;
        }

        public void SetInterSessionSetting(string name, string value)
        {
            string cookieID = this.ClientID;
            HttpContext.Current.Response.Cookies[cookieID].Values.Set(name, value);
            HttpContext.Current.Response.Cookies[cookieID].Expires = DateTime.Now.AddDays(100);
        }
	}
}
