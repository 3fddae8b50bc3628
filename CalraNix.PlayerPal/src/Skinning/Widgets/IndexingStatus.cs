/*
 * A label that explains an unusable search index. It does so only while the index has never been
 * built, and then only when the status is building or not built. In every other case the label
 * keeps whatever text was set in markup.
 */
using System;
using System.Web.UI;
using PlayerPalPlugin.Search;
using PlayerPalPlugin.RemoteAccess;


namespace CalraNix.PlayerPal.Skinning.Widgets
{
    public class IndexingStatus : System.Web.UI.WebControls.Label
    {
        public IndexingStatus()
        {
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // MinValue marks an index with no completed build; after the first build this control
            // leaves its text alone.
            if (RemoteSearchIndex.Instance.LastBuilt == DateTime.MinValue)
            {
                PlayerPalPlugin.Search.IndexingStatus status = RemoteSearchIndex.Instance.Status;
 
                if (status == PlayerPalPlugin.Search.IndexingStatus.Indexing)
                {
                    // The current time is appended so that each refresh visibly changes the
                    // message while the build runs.
                    this.Text = "The search index is building for the first time.  PlayerPal will not be very useful until this has completed.  Hit F5 to update this status. "+DateTime.Now.ToLongTimeString();
                }

                if (status == PlayerPalPlugin.Search.IndexingStatus.Idle)
                {
                    this.Text = "The search index has not been built.  You can request it be built from the settings panel.";
                }

            }
        }
    }
}
