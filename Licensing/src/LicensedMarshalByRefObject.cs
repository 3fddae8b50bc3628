namespace Licensing
{
	using System;
	using System.ComponentModel;
	using System.Runtime.Serialization;

	/// <summary>
	/// A remotable object whose type must hold a license.  A refused license is kept, not thrown,
	/// so the object still works and its subclass decides how to react.
	/// </summary>
	public class LicensedMarshalByRefObject : MarshalByRefObject, IDisposable
	{
		public LicensedMarshalByRefObject(Type licensedType)
		{
			try
			{
				_license = LicenseManager.Validate(licensedType, this);
			}
			catch (LicenseException e)
			{
				_remoteLicenseException = new RemoteLicenseException(e.Message);
			}
		}

		/// <summary>
		/// The refusal of the license check, or null when the license is valid.
		/// </summary>
		protected RemoteLicenseException RemoteLicenseException
		{
			get { return _remoteLicenseException; }
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (_license != null)
			{
				_license.Dispose();
				_license = null;
			}
		}

		private License _license;
		private RemoteLicenseException _remoteLicenseException;
	}

	/// <summary>
	/// A license refusal that crosses remoting to the web site.
	/// </summary>
	[Serializable]
	public class RemoteLicenseException : Exception
	{
		public RemoteLicenseException(string message) : base(message)
		{
		}

		protected RemoteLicenseException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
