/*
 * Builds a command object from a short name at run time. The name gets a fixed namespace prefix
 * and a "Command" suffix, is resolved by reflection, and is created through its parameterless
 * constructor as an ICommandContainer.
 */
using System;

namespace CalraNix.PlayerPal.Skinning
{
    public class CommandFactory
    {
        public CommandFactory()
        {
        }

        public static ICommandContainer GetCommand(string commandName)
        {
            // For example, "Play" becomes CalraNix.PlayerPal.Skinning.Commands.PlayCommand.
            // Type.GetType with no assembly name searches only the calling assembly and mscorlib,
            // and it matches case-sensitively.
            string name = "CalraNix.PlayerPal.Skinning.Commands." + commandName + "Command";
            Type t = Type.GetType(name);
            if (t == null)
            {
                throw new ArgumentException(
                    "You have requested the command named \"" + commandName +
                    "\" but I am unable to find the type named " + name +
                    ".  Correct the command name (it is case sensitive) or build the required type.");
            }
            return (ICommandContainer)Activator.CreateInstance(t);
        }
    }
}
