/*
 * Shows a warning that earlier code stored in the current request's Items under
 * ContextCacheKeys.ErrorInfoKey. The label is created in CreateChildControls and filled in
 * OnPreRender, so it reflects whatever was stored before rendering began.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using PlayerPalPlugin;

namespace CalraNix.PlayerPal.Skinning.Widgets
{
    /// <summary>
    /// Displays the warning stored in the current request's items, if any, 
    /// together with a link for the user to e-mail support about it.
    /// </summary>
    public class ErrorDisplay : CompositeControl
    {
        private System.Web.UI.WebControls.Label _MessageLabel;

        public ErrorDisplay() {}

        protected override void CreateChildControls()
        {
            base.CreateChildControls ();
            _MessageLabel = new System.Web.UI.WebControls.Label();
            _MessageLabel.ID = "_message";
            this.Controls.Add(_MessageLabel);
        }

        /// <summary>
        /// The stored item must be a WarningException or the cast throws. The message is
        /// HTML-encoded in the text and in the link's subject, because the label's text is written
        /// out as markup. With no stored warning the label is emptied.
        /// </summary>
        protected override void OnPreRender(EventArgs e) {
            base.OnPreRender(e);

            if ( System.Web.HttpContext.Current.Items.Contains(ContextCacheKeys.ErrorInfoKey) ) {
                PlayerPalPlugin.WarningException we =(PlayerPalPlugin.WarningException)System.Web.HttpContext.Current.Items[ContextCacheKeys.ErrorInfoKey];
                
                string link = "<a href=\"mailto:support@musicapp.example?subject=" +
                    System.Web.HttpContext.Current.Server.HtmlEncode("About the warning " + we.Message);
                link += "\">Email PlayerPal about this.</a>";
                
                _MessageLabel.Text = "<br><br>" + System.Web.HttpContext.Current.Server.HtmlEncode(we.Message) + "<br>" + link + "<br><br>";
            } else {
                _MessageLabel.Text = "";
            }
        }
    }
}
