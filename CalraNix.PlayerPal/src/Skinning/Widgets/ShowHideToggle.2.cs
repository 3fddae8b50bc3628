/*
 * A toggle button whose on state is the Visible flag of the control named by ControlIDToToggle,
 * found by a recursive search from the page, so a click shows or hides that control. If no such
 * control exists it reads as off and setting it does nothing.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using HandyObjects.Web;

namespace CalraNix.PlayerPal.Skinning.Widgets
{
	public class ShowHideToggle : ToggleButton
	{
		public ShowHideToggle()
		{
		}

		public string ControlIDToToggle
		{
			get
			{
				if (ViewState["ControlIDToToggle"] != null)
				{
					return (string)ViewState["ControlIDToToggle"];
				}
				else
				{
					return string.Empty;
				}
			}
			set
			{
				ViewState["ControlIDToToggle"] = value;
			}
		}

		private Control GetControl()
		{
			Control control = ControlFinder.FindControlRecursive(this.Page, this.ControlIDToToggle);
			return control;
		}
		public override bool IsOn 
		{
			get
			{
				Control control = GetControl();
				if (control == null)
					return false;
				return control.Visible ;
			}
			set
			{
				Control control = GetControl();
				if (control != null)
				{
					control.Visible = value;
				}
			}
		}
   
	}
}
