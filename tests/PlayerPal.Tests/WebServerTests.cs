/*
 * Tests the Cassini web host directly and the Windows service that wraps it, and provides the HTTP
 * helpers used by the other test files. Get sends a GET, or a form POST when a body is given, with
 * the caller's cookie container. It returns the body and status even for error statuses. The Page
 * constant is a one-file ASP.NET page whose postback stores the text box in a cookie and
 * redirects, so one test covers view state, cookies and redirects together.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace PlayerPal.Tests
{
	/// <summary>
	/// Calls the protected start and stop handlers directly, with no arguments, so the service runs
	/// inside the test process.
	/// </summary>
	public class WebServerService : PlayerPalWebServer.PlayerPalWebServer
	{
		public void StartService() { OnStart(new string[0]); }
		public void StopService() { OnStop(); }
	}

	public class WebServerTests
	{
		/// <summary>
		/// On postback the page sets the name cookie from the text box and redirects. On any load
		/// where the cookie is present, it writes "Hello " and the cookie's value.
		/// </summary>
		const string Page = @"<%@ Page Language=""C#"" %>
<script runat=""server"">
void Page_Load(object sender, EventArgs e)
{
	if (IsPostBack)
	{
		Response.Cookies.Add(new HttpCookie(""name"", name.Text));
		Response.Redirect(""default.aspx"");
	}
	if (Request.Cookies[""name""] != null)
		Response.Write(""Hello "" + Request.Cookies[""name""].Value);
}
</script>
<form runat=""server""><asp:TextBox id=""name"" runat=""server"" /><asp:Button id=""go"" runat=""server"" Text=""Go"" /></form>";

		/// <summary>
		/// Binding port 0 on loopback lets the system pick a free port, which is read back and
		/// released for the caller to bind.
		/// </summary>
		internal static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		/// <summary>
		/// With no container given, a new one is used, so no cookies are kept. The language value,
		/// when set, is sent as Accept-Language.
		/// </summary>
		internal static string Get(string url, out HttpStatusCode status, CookieContainer cookies = null, string form = null, string language = null)
		{
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
			request.CookieContainer = cookies ?? new CookieContainer();
			if (language != null) request.Headers["Accept-Language"] = language;
			if (form != null)
			{
				byte[] body = Encoding.UTF8.GetBytes(form);
				request.Method = "POST";
				request.ContentType = "application/x-www-form-urlencoded";
				request.GetRequestStream().Write(body, 0, body.Length);
			}
			HttpWebResponse response;
			try
			{
				response = (HttpWebResponse)request.GetResponse();
			}
			catch (WebException e) when (e.Response != null)
			{
				response = (HttpWebResponse)e.Response;
			}
			status = response.StatusCode;
			using (StreamReader reader = new StreamReader(response.GetResponseStream()))
				return reader.ReadToEnd();
		}

		/// <summary>
		/// Finds a field's value by name and returns "name=escaped-value&amp;", or "" when the
		/// field is absent, so the post still works on a page without that field. The name must
		/// come before the value in the tag.
		/// </summary>
		internal static string Field(string html, string name)
		{
			Match m = Regex.Match(html, "name=\"" + name + "\"[^>]*value=\"([^\"]*)\"");
			return m.Success ? name + "=" + Uri.EscapeDataString(m.Groups[1].Value) + "&" : "";
		}

		[Fact]
		public void ServesAPageAFormPostAndAStaticFile()
		{
			string site = Path.Combine(Path.GetTempPath(), "cassini-" + Guid.NewGuid());
			Directory.CreateDirectory(site);
			File.WriteAllText(Path.Combine(site, "default.aspx"), Page);
			File.WriteAllText(Path.Combine(site, "hello.txt"), "static text");
			int port = FreePort();
			string root = "http://localhost:" + port + "/";
			Cassini.Server server = new Cassini.Server(port, "/", site);
			server.Start();
			try
			{
				HttpStatusCode status;
				CookieContainer cookies = new CookieContainer();
				string form = Get(root, out status, cookies);
				Assert.Equal(HttpStatusCode.OK, status);
				// The body carries view state, event validation, the text box as name=Ann and the
				// button as go=Go.
				string post = Field(form, "__VIEWSTATE") + Field(form, "__EVENTVALIDATION") + "name=Ann&go=Go";
				// The post sets a cookie and redirects; the page it lands on reads the cookie back.
				Assert.Contains("Hello Ann", Get(root + "default.aspx", out status, cookies, post));
				Assert.Equal("static text", Get(root + "hello.txt", out status));
				// A missing page yields a 404 status instead of an exception, because Get returns
				// error responses.
				Get(root + "missing.aspx", out status);
				Assert.Equal(HttpStatusCode.NotFound, status);
			}
			finally
			{
				server.Stop();
				Directory.Delete(site, true);
			}
		}
	
		[Fact]
		public void ServiceServesTheWebsiteBesideItsFolderUntilStopped()
		{
			// The service serves a folder named website that it finds from its base directory;
			// ping.htm is written there.
			string site = Path.Combine(Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/')), "website");
			Directory.CreateDirectory(site);
			File.WriteAllText(Path.Combine(site, "ping.htm"), "pong");
			WebServerService service = new WebServerService();
			service.StartService();
			HttpStatusCode status;
			try
			{
				Assert.Equal("pong", Get("http://localhost:8211/ping.htm", out status));
			}
			finally
			{
				service.StopService();
				File.Delete(Path.Combine(site, "ping.htm"));
			}
			// Once stopped, nothing listens on the port, so the request fails with no response and
			// the WebException reaches the caller.
			Assert.Throws<WebException>(() => Get("http://localhost:8211/ping.htm", out status));
		}
	}
}
