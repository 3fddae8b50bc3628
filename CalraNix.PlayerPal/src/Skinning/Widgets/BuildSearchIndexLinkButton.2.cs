/*
 * Link button that starts a full rebuild of the remote search index. It is enabled only while the
 * index reports StandBy. A click that the hosting BasePage flags as a page refresh is ignored, so
 * resubmitting a page does not start a second build.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PlayerPalPlugin.RemoteAccess;
using PlayerPalPlugin.Search;

namespace CalraNix.PlayerPal.Skinning.Widgets
{
    /// <summary>
    /// A linkbutton that when clicked will trigger the system to
    /// create the FULL index
    /// </summary>
    public class BuildSearchIndexLinkButton : LinkButton
    {
        public BuildSearchIndexLinkButton()
		{
		}

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            this.Enabled = RemoteSearchIndex.Instance.Status == PlayerPalPlugin.Search.IndexingStatus.StandBy;
        }

        /// <summary>
        /// base.OnClick runs only for real clicks, so Click subscribers see the same filtering; the
        /// button is disabled straight after the build starts.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            bool doit = true;
            BasePage basePage = this.Page as BasePage;
            if (basePage != null)
            {
                if (basePage.IsPageRefresh)
                    doit = false;
            }

            if (doit)
            {
                base.OnClick(e);
                RemoteSearchIndex.Instance.BuildFull();
                this.Enabled = false;
            }
        }

    }
}
