/*
 * Base of the skin commands that BasePage.DoCommand runs through CommandFactory. A command
 * argument of several parts joins them with ArgSplitter, as "album|5".
 */
namespace CalraNix.PlayerPal.Skinning
{
	public abstract class BaseCommand : ICommandContainer
	{
		public const string ArgSplitter = "|";

		public abstract void Execute(CommandContext context);
	}
}
