/*
 * A link button that starts a full rebuild of the remote search index; it is enabled only while
 * the index reports Idle and disables itself once a rebuild starts.
 */
using System;
using System.Web.UI.WebControls;
using System.Web.UI;
using CalraNix.PlayerPal;
using PlayerPalPlugin.RemoteAccess;
using PlayerPalPlugin.Search;
using CalraNix.PlayerPal.Skinning.Widgets;
using ImageUtils;
using CalraNix.PlayerPal.Widgets;
using CalraNix.PlayerPal.Skinning;
using PlayerPalPlugin;

namespace CalraNix.PlayerPal.Skinning.Widgets
{
	public class BuildSearchIndexLinkButton : LinkButton
	{
		public BuildSearchIndexLinkButton()
		{
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			this.Enabled = RemoteSearchIndex.Instance.Status == IndexingStatus.Idle;
		}
		protected override void OnClick(EventArgs e)
		{
			bool go = true;
			BasePage basePage = this.Page as BasePage;
			// When the page is a BasePage that reports a refresh, the click is skipped, so
			// reloading the page does not start another rebuild.
			if ((basePage != null) && basePage.IsPageRefresh)
			{
				go = false;
			}

			if (go)
			{
				base.OnClick(e);
				RemoteSearchIndex.Instance.BuildFull();
				this.Enabled = false;
			}
		}
	}
}
