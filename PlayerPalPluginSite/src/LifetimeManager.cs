/*
 * Implements ILifetimeManager as a MarshalByRefObject, so callers in other application domains
 * reach this instance through a proxy.
 */
using System;
using PlayerPalPlugin;

namespace PlayerPalPluginSite
{
    public class LifetimeManager : MarshalByRefObject, ILifetimeManager
    {
        public LifetimeManager() { }

        public DateTime LiveUntil
        {
            get { throw new NotImplementedException(); }
        }
    }
}
