/*
 * Extends the base plugin settings with the library array and configuration file path given to a
 * search plugin at start; both are stored as passed and exposed read-only.
 */
namespace PlayerPalPlugin
{
    public class SearchPluginSettings : PluginSettings
    {
        private readonly ILibrary[] _libraries; 

        public SearchPluginSettings(string commonApplicationDataPath, string configFilePath, ILibrary[] libraries, bool isReload) : base(commonApplicationDataPath, isReload)
        {
            _libraries = libraries;
            _configFilePath = configFilePath;
        }

        public ILibrary[] Libraries
        {
            get { return _libraries; }
        }

        private string _configFilePath;

        public string ConfigFilePath
        {
            get { return _configFilePath; }
            
        }
    }
}
