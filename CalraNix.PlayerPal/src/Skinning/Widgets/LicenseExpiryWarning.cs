/*
 * Control that always throws when rendered, so any page still including it fails with a message
 * telling the skin author to remove it.
 */
using System;
using System.Web.UI;
using CalraNix.PlayerPal.Skinning;

namespace CalraNix.PlayerPal.Skinning.Widgets
{
    public class LicenseExpiryWarning : Control
    {
        protected override void Render(HtmlTextWriter writer)
        {
            throw new NotImplementedException("LicenseExpiryWarning has been deprecated.  Please take it out of your skins.");
        }
    }
}
