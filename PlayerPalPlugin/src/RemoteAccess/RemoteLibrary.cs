/*
 * Hands out one lazily created .NET Remoting proxy for the library object served over TCP on the
 * local machine, registering a client TCP channel first when none with its name is registered yet.
 */
using System;
using System.Configuration;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;

using PlayerPalPlugin;

namespace PlayerPalPlugin.RemoteAccess
{
    public sealed class RemoteLibrary
    {
        private static TcpChannel chan = new TcpChannel();
        private static ILibrary remoteLibrary = null;

        public static ILibrary Instance
        {
            get
            {
                // Each Remote* class builds its own default TcpChannel, and these share one name,
                // so only the first class to run registers a channel and later ones reuse it
                // instead of failing on a duplicate name.
                if (ChannelServices.GetChannel(chan.ChannelName) == null)
                {
                    ChannelServices.RegisterChannel(chan);
                }

                if (remoteLibrary == null)
                {

                    // The port comes from the ServerPortNumber app setting; a missing or empty
                    // value falls back to 2210, giving the Library endpoint on local port 2210.
                    string serverPortNumber = ConfigurationSettings.AppSettings.Get("ServerPortNumber");
                    if (serverPortNumber == null || serverPortNumber.Length <= 0)
                    {
                        serverPortNumber = "2210"; 
                    }
                    string uri = "tcp://localhost:" + serverPortNumber + "/Library";
                    // GetObject only builds a proxy and contacts nobody, so an absent server shows
                    // up on the first call made through the returned interface.
                    remoteLibrary = (ILibrary)Activator.GetObject(typeof(ILibrary), uri);
                }
                return remoteLibrary;
            }
        }
    }
}
