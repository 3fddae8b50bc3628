// Stand-in for the Cassini web server library (not available as a package): hosts an ASP.NET
// site in-process with System.Web.Hosting, in its own application domain, over an HttpListener.
using System;
using System.IO;
using System.Reflection;
using System.Web;
using System.Web.Hosting;

namespace Cassini
{
    public class Server
    {
        private readonly int _port;
        private readonly string _virtualPath;
        private readonly string _physicalPath;
        private AppDomain _domain;
        private Host _host;

        public Server(int port, string virtualPath, string physicalPath)
        {
            _port = port;
            _virtualPath = virtualPath;
            _physicalPath = Path.GetFullPath(physicalPath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// Sets up the site's domain as ApplicationHost.CreateApplicationHost does, but loads this
        /// assembly into it from its own file, so the site's bin folder needn't hold it.
        /// </summary>
        public void Start()
        {
            string id = "cassini" + _port;
            AppDomainSetup setup = new AppDomainSetup();
            setup.ApplicationBase = _physicalPath;
            setup.ConfigurationFile = Path.Combine(_physicalPath, "web.config");
            setup.PrivateBinPath = "bin";
            setup.ApplicationName = id;
            setup.DynamicBase = setup.CachePath = Path.Combine(Path.GetTempPath(), Environment.UserName + "-temp-aspnet-" + id);
            Directory.CreateDirectory(setup.DynamicBase);
            _domain = AppDomain.CreateDomain(id, null, setup);
            _domain.SetData(".appDomain", "*");
            _domain.SetData(".appPath", _physicalPath);
            _domain.SetData(".appVPath", _virtualPath);
            _domain.SetData(".appId", id);
            _domain.SetData(".domainId", id);
            _domain.SetData(".hostingVirtualPath", _virtualPath);
            _domain.SetData(".hostingInstallDir", Path.GetDirectoryName(typeof(object).Assembly.Location));
            _domain.SetData("DataDirectory", Path.Combine(_physicalPath, "App_Data"));
            _domain.SetData(".:!MonoAspNetHostedApp!:.", "yes");
            MethodInfo setHosting = typeof(ApplicationHost).GetMethod("SetHostingEnvironment", BindingFlags.NonPublic | BindingFlags.Static);
            _domain.DoCallBack((CrossAppDomainDelegate)Delegate.CreateDelegate(typeof(CrossAppDomainDelegate), setHosting));
            _host = (Host)_domain.CreateInstanceFromAndUnwrap(typeof(Host).Assembly.Location, typeof(Host).FullName);
            _host.Start(_port, _virtualPath);
        }

        public void Stop()
        {
            _host.Stop();
            AppDomain.Unload(_domain);
        }
    }

    /// <summary>Lives in the site's domain: takes each request off the listener and runs it.</summary>
    public class Host : MarshalByRefObject
    {
        private System.Net.HttpListener _listener;
        private string _virtualPath;

        public override object InitializeLifetimeService()
        {
            return null;
        }

        public void Start(int port, string virtualPath)
        {
            _virtualPath = virtualPath.TrimEnd('/') + "/";
            _listener = new System.Net.HttpListener();
            // The "+" prefix takes requests for any host name on the port, unlike Cassini, which
            // binds to the loopback address and serves only local requests.
            _listener.Prefixes.Add("http://+:" + port + _virtualPath);
            _listener.Start();
            _listener.BeginGetContext(OnContext, null);
        }

        public void Stop()
        {
            _listener.Close();
        }

        private void OnContext(IAsyncResult result)
        {
            System.Net.HttpListenerContext context;
            try
            {
                context = _listener.EndGetContext(result);
                _listener.BeginGetContext(OnContext, null);
            }
            catch (Exception)
            {
                return; // stopped
            }
            HttpRuntime.ProcessRequest(new Request(context, _virtualPath));
        }
    }
}
