/*
 * A window that is given an exception when built; the constructor stores the exception and then
 * runs the designer layout, which sets the size and title and hooks an empty Load handler.
 * Disposal releases the designer container before handing off to the base form.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace PlayerPalServerWinFormVersion
{
    public class ExceptionForm : System.Windows.Forms.Form
    {
        private readonly Exception ex;
        /// Required designer variable.
        private System.ComponentModel.Container components = null;

        public ExceptionForm(Exception ex)
        {
            // The exception is stored before InitializeComponent runs, so it is already set by the
            // time the Load handler fires.
            this.ex = ex;
            InitializeComponent();
        }

        /// Clean up any resources being used.
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }


        #region Windows Form Designer generated code
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        private void InitializeComponent()
        {
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(664, 241);
            this.Name = "ExceptionForm";
            this.Text = "ExceptionForm";
            this.Load += new System.EventHandler(this.ExceptionForm_Load);
        }
        #endregion

        private void ExceptionForm_Load(object sender, System.EventArgs e)
        {

        }
    }
}
