/*
 * Hands out one lazily created .NET Remoting proxy for the search index on the local TCP server.
 * IndexSearcherSingleton reads LastBuilt and IndexLocation through this proxy to decide when to
 * reopen its searcher.
 */
using System;
using System.Configuration;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;

using PlayerPalPlugin;
using PlayerPalPlugin.Search;

namespace PlayerPalPlugin.RemoteAccess
{
    public sealed class RemoteSearchIndex
    {
        private static TcpChannel chan = new TcpChannel();
        private static ISearchIndex remoteSearchIndex = null;

        public static ISearchIndex Instance
        {
            get
            {
                // The name check skips registration when another Remote* class has already
                // registered its default-named channel.
                if (ChannelServices.GetChannel(chan.ChannelName) == null)
                {
                    ChannelServices.RegisterChannel(chan);
                }

                if (remoteSearchIndex == null)
                {

                    // A missing or empty ServerPortNumber setting falls back to 2210, giving the
                    // searchIndex endpoint on local port 2210.
                    string serverPortNumber = ConfigurationSettings.AppSettings.Get("ServerPortNumber");
                    if (serverPortNumber == null || serverPortNumber.Length <= 0)
                    {
                        serverPortNumber = "2210";
                    }
                    string uri = "tcp://localhost:" + serverPortNumber + "/searchIndex";
                    // Only a proxy is created here; server errors appear on the first member
                    // access.
                    remoteSearchIndex = (ISearchIndex)Activator.GetObject(typeof(ISearchIndex), uri);
                }
                return remoteSearchIndex;
            }
        }
    }
}
