/*
 * Lets the user pick a skin. On first load the drop-down gets the skin names plus a leading
 * "Select a skin..." item whose value is _NoSelection. Picking a real skin posts back, saves its
 * name through CookieSettings and sends a meta redirect to default.aspx. OnInit wires both
 * handlers before base initialisation.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using CalraNix.PlayerPal.Settings;

namespace CalraNix.PlayerPal
{
    /// <summary>
    /// __settings (__settings.aspx) is a settings page, from here
    /// the user may choose the skin to use
    /// </summary>
    public class __settings : System.Web.UI.Page
    {
        protected DropDownList skins;

        /// <summary>
        /// This value marks the placeholder item, so a skin with this exact name could not be
        /// chosen.
        /// </summary>
        public string _NoSelection = "_select_";
        private void Page_Load(object sender, System.EventArgs e)
        {
            // The list is filled only on first load, so postbacks keep the user's choice for the
            // change event.
            if (!Page.IsPostBack)
            {
                skins.AutoPostBack = true;
                skins.DataSource = Skin.GetSkinNames();
                skins.DataBind();
                // The placeholder is inserted after DataBind, because binding replaces the items.
                skins.Items.Insert(0, new ListItem("Select a skin...", _NoSelection));
                skins.SelectedIndex = 0;
            }
        }


        #region Web Form Designer generated code
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            skins.SelectedIndexChanged += new EventHandler(skins_SelectedIndexChanged);
            this.Load += new System.EventHandler(this.Page_Load);
        }

        #endregion

        private void skins_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Choosing the placeholder again does nothing.
            if (skins.SelectedValue != _NoSelection)
            {
                CookieSettings.SetSkinName(skins.SelectedValue);
                BasePage.DoMetaRedirect("default.aspx", Response);
            }
        }

    }
}
