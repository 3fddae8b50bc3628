/*
 * Start loads plugins from the plugins subfolder through a Loader; Stop unloads them and needs
 * Start to have run first.
 */
namespace PlayerPalPluginSite
{
    public class Controller
    {
        private Loader _Loader;

        public Controller()
        {

        }

        public void Start()
        {
            _Loader = new Loader("plugins");
            _Loader.LoadPlugins();
        }

        public void Stop()
        {
            _Loader.Unload();
        }
    }
}
