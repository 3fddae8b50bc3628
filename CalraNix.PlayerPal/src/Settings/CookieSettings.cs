/*
 * A user's settings kept in the browser's cookies: the chosen skin, the search results page size
 * and where to go after the playlist is cleared. A skin whose folder is gone gives way to the
 * configured DefaultSkinName.
 */
using System;
using System.IO;
using System.Web;

namespace CalraNix.PlayerPal.Settings
{
	public class CookieSettings : ISettings
	{
		private const string SkinCookie = "skin";
		private const string PageSizeCookie = "searchresultspagesize";
		private const string RedirectCookie = "onplaylistclearredirectto";

		private Skin _Skin;

		public CookieSettings()
		{
			string name = GetCookie(SkinCookie);
			if (!Directory.Exists(HttpContext.Current.Server.MapPath(Skin.RootSkinFolderName + name)))
			{
				name = Skin.DefaultSkinName;
			}
			this._Skin = new Skin(name);
		}

		public static bool NoSkinSelected
		{
			get { return GetCookie(SkinCookie).Length == 0; }
		}

		public static void SetSkinName(string name)
		{
			SetCookie(SkinCookie, name);
		}

		/// <summary>
		/// Expires every cookie the browser sent, the settings and the widgets' own.
		/// </summary>
		public static void ClearAll()
		{
			HttpContext context = HttpContext.Current;
			foreach (string name in context.Request.Cookies.AllKeys)
			{
				HttpCookie cookie = new HttpCookie(name, "");
				cookie.Expires = DateTime.Now.AddDays(-1);
				context.Response.Cookies.Set(cookie);
			}
		}

		public Skin Skin
		{
			get { return this._Skin; }
			set
			{
				this._Skin = value;
				SetSkinName(value.Name);
			}
		}

		public int SearchResultsPageSize
		{
			get
			{
				string size = GetCookie(PageSizeCookie);
				return size.Length == 0 ? 10 : Convert.ToInt32(size);
			}
			set { SetCookie(PageSizeCookie, value.ToString()); }
		}

		public string OnPlaylistClearRedirectTo
		{
			get { return GetCookie(RedirectCookie); }
			set { SetCookie(RedirectCookie, value); }
		}

		private static string GetCookie(string name)
		{
			HttpCookie cookie = HttpContext.Current.Request.Cookies.Get(name);
			return cookie == null || cookie.Value == null ? "" : cookie.Value;
		}

		private static void SetCookie(string name, string value)
		{
			HttpCookie cookie = new HttpCookie(name, value);
			cookie.Expires = DateTime.Now.AddYears(1);
			HttpContext.Current.Response.Cookies.Set(cookie);
		}
	}
}
