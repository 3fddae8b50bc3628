/*
 * View control whose DoCommand overrides for plain, DataList and Repeater command events pass
 * straight to BaseControl, so commands behave exactly as there.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using CalraNix.PlayerPal;

namespace CalraNix.PlayerPal.Skinning
{
	 public class View : BaseControl
	{
		 #region Constructors

		 public View()
		  {
		  }
		#endregion
		#region event handling methods

		 public override void DoCommand(object source, CommandEventArgs e)
		{
			base.DoCommand(source, e);
		}

		 public override void DoCommand(object source, DataListCommandEventArgs e)
		{
			base.DoCommand(source, e);
		}

		 public override void DoCommand(object source, RepeaterCommandEventArgs e)
		{
			base.DoCommand(source, e);
		}
		#endregion
	}
}
