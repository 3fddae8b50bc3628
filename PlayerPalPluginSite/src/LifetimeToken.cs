/*
 * Creating a token checks its license through XmlLicenseProvider, and LicenseManager.Validate
 * throws LicenseException if no license is granted.
 */
namespace PlayerPalPluginSite
{
    using System.ComponentModel;
    using Licensing;

    [LicenseProvider(typeof(XmlLicenseProvider))]
    public class LifetimeToken
    {
        public LifetimeToken()
        {
            LicenseManager.Validate(typeof(LifetimeToken), this);
        }
    }
}
