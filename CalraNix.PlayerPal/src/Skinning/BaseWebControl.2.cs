/*
 * Base control for skinned widgets. It exposes the hosting page as a BasePage and forwards command
 * events to that page's DoCommand. It also keeps per-control settings in a browser cookie named
 * after the control's ClientID, so the settings outlast the session. The cast in BasePage throws
 * if the control sits on a page that is not a BasePage.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PlayerPalPlugin;
using HandyObjects.Utils;

namespace CalraNix.PlayerPal.Skinning
{
    public class BaseWebControl : WebControl
    {
        public BaseWebControl()
        {

        }
        
        public BasePage BasePage
        {
            get
            {
                return (BasePage)this.Page;
                
            }

        }

        public virtual void DoCommand(object source, CommandEventArgs e)
        {
            this.BasePage.DoCommand(source, e);
        }

        /// <summary>
        /// RepeaterCommandEventArgs derives from CommandEventArgs, so the cast routes the call
        /// through the first overload to the page; the DataList overload below works the same way.
        /// </summary>
        public virtual void DoCommand(object source, RepeaterCommandEventArgs e)
        {
            DoCommand(source, (CommandEventArgs)e);
        }

        public virtual void DoCommand(object source, DataListCommandEventArgs e)
        {
            DoCommand(source, (CommandEventArgs)e);
        }

        #region Cookie Helper methods

        /// <summary>
        /// Returns the first value stored under name in the request cookie keyed by ClientID, or
        /// defaultValue when the cookie or the key is missing. ClientID depends on where the
        /// control sits in the naming hierarchy, so moving the control reads a different cookie.
        /// </summary>
        public string GetInterSessionSetting(string name, string defaultValue)
        {
            string cookieName = this.ClientID;
            if (HttpContext.Current.Request.Cookies.Get(cookieName) != null &&
                HttpContext.Current.Request.Cookies.Get(cookieName).Values.GetValues(name) != null)
                return HttpContext.Current.Request.Cookies.Get(cookieName).Values.GetValues(name)[0];


            return defaultValue;
        }

        /// <summary>
        /// Writes to the response cookie, so the value is readable only on a later request. Each
        /// write moves the expiry 100 days past now.
        /// </summary>
        public void SetInterSessionSetting(string name, string value)
        {
            string cookieName = this.ClientID;

            HttpContext.Current.Response.Cookies[cookieName].Values.Set(name, value);
            HttpContext.Current.Response.Cookies[cookieName].Expires = DateTime.Now.AddDays(100);
        }

        #endregion
    }
}
