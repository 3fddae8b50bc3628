/*
 * Repeater that binds itself, at pre-render, to whatever object HttpContext.Items holds under
 * KeyName, so earlier code in the same request can hand it data without referencing the control.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace CalraNix.PlayerPal.Skinning.Widgets
{
    public class ContextBoundRepeater : Repeater
    {
        public ContextBoundRepeater()
        {
        }

        public string KeyName
        {
            get
            {
                if (ViewState["ContextKeyName"] != null)
                    return (string)ViewState["ContextKeyName"];

                return string.Empty;
            }
            set
            {
                ViewState["ContextKeyName"] = value;
            }
        }


        /// <summary>
        /// Binding follows base.OnPreRender, so items placed in Context.Items during load and event
        /// handling are picked up. An empty KeyName throws; a key with no entry binds null.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (KeyName == string.Empty)
            {
                throw new ArgumentNullException("KeyName", "You have not specified a KeyName.  Without this nothing can be displayed.");
            }

            object result = Context.Items[KeyName];
            base.DataSource = result;
            base.DataBind();
        }
    }
}
