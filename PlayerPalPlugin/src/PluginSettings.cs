namespace PlayerPalPlugin
{
    /// <summary>
    /// The base plugin setting class.  Other classes derive from this for spcialist settings.
    /// For example the Service plugin will use the Searchsettings class that is reperesented by this class.
    /// </summary>
    public class PluginSettings
    {
        /// <summary>
        /// Both values are fixed at construction and are exposed read-only to plugins.
        /// </summary>
        private readonly string _commonApplicationDataPath;
        private readonly bool _isReload;

        public string CommonApplicationDataPath
        {
            get { return _commonApplicationDataPath; }
        }

        public bool IsReload
        {
            get { return _isReload; }
        }

        /// <summary>
        /// Plugins use isReload to tell a restart apart from a first start.
        /// </summary>
        public PluginSettings(string commonApplicationDataPath, bool isReload)
        {
            _commonApplicationDataPath = commonApplicationDataPath;
            _isReload = isReload;
        }
    }
}
