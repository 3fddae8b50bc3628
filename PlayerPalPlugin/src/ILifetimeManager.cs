using System;

namespace PlayerPalPlugin
{
    /// <summary>
    /// A lifetime manager lets us know when to start and stop providing services.
    /// An example usage would be in a trial scenario, where an object goes expired.
    /// Expired live time managers usually mean that we should stop providing services
    /// (such as with enumerations over objects that are live time managed, or with licensing scenarios)
    /// </summary>
    public interface ILifetimeManager
    {
        /// <summary>
        /// Until when is the object valid until?
        /// </summary>
        DateTime LiveUntil { get; }
    }
}
