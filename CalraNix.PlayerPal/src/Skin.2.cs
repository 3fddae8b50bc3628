/*
 * Locates skins as folders under the web application's "Skins/" directory and builds paths into
 * the chosen one. A Skin is built from a folder name that must exist on disk. It then supplies
 * relative URLs for its stylesheet, images and templates, which callers turn into page URLs
 * through ResolveUrl or LoadTemplate.
 */
using System;
using System.Web.UI;
using System.IO;
using System.Configuration;
using System.Web;

namespace CalraNix.PlayerPal {
	public class Skin {
		public const string RootSkinFolderName = "Skins/";
		private string _CssHref;
		private string _FolderName;
		private string _Name;

        public string ResolveUrl(Page page, string relativePath)
        {
            return page.ResolveUrl(this.Folder + relativePath);
        }

		public static string[] GetSkinNames() {
			string skinpath = HttpContext.Current.Server.MapPath (RootSkinFolderName);
			string[] skins = Directory.GetDirectories (skinpath);
			string[] slashedskins = new string[skins.Length];
			int sl = 0;
			foreach (string s in skins) {
				// Keeps only the text after the last backslash, so a mapped path ending in
				// "\Skins\Blue" yields "Blue".
				slashedskins[sl] = s.Substring (s.LastIndexOf ("\\") + 1);
				sl++;
			}


			string[] validskins = new string[0];
			// Names beginning with "_" or "." are dropped, and each kept name grows the result
			// array by one with order preserved; for example "Blue", "_old", ".hidden" give just
			// "Blue".
			foreach (string vs in slashedskins) {
				if ((vs.StartsWith ("_") == false) && vs.StartsWith (".") == false) {
					int l = validskins.Length;
					string[] oldvalidskins = new string[l + 1];
					validskins.CopyTo (oldvalidskins, 0);
					validskins = oldvalidskins;
					validskins[l] = vs;
				}
			}
			return validskins;
		}

		public static string DefaultSkinName {
			get 
            {
                // Gives null when the appSettings key is absent.
                return ConfigurationSettings.AppSettings.Get("DefaultSkinName");
            }
		}

		public Skin(string name) {
			// Folder is set before the existence check, while Name and CssHref are set only after
			// it passes.
			this.Folder = RootSkinFolderName + name + "/";
			string path = HttpContext.Current.Server.MapPath (RootSkinFolderName + name);
			if (Directory.Exists (path) == false) {
				throw new ArgumentException ("Skin folder does not exist.", "name");
			}
			this.Name = name;
			this.CssHref = this.Folder + "style.css";
		}

		public string CssHref {
			get { return _CssHref; }
			set { _CssHref = value; }
		}

		public string ImageFolder {
			get { return Folder + "Images/"; }
		}

		public string Folder {
			get { return _FolderName; }
			set { _FolderName = value; }
		}
		public string Name {
			get { return _Name; }
			set { _Name = value; }
		}
		
		public static ITemplate LoadTemplate(string relativePath, Page page)
		{
            // Resolves against the current user's configured skin rather than any particular Skin
            // instance.
            string RelativePath = PlayerPalUser.Settings.Skin.Folder + relativePath;
			return page.LoadTemplate(RelativePath);
        }
	}
}
