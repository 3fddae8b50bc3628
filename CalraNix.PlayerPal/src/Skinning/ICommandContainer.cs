/*
 * Contract for an object that carries out its work given a CommandContext.
 */
using System.Xml.Serialization;
using CalraNix.PlayerPal.Skinning;

namespace CalraNix.PlayerPal.Skinning
{
	public interface ICommandContainer
	{
		void Execute(CommandContext context);
	}
}
