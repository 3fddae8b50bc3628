/*
 * Checks how licence validation through XmlLicenseProvider refuses when there is no valid licence
 * file. With no file, validation fails with "Unable to locate the license file." An unsigned
 * licence written to the provider's own file path is reported as corrupt. A
 * LicensedMarshalByRefObject keeps the refusal as a property instead of throwing.
 */
using System;
using System.ComponentModel;
using System.IO;
using Licensing;
using Xunit;

// The tests share the licence file, the common application data folder and the remoting port.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PlayerPal.Tests
{
	/// <summary>
	/// LicenseManager.Validate reads this attribute to pick the provider for the type.
	/// </summary>
	[LicenseProvider(typeof(XmlLicenseProvider))]
	public class LicensedThing : LicensedMarshalByRefObject
	{
		public LicensedThing() : base(typeof(LicensedThing)) { }
		/// <summary>
		/// Exposes the base class's RemoteLicenseException so a test can read the refusal that the
		/// constructor kept.
		/// </summary>
		public RemoteLicenseException Refusal { get { return RemoteLicenseException; } }
	}

	public class LicensingTests
	{
		/// <summary>
		/// Returns null when validation passes, otherwise the exception's message, so each test
		/// compares the refusal text directly.
		/// </summary>
		static string Refusal()
		{
			try
			{
				LicenseManager.Validate(typeof(LicensedThing));
				return null;
			}
			catch (LicenseException e)
			{
				return e.Message;
			}
		}

		[Fact]
		public void RefusesWhenNoLicenceFileExists()
		{
			Assert.False(File.Exists(XmlLicenseProvider.LicenseFileName()));
			Assert.Equal("Unable to locate the license file.", Refusal());
		}

		[Fact]
		public void RefusesAnUnsignedLicenceAsCorrupt()
		{
			string file = XmlLicenseProvider.LicenseFileName();
			XmlLicense.Save(file, XmlLicense.UnsignedLicenseXml("Ann", "ann@example.com", 1, DateTime.Today.AddYears(1)));
			try
			{
				Assert.Equal("The license file is corrupt.", Refusal());
			}
			finally
			{
				// Deleted in finally because the other tests expect no licence file to exist.
				File.Delete(file);
			}
		}

		[Fact]
		public void LicensedObjectKeepsTheRefusalWithoutThrowing()
		{
			LicensedThing thing = new LicensedThing();
			Assert.Equal("Unable to locate the license file.", thing.Refusal.Message);
			thing.Dispose();
		}
	}
}
