// Small working replacement for the Portable.Licensing library (not the real library): loads a licence
// from its XML and validates it (expiry, ECDSA signature) with System.Security.Cryptography.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Portable.Licensing.Validation;

namespace Portable.Licensing
{
    public enum LicenseType
    {
        Trial = 1,
        Standard = 2
    }

    /// <summary>
    /// A licence document: &lt;License&gt; with &lt;Id&gt;, &lt;Type&gt;, &lt;Expiration&gt; and &lt;Signature&gt;
    /// (base64 ECDSA P-256/SHA-256 signature over the document without its Signature element).
    /// </summary>
    public class License
    {
        readonly XElement mXml;

        License(XElement xml)
        {
            mXml = xml;
        }

        /// <summary>Parses the licence XML; throws on text that is no licence.</summary>
        public static License Load(string xmlString)
        {
            var root = XElement.Parse(xmlString, LoadOptions.None);
            if (root.Name.LocalName != "License")
                throw new FormatException("Not a licence document");
            return new License(root);
        }

        public Guid Id => Guid.TryParse(Get("Id"), out var id) ? id : Guid.Empty;

        public LicenseType Type => Enum.TryParse(Get("Type"), true, out LicenseType t) ? t : LicenseType.Trial;

        public DateTime Expiration => DateTime.TryParse(Get("Expiration"), CultureInfo.InvariantCulture,
            DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var d) ? d : DateTime.MinValue;

        public string Signature => Get("Signature");

        string Get(string name) => mXml.Element(name)?.Value;

        /// <summary>The signed bytes: the document without its Signature element.</summary>
        internal byte[] SignedData()
        {
            var copy = new XElement(mXml);
            copy.Elements("Signature").Remove();
            return Encoding.UTF8.GetBytes(copy.ToString(SaveOptions.DisableFormatting));
        }

        public ValidationChain Validate()
        {
            return new ValidationChain(this);
        }
    }
}
