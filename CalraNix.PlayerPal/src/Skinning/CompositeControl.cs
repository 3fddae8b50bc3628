/*
 * Any access to Controls first runs EnsureChildControls, so child controls exist before they are
 * read or added.
 */
using System.Web.UI.WebControls;
using System.Web.UI;

namespace CalraNix.PlayerPal.Skinning
{
	public class CompositeControl : BaseWebControl, INamingContainer
	{
		public CompositeControl()
		{
		}

		public override ControlCollection Controls 
		{
			get 
			{
				EnsureChildControls();
				return base.Controls;
			}
		}
	}
}
