/*
 * Repeater with an extra Title string kept in view state; Title reads as an empty string until it
 * is set. OnPreRender only defers to the base repeater.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace CalraNix.PlayerPal.Skinning.Widgets
{
    public class Album : Repeater
    {
        public string Title 
        {
            get
            {
                if (ViewState["Title"] != null)
                    return (string)ViewState["Title"];

                return string.Empty ;
            }
            set
            {
                ViewState["Title"] = value;
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
        }
    }
}
