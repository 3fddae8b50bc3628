namespace Licensing
{
	using System;
	using System.Security.Cryptography;

	/// <summary>
	/// The public half of the key that signs a component's licenses, in RSA XML form.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly)]
	public class RSAKeyAttribute : Attribute
	{
		public RSAKeyAttribute(string publicKeyXml)
		{
			_publicKeyXml = publicKeyXml;
		}

		public RSAParameters Parameters
		{
			get
			{
				using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
				{
					rsa.FromXmlString(_publicKeyXml);
					return rsa.ExportParameters(false);
				}
			}
		}

		private string _publicKeyXml;
	}

	/// <summary>
	/// Names the ILicensingModule that a component's assembly uses.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly)]
	public class LicensingModuleAttribute : Attribute
	{
		public LicensingModuleAttribute(Type type)
		{
			_type = type;
		}

		public Type Type
		{
			get { return _type; }
		}

		private Type _type;
	}
}
