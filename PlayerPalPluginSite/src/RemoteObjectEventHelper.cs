/*
 * Lives in the host domain and relays the RemoteLoader's ReloadRequested across the domain
 * boundary as RemoteObjectEvent, which Loader subscribes to.
 */
using System;

namespace PlayerPalPluginSite
{
    [Serializable()]
    public class RemoteObjectEventHelper : MarshalByRefObject
    {
        public RemoteObjectEventHelper(RemoteLoader remoteLoader)
        {
            // The RemoteLoader stores a proxy to this object's handler, and the null lifetime
            // lease keeps that proxy from expiring.
            remoteLoader.ReloadRequested += new EventHandler(plugin_ReloadRequested);
        }

        public override object InitializeLifetimeService()
        {
            //returning null here means the object will live indefinitely.
            return null;
        }

        EventHandler _RemoteObjectEvent;
        public event EventHandler RemoteObjectEvent
        {
            add
            {
                _RemoteObjectEvent += value;
            }
            remove
            {
                _RemoteObjectEvent -= value;
            }
        }

        public void plugin_ReloadRequested(object sender, EventArgs e)
        {
            // Forwards the sender and arguments unchanged.
            if (_RemoteObjectEvent != null)
                _RemoteObjectEvent(sender, e);
        }
    }


}
