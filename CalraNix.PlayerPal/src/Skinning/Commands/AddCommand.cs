/*
 * Adds the tracks a skin button names to the end of the current playlist. The argument is
 * "type|field|value", as for PlayCommand. LibraryBrowser's AddCommand names this command "Add".
 */
using System;

namespace CalraNix.PlayerPal.Skinning.Commands
{
	public class AddCommand : BaseCommand
	{
		public override void Execute(CommandContext context)
		{
			string[] args = context.Arguments.CommandArgument.ToString().Split(new string[] { ArgSplitter }, 3, StringSplitOptions.None);
			PlayerPalPlaylistManager.AddResults(args[0], args[1], args[2], null, context);
		}
	}
}
