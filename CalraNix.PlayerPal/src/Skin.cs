/*
 * Describes one skin: a folder under Skins/ that holds the stylesheet, the images, the help pages
 * and the templates. The constructor derives the virtual paths from the skin name and rejects
 * names whose folder is missing. Static helpers list the selectable skins, read the configured
 * default skin, and load templates from the current user's skin.
 */
using System;
using System.IO;
using System.Web;
using System.Web.UI;

namespace CalraNix.PlayerPal
{
	public class Skin
	{
		private string _CssHref;
		/// <summary>
		/// Relative to the application root, so every derived path is app-relative, for example
		/// "Skins/Blue/".
		/// </summary>
		public const string RootSkinFolderName = "Skins/";
		private string _FolderName;
		private string _Name;

        public string ResolveUrl(Page page, string relativePath)
        {
            // Prefixes the skin folder before letting the page resolve the path. For example,
            // "images/x.png" in skin Blue becomes the resolved form of "Skins/Blue/images/x.png".
            return ( page.ResolveUrl(this.Folder+relativePath) );
        }

        public static string[] GetSkinNames()
        {
            string skinRoot = HttpContext.Current.Server.MapPath(RootSkinFolderName);
            string[] directories = Directory.GetDirectories(skinRoot);
            string[] folderNames = new string[directories.Length];
            int i = 0;
            foreach (string dir in directories)
            {
                // Keeps only the last path segment of each physical directory path, which is the
                // folder name.
                folderNames[i] = Path.GetFileName(dir);
                i++;
            }

            string[] nonPrivate= new string[0];
            foreach (string name in folderNames)
            {
                // Folders whose names start with "_" or "." are private and are not offered as
                // skins. The kept names grow the result array one slot at a time, in directory
                // order.
                if (!name.StartsWith("_") && !name.StartsWith("."))
                {
                    int oldLength = nonPrivate.Length;
                    string[] newArray = new string[oldLength+1];
                    nonPrivate.CopyTo(newArray, 0);
                    nonPrivate = newArray;
                    nonPrivate[oldLength] = name;
                }
            }            
            return nonPrivate;            
        }

        public static string DefaultSkinName
        {
            get
            {
                return System.Configuration.ConfigurationManager.AppSettings.Get("DefaultSkinName");
            }
        }

		public Skin(string name)
		{
            // Folder is assigned before the existence check, but a failure throws, so no
            // half-built skin is returned.
            this.Folder = RootSkinFolderName + name + "/";
            string folder = HttpContext.Current.Server.MapPath(RootSkinFolderName+name);
			if (!Directory.Exists(folder))
			{
				throw new System.ArgumentException("Skin folder does not exist.", "name");
			}
            this.Name = name;
			// Each skin is expected to have its stylesheet at style.css in its root; callers may
			// overwrite CssHref afterwards.
			this.CssHref = Folder + "style.css";            
		}

		#region Properties
		public string CssHref
		{
			get
			{
				return _CssHref;
			}
			set
			{
				_CssHref = value;
			}
		}

		public string ImageFolder
		{
			get
			{
                return Folder + "Images/";
			}
			
		}

		public string Folder
		{
			get
			{
				return _FolderName;
			}
			set
			{
				_FolderName = value;
			}
		}

        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
            }
        }
		#endregion

        /// <summary>
        /// Uses the signed-in user's skin, not a particular Skin instance, so templates always come
        /// from the active skin.
        /// </summary>
        public static ITemplate LoadTemplate(string relativePath, Page page)
        {
            string path = PlayerPalUser.Settings.Skin.Folder + relativePath;
            return page.LoadTemplate(path);
        }
	}
}
