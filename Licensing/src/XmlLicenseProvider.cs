namespace Licensing
{
    using System;
    using System.Xml;
    using System.IO;
    using System.Security.Cryptography;
    using System.Security.Cryptography.Xml;
    using System.ComponentModel;
    using System.Reflection;
    using System.Diagnostics;

	using System.Windows.Forms;
	
	public enum LicensingActions
	{
		AllowAccess,
		DenyAccess
	}

	public interface ILicensingModule
	{
		LicensingActions LicenseIssue(License license, LicenseContext context, LicenseProblem problem);
		void LicenseValid(License license, LicenseContext context);
	}
	
	public interface ILicenseInformation
	{
		string HolderName {get;}
		DateTime Expiration {get;}
		bool HasExpired {get;}
		bool IsValid {get;}
	}

    /// <summary>
	/// Provides licensing services for a component based on a signed XML license file.
	/// </summary>	
	public class XmlLicenseProvider : LicenseProvider
	{
		public override System.ComponentModel.License GetLicense(System.ComponentModel.LicenseContext context, Type type, object instance, bool allowExceptions)
		{
			// Always need an exception
			// Remember: this isn't a free or used-once provider
			
			allowExceptions = true;
			
			// If we're at design time we need to simply accept.  The only way
			// to make this complete is to analyse the command line the process was
			// started in... but that's very tough to do so simply accept at design-time
			if (context.UsageMode == LicenseUsageMode.Designtime)
			{
				// We need to accept...
				return new DefaultLicense();
			}

			string		reason;
			string	    fileName;
			XmlLicense	l;
			
			// If we get here, we are at run-time mode
			
			reason		= "";
			fileName	= LicenseFileName();
            l           = null;
			// Determine if the license file exists or not			
			if (!File.Exists(fileName)) reason = "Unable to locate the license file.";
			else
			{	
				// Try to load the license
                FileVersionInfo version = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);

				try
				{
					l = new XmlLicense(type, fileName);
					// Signature is checked before any header value is trusted; the clock check
					// follows so expiry is never judged on an unreliable date.
					if (!l.IsValid) reason = "The license file is corrupt.";
					else if (!Inspector.DateTimeIsGood()) reason = "It seems that the system date and time is returning unreliable results.  Please check that the PC clock is set correctly otherwise the license cannot be verified.  Apologies for any incovenience.  If this problem persists email support.";  
					else if (l.HasExpired && l.MajorVersionPurchased == 0) reason = "The installed trial license has expired.";
                    else if (l.HasExpired && version.ProductMajorPart > l.MajorVersionPurchased) reason = "The installed license has expired for the current product version (version " + version.ProductMajorPart.ToString()
                                                                                                           + ".x).  You can resolve this by installing the version you purchased (which was " + l.MajorVersionPurchased.ToString() + ".x) or by purhcasing a new license.";
					else return l;				
				}
				catch (Exception e)
				{
					// Covers load failures as well as missing header attributes, which surface as
					// a null reference from SelectSingleNode(...).Value, and unparsable expiration
					// or version values.
					reason = "The license file contents are invalid (techy details are as follows: " + e.Message + ").";
				}
			}
			
			// Lets report this as a problem
			if (l != null)
			{
				// Only a license that failed a check reaches here; a valid one has already been
				// returned to the caller.
				l.Dispose();
				l = null;
			}
			
			if (allowExceptions) 
				throw new LicenseException(type, instance, reason);
			return null;	
		}

        public static String LicenseFileName() {
            String fileName = Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + @"\PlayerPal\playerpal.lic";
            // Rebuilds the path from its directory and base name with a ".lic" extension; for this
            // fixed name the result equals the input.
            fileName = Path.GetDirectoryName(fileName) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(fileName) + ".lic";
            return fileName;
        }
        
        /// <summary>
        /// Returns the Description attribute text for a named enum field, the field name when it
        /// has none, or an empty string when no static field has that name.
        /// </summary>
        private string FetchEnumDescription(Type enumType, string name)
		{
			foreach(FieldInfo field in enumType.GetFields())
			{
				if (field.IsStatic && field.Name == name)					
				{
					DescriptionAttribute[] descrs;
					descrs = (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), false);
					if (descrs.Length == 1) 
						return descrs[0].Description;
					else
						return field.Name;
				}
			}
			
			return string.Empty;
		}
		
	
		/// <summary>
		/// Only the first LicensingModuleAttribute is used, and its type needs a public
		/// parameterless constructor, otherwise null is returned.
		/// </summary>
		private ILicensingModule FetchLicensingModule(Assembly assembly)
		{
			LicensingModuleAttribute[] attrs;
			
			try
			{
				attrs = (LicensingModuleAttribute[])assembly.GetCustomAttributes(typeof(LicensingModuleAttribute), true);
				if (attrs.Length == 0) return null;
			}
			catch (Exception)
			{
				// Treat as no modules
				return null;
			}
			
			Type moduleType = attrs[0].Type;
			Type[] ctorParameters = new Type[0];
			
			
			ConstructorInfo ci = moduleType.GetConstructor(ctorParameters); 
			if (ci != null) 
				return (ILicensingModule)ci.Invoke(new object[0]);
			return null;
		}
	}

	public enum LicenseProblem
	{
		/// <summary>
		/// The license was found but it is invalid (likely corrupt)
		/// </summary>
		[Description("The license has been found but is invalid.  It is most likely corrupt.  Please try re-installing it from the orignal.")]
		Invalid,
		/// <summary>
		/// No license file could be found
		/// </summary>
		[Description("Unable to locate the license file.")]
		NonExistent,
		/// <summary>
		/// A valid license was found, but it has expired
		/// </summary>
		[Description("The license has expired")]
		Expired,
		/// <summary>
		/// A valid license was found, but it is not valid for this machine
		/// </summary>
		[Description("The license is not valid for this machine")]
		WrongMachine,
        /// <summary>
        /// A newer version of the system is being run
        /// </summary>
        [Description("Your license has expired for this version of the software.  You can still use the major version you originally purchased by re-installing it, or you can buy a new license.")]
        NewerVersion
	}

    /// <summary>
	/// A license loaded from an XML license file whose contents are
	/// protected by an RSA XML signature.
	/// </summary>
	public class XmlLicense : License, ILicenseInformation
	{
		public XmlLicense(Type licensedComponent, string licenseFile) : base()
		{
			_type = licensedComponent;
			_license = new XmlDocument();
			_license.Load(licenseFile);
		}

		public override void Dispose()
		{
			_license = null;
		}

		public override string LicenseKey 
		{
			get
			{
				return _license.SelectSingleNode("/license/header/@key").Value;
			}
		}

        public string HolderName
        {
			get 
			{
				return _license.SelectSingleNode("/license/header/@holdername").Value;
			}
        }

        public DateTime Expiration
		{
			get 
			{
				return DateTime.Parse(_license.SelectSingleNode("/license/header/@expiration").Value);
			}
		}

		public bool HasExpired
		{
			get
			{
				// Compares dates only: a license expiring on a given day is still accepted for
				// that whole day and is expired from the next day on.
				return DateTime.Today > this.Expiration;
			}
		}

        public string HolderEmailAddress {	
			get 
			{
				return this._license.SelectSingleNode("/license/header/@holderemailaddress").Value;
			}
		}

        public int MajorVersionPurchased 
		{
			get
			{
				return Int32.Parse(_license.SelectSingleNode("/license/header/@majorversionpurchased").Value);
			}
		}

		public bool IsValid
		{
			get 
			{
				RSAKeyAttribute[] componentPublicKey;

				// Fetch the component public key
				try
				{
                    // The public key comes from the licensed component's own assembly, so a
                    // license signed for one component fails verification against another.
                    componentPublicKey = (RSAKeyAttribute[])_type.Assembly.GetCustomAttributes(typeof(RSAKeyAttribute), true);
                    // Thrown only to reach the catch below, so a component with no key attribute
                    // is reported as invalid rather than failing.
                    if (componentPublicKey.Length == 0) throw new InvalidOperationException("Component is not licensed!");
				}
				catch (Exception)
				{
					return false;
				}

				RSACryptoServiceProvider rsaKey;
				
				// Load the RSA key
				rsaKey = new RSACryptoServiceProvider();
				rsaKey.ImportParameters(componentPublicKey[0].Parameters);

				SignedXml verifyXmlDsig = new SignedXml(_license);				
				XmlNode    nodeList;
				
				try
				{
					// Only the first Signature element in the XML-DSig namespace is used; indexing
					// an empty list throws and is reported as invalid.
					nodeList    = _license.GetElementsByTagName("Signature", "http://www.w3.org/2000/09/xmldsig#")[0];
					verifyXmlDsig.LoadXml((XmlElement)nodeList);
				}
				catch 
				{
					return false;
				}
					
				if (verifyXmlDsig.CheckSignature(rsaKey)) return true;
				return false;
			}
		}

		public bool LicensedForMachine(string machineName)
		{
			// Only the requested name is lower-cased; machine names stored in the file must
			// already be lower case to match.
			string name = machineName.ToLower();
			foreach (XmlNode machine in _license.SelectNodes("/license/header/machine"))
			{
				XmlAttribute attr = machine.Attributes != null ? machine.Attributes["name"] : null;
				if (attr != null && attr.Value == name) return true;
			}
			return false;
		}
		
		
		/// <summary>
		/// Enable a license creator to use this file.
		/// Creates a trial/expiring license
		/// </summary>
		public static XmlDocument CreateTrialLicense(string name, string email, DateTime expiry, string keyContainerName)
		{
			return XmlLicense.CreateFullLicense(name, email, 0, expiry, keyContainerName);
		}
		
		
        /// <summary>
        /// Create a full license
        /// </summary>
		public static XmlDocument CreateFullLicense(string name, string email, int versionPurchased, DateTime expiry, string keyContainerName)
		{
			XmlDocument xmlLicense;
			
			CspParameters parms;
			// Provider type 1 with key number 2 selects the signature key pair in the named
			// machine-wide container; GetPublicKey uses the same settings, so both read the same
			// key.
			parms = new CspParameters(1);
			parms.Flags = CspProviderFlags.UseMachineKeyStore;
			parms.KeyContainerName = keyContainerName;
			parms.KeyNumber = 2;
			
			RSACryptoServiceProvider rsaKey;
			rsaKey = new RSACryptoServiceProvider(parms);

			// Writes only the public half of the key, in the same form GetPublicKey returns.
			Console.WriteLine(rsaKey.ToXmlString(false));
			
			xmlLicense = XmlLicense.UnsignedLicenseXml(name, email, versionPurchased, expiry);
			
			// Sign the unsigned license file		
			SignedXml signedXmlDsig = new SignedXml(xmlLicense);
			signedXmlDsig.SigningKey = rsaKey;
			
			// Create the whole-file reference
			signedXmlDsig.SignedInfo.CanonicalizationMethod = SignedXml.XmlDsigCanonicalizationUrl;
			// An empty URI references the whole document; the enveloped-signature transform
			// excludes the Signature element itself, so appending it afterwards does not
			// invalidate the digest.
			Reference reference = new Reference("");
			reference.AddTransform(new XmlDsigEnvelopedSignatureTransform(false));
			signedXmlDsig.AddReference(reference);
			
			signedXmlDsig.ComputeSignature();

			// Attach the signature to the XmlDocument			
			XmlElement signatureXml;
			signatureXml = signedXmlDsig.GetXml();
			
			// Add the signature element to the end of XmlDocument
			xmlLicense.DocumentElement.AppendChild(signatureXml);
			
			return xmlLicense;
		}
		
		/// <summary>
		/// Save the license to the required file
		/// </summary>
		public static void Save(string filename, XmlDocument license)
		{
            // Try to ensure the folder is there
            string folderName = Path.GetDirectoryName(filename);
            if (!Directory.Exists(folderName)) Directory.CreateDirectory(folderName);
			string licfile;
			licfile = filename;
			
			XmlTextWriter writer;
			// UTF-8 with indentation; whitespace added here lies outside the signed canonical form
			// only if the verifier loads the file the same way, so editing the saved file by hand
			// can break the signature.
			writer = new XmlTextWriter(licfile, System.Text.Encoding.UTF8);
			writer.Formatting = Formatting.Indented;
			try
			{
				license.WriteTo(writer);
			}
			finally
			{
				// Runs in finally so the file handle is released even if writing fails, which can
				// leave a partly written file.
				writer.Flush();
				writer.Close();
			}
		}
		
		public static string GetPublicKey(string containerName)
		{
			CspParameters parms;
			parms = new CspParameters(1);
			parms.Flags = CspProviderFlags.UseMachineKeyStore;
			parms.KeyContainerName = containerName;
			parms.KeyNumber = 2;
			
			RSACryptoServiceProvider rsaKey;
			rsaKey = new RSACryptoServiceProvider(parms);

			return rsaKey.ToXmlString(false);
		}
		
		public static XmlDocument UnsignedLicenseXml(string name, string email, int versionPurchased, DateTime expiry)
		{
			XmlDocument xmlLicense;
			xmlLicense = new XmlDocument();
			
			XmlElement	licenseNode;
			licenseNode	= xmlLicense.CreateElement("license");
						
			XmlElement	licenseHeader;
			licenseHeader = xmlLicense.CreateElement("header");
				// A fresh GUID per call, so two licenses created for the same holder still carry
				// different keys.
				licenseHeader.SetAttribute("key",			Guid.NewGuid().ToString());
				// Stored as a culture-dependent long date string and read back with
				// DateTime.Parse, so a license written under one culture may fail to parse or
				// parse differently on a machine with another culture.
				licenseHeader.SetAttribute("expiration",	expiry.ToLongDateString());
				licenseHeader.SetAttribute("holdername",	name);
				licenseHeader.SetAttribute("holderemailaddress", email);
				licenseHeader.SetAttribute("majorversionpurchased", versionPurchased.ToString());

			licenseNode.AppendChild(licenseHeader);
			xmlLicense.AppendChild(licenseNode);
			
			return xmlLicense;
		}
		
		
		private XmlDocument _license;
		private Type		_type;

	}
}
