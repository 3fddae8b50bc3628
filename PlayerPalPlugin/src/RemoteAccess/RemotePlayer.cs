/*
 * Hands out one lazily created .NET Remoting proxy for the player object on the local TCP server,
 * registering the client channel only when no channel of that name exists yet.
 */
using System;
using System.Configuration;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using PlayerPalPlugin;

namespace PlayerPalPlugin.RemoteAccess
{
    public sealed class RemotePlayer
    {
        private static TcpChannel chan = new TcpChannel();
        private static IPlayer remotePlayer = null;

        public static IPlayer Instance
        {
            get
            {
                if (ChannelServices.GetChannel(chan.ChannelName) == null)
                {
                    ChannelServices.RegisterChannel(chan);
                }
                if (remotePlayer == null)
                {

                    // The ServerPortNumber app setting picks the port; a null or empty value falls
                    // back to 2210, giving the Player endpoint on local port 2210.
                    string serverPortNumber = ConfigurationSettings.AppSettings.Get("ServerPortNumber");
                    if (serverPortNumber == null || serverPortNumber.Length <= 0)
                    {
                        serverPortNumber = "2210";
                    }
                    string uri = "tcp://localhost:" + serverPortNumber + "/Player";
                    // The proxy is cached in the static field, so a change to the setting after
                    // the first access has no effect for the life of the process.
                    remotePlayer = (IPlayer)Activator.GetObject(typeof(IPlayer), uri);
                }
                return remotePlayer;
            }
        }
    }
}
