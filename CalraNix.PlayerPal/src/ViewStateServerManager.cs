/*
 * Keeps page view state on the server, in the ASP.NET cache under a numeric key, for BasePage.
 * Server-side mode is off, so pages carry their view state themselves.
 */
using System;
using System.Threading;
using System.Web;
using System.Web.Caching;

namespace CalraNix.PlayerPal
{
	public class ViewStateServerManager
	{
		private static ViewStateServerManager _Instance = new ViewStateServerManager();
		private long _LastKey = 0;

		public static ViewStateServerManager GetViewStateSvrMgr()
		{
			return _Instance;
		}

		public bool ServerSideEnabled
		{
			get { return false; }
		}

		/// <summary>
		/// Null when the key is unknown or its state has expired.
		/// </summary>
		public string GetViewState(long key)
		{
			return (string)HttpRuntime.Cache["__PP_VIEWSTATE" + key];
		}

		public long SaveViewState(string viewState)
		{
			long key = Interlocked.Increment(ref _LastKey);
			HttpRuntime.Cache.Insert("__PP_VIEWSTATE" + key, viewState, null, Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(20));
			return key;
		}
	}
}
