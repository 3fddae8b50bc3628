using System;
using System.Web.UI.WebControls;

namespace CalraNix.PlayerPal.Skinning
{
	public delegate void CurrentPageChangedEventHandler(object sender, EventArgs e);

	public interface ICommandContainer
	{
		void Execute(CommandContext context);
	}
}
