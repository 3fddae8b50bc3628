/*
 * Toggle whose state is the visibility of another control on the page, found by ID. Reading IsOn
 * returns that control's Visible flag, and setting it shows or hides the control. If the control
 * is missing, IsOn reads as off and writes are ignored.
 */
using HandyObjects.Web;
using System.Web.UI;

namespace CalraNix.PlayerPal.Skinning.Widgets
{
	public class ShowHideToggle : ToggleButton
	{
		public ShowHideToggle()
		{
		}

		public override bool IsOn
		{
			get
			{
				Control c = GetControl();
				if(c == null) {
					return false;
				}
				return c.Visible;
			}
			set
			{
				Control c = GetControl();
				if(c != null) {
					c.Visible = value;
				}
			}
		}

		private Control GetControl()
		{
			return HandyObjects.Web.ControlFinder.FindControlRecursive(this.Page, this.ControlIDToToggle);
		}

		/// <summary>
		/// Kept in ViewState so the target ID survives postbacks; it returns an empty string when
		/// unset.
		/// </summary>
		public string ControlIDToToggle
		{
			get
			{
				if(this.ViewState["ControlIDToToggle"]!=null) {
					return (string) this.ViewState["ControlIDToToggle"];
				}
				return string.Empty;
			}
			set
			{
				this.ViewState["ControlIDToToggle"]=value;
			}
		}
	}
}
