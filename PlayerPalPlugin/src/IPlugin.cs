using System;

namespace PlayerPalPlugin
{
    /// <summary>
    /// Plugins are started with a settings object and raise ReloadRequested to ask the host to stop
    /// and start them again.
    /// </summary>
    public interface IPlugin
    {
        /// <summary>
        /// Start the plugin
        /// </summary>
        /// <param name="settings">A settings object, that derives from PlayerPalPlugin.PluginSettings</param>
        void Start(PluginSettings settings);

        /// <summary>
        /// Stop the plugin
        /// </summary>
        void Stop();

        /// <summary>
        /// The reload requested event.
        /// This event is raised internally by plugins that wish PlayerPal to reload them.
        /// </summary>
        event EventHandler ReloadRequested;

    }
}
