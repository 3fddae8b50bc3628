/*
 * Writes a license expiry message only after some other code has set the application-wide
 * licChanged flag. It reads the expiration date from the license XML file, warns when fewer than
 * 15 days remain, and then clears the flag. Later renders write nothing until the flag is set
 * again.
 */
using System;
using System.Web;
using System.Web.UI;
using System.IO;
using System.Xml;

namespace CalraNix.PlayerPal.Skinning.Widgets
{
	public class LicenseExpiryWarning : System.Web.UI.Control {
		protected override void Render(HtmlTextWriter writer) {
			bool licChanged = false;
			// Application state is shared across requests, so the flag is read and cleared under a
			// lock on it.
			lock (Context.Application) {
				licChanged = Context.Application["licChanged"] != null ? (bool)Context.Application["licChanged"] : false;
			}

			if ( licChanged && 
				System.IO.File.Exists(Licensing.XmlLicenseProvider.LicenseFileName()) ) {
				XmlDocument doc = new XmlDocument();
				// With no resolver, loading the file fetches no external resources.
				doc.XmlResolver = null;
				doc.Load(Licensing.XmlLicenseProvider.LicenseFileName());
				DateTime expiry = DateTime.Parse(doc.SelectSingleNode("/license/header/@expiration").Value);
				string expirymessage = "";

				// The cast truncates toward zero. With 14.9 days left, days is 14 and a warning is
				// shown; with 15.2 it is 15 and the message is empty; 0 or less reports that the
				// license has expired.
				int days = (int)((expiry - DateTime.Now).TotalDays);
				if ( days < 15 ) {
					if ( days <=0 ) {
						expirymessage = "Your license has expired.  Click to buy one.";
					} else {
						expirymessage = "Your license will expire in " + days.ToString() + " days. Click to buy one.";
					}
				}
				writer.Write(expirymessage);
				base.Render(writer);
				lock (Context.Application) {
					Context.Application["licChanged"] = false;
				}
			}
		}
	}
}
