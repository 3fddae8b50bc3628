/*
 * Replaces the current playlist with the tracks a skin button names, and plays them. The argument
 * is "type|field|value", as "track|albumtitlekey|Blue": every document of that type whose field
 * holds that value. LibraryBrowser's PlayCommand names this command "Play".
 */
using System;

namespace CalraNix.PlayerPal.Skinning.Commands
{
	public class PlayCommand : BaseCommand
	{
		public override void Execute(CommandContext context)
		{
			string[] args = context.Arguments.CommandArgument.ToString().Split(new string[] { ArgSplitter }, 3, StringSplitOptions.None);
			PlayerPalPlaylistManager.PlayResults(args[0], args[1], args[2], null, context);
		}
	}
}
