namespace Licensing
{
	using System.ComponentModel;

	/// <summary>
	/// The license granted at design time.
	/// </summary>
	public class DefaultLicense : License
	{
		public override string LicenseKey
		{
			get { return string.Empty; }
		}

		public override void Dispose()
		{
		}
	}
}
