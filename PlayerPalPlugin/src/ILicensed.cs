using System.ComponentModel;

namespace PlayerPalPlugin
{
	/// <summary>
	/// implemented by licensed components
	/// </summary>
	public interface ILicensed
	{
		LicenseException LastLicenseException
		{
			get;
			set;
		}
		/// <summary>
		/// Implementations record a failed check in LastLicenseException.
		/// </summary>
		License CheckLicense();
	}
}
