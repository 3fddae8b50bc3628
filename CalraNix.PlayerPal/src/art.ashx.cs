/*
 * The album art that CoverArt shows: art.ashx?size=..&albumtitle=.. (or &tracksourceurl=.. for
 * the playing track)&noartimageurl=..&noarttext=..&xy=..&cd=... It sends the album's art from the
 * library, or the playing track's, else the skin's no-art image; xy makes it a thumbnail that fits
 * in xy by xy pixels, and cd lets the browser keep it that many days. CoverArt's URL is relative to
 * the skin's view, so web.config maps art.ashx in every folder to this class.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Web;
using PlayerPalPlugin;
using PlayerPalPlugin.RemoteAccess;

namespace CalraNix.PlayerPal
{
	public class Art : IHttpHandler
	{
		public bool IsReusable
		{
			get { return true; }
		}

		public void ProcessRequest(HttpContext context)
		{
			HttpRequest request = context.Request;
			HttpResponse response = context.Response;

			string path = null;
			if (request["albumtitle"] != null)
			{
				path = RemoteLibrary.Instance.GetArtWorkUrl(request["albumtitle"]);
			}
			else if (request["tracksourceurl"] != null)
			{
				ITrack track = RemotePlayer.Instance.CurrentTrack;
				if (track != null && track.Url == request["tracksourceurl"])
				{
					path = track.GetArtWorkUrl();
				}
			}

			// The no-art image is a file of the site, named by its disk path.
			string noArt = request["noartimageurl"];
			if ((path == null || !File.Exists(path)) && noArt != null)
			{
				path = noArt;
			}
			if (path == null || !File.Exists(path))
			{
				throw new HttpException(404, "There is no art for this album.");
			}

			if (request["cd"] != null)
			{
				response.Cache.SetCacheability(HttpCacheability.Public);
				response.Cache.SetExpires(DateTime.Now.AddDays(Int32.Parse(request["cd"])));
			}

			int xy = request["xy"] == null ? 0 : Int32.Parse(request["xy"]);
			if (xy <= 0)
			{
				response.ContentType = "image/" + Path.GetExtension(path).TrimStart('.').ToLower().Replace("jpg", "jpeg");
				response.WriteFile(path);
				return;
			}

			using (Stream file = File.OpenRead(path))
			using (Image image = Image.FromStream(file))
			{
				int longest = Math.Max(image.Width, image.Height);
				using (Image thumbnail = image.GetThumbnailImage(
					Math.Max(1, image.Width * xy / longest), Math.Max(1, image.Height * xy / longest), null, IntPtr.Zero))
				using (MemoryStream jpeg = new MemoryStream())
				{
					thumbnail.Save(jpeg, ImageFormat.Jpeg);
					response.ContentType = "image/jpeg";
					jpeg.WriteTo(response.OutputStream);
				}
			}
		}
	}
}
