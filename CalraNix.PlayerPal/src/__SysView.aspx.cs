/*
 * A BasePage subclass with no behaviour of its own: OnInit wires Page_Load to Load before base
 * initialisation, and Page_Load is empty.
 */
using System;

namespace CalraNix.PlayerPal
{
    public class __SysView : BasePage
    {
        private void Page_Load(object sender, System.EventArgs e)
        {
        }

        #region Web Form Designer generated code
        override protected void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
