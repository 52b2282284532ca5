using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Asn1.Esf;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.X509.Extension;
using X509Certificate = Org.BouncyCastle.X509.X509Certificate;

// Shared with 004 (linked with FIRMA defined): one OID table for signer and verifier.
#if FIRMA
namespace Org.Melrotor.MisaTo.Firma
#else
namespace Org.Melrotor.MisaTo.NortaRio
#endif
{
    /// <summary>
    /// Certificate conversions and CMS attribute helpers used by the signer and the verifier.
    /// </summary>
    public static class CryptoUtils
    {
        /// <summary>
        /// The attribute OIDs by the names the code uses. The melrotor*/misaTo* attributes are the
        /// product's own, under one private arc.
        /// </summary>
        public static class OID
        {
            private static readonly Dictionary<string, string> table = new Dictionary<string, string>
            {
                { "contentType", "1.2.840.113549.1.9.3" },
                { "messageDigest", "1.2.840.113549.1.9.4" },
                { "signingTime", "1.2.840.113549.1.9.5" },
                { "signingCertificate", "1.2.840.113549.1.9.16.2.12" },
                { "timeStampToken", "1.2.840.113549.1.9.16.2.14" },
                { "certificateRefs", "1.2.840.113549.1.9.16.2.21" },
                { "revocationRefs", "1.2.840.113549.1.9.16.2.22" },
                { "certificateValues", "1.2.840.113549.1.9.16.2.23" },
                { "revocationValues", "1.2.840.113549.1.9.16.2.24" },
                { "signingCertificateV2", "1.2.840.113549.1.9.16.2.47" },
                { "revocationInfoArchival", "1.2.840.113583.1.1.8" },
                { "melrotorRevInfoSigned", "1.3.6.1.4.1.99999.1.1" },
                { "melrotorRevInfoPDFSigned", "1.3.6.1.4.1.99999.1.2" },
                { "melrotorRevocationRef", "1.3.6.1.4.1.99999.1.3" },
                { "melrotorRevocationVals", "1.3.6.1.4.1.99999.1.4" },
                { "misaToedDataSize", "1.3.6.1.4.1.99999.1.5" },
            };

            public static DerObjectIdentifier getDOI(string name)
            {
                string oid;
                if (!table.TryGetValue(name, out oid))
                    throw new ArgumentException("Unknown OID name: " + name);
                return new DerObjectIdentifier(oid);
            }
        }

        public static X509Certificate X509_MS2BC(X509Certificate2 cert)
        {
            return new X509CertificateParser().ReadCertificate(cert.RawData);
        }

        public static X509Certificate2 X509_BC2MS(X509Certificate cert)
        {
            return new X509Certificate2(cert.GetEncoded());
        }

        /// <summary>
        /// True when the certificate's signature checks out under its own key.
        /// </summary>
        public static bool isSelfSigned(X509Certificate cert)
        {
            try
            {
                cert.Verify(cert.GetPublicKey());
                return true;
            }
            catch (Exception) { }
            return false;
        }

        public static bool isRSA(X509Certificate cert)
        {
            return cert.GetPublicKey() is RsaKeyParameters;
        }

        public static bool compareCerts(X509Certificate a, X509Certificate b)
        {
            if (a == null || b == null) return false;
            return Arrays.AreEqual(a.GetEncoded(), b.GetEncoded());
        }

        public static bool CompareArray(byte[] a, byte[] b)
        {
            return Arrays.AreEqual(a, b);
        }

        /// <summary>
        /// The digest OID for an algorithm name; "SHA1" and "SHA-1" both give 1.3.14.3.2.26. Null
        /// for an unknown name.
        /// </summary>
        public static string getDigestOid(string alg)
        {
            DerObjectIdentifier oid = DigestUtilities.GetObjectIdentifier(alg);
            return oid == null ? null : oid.Id;
        }

        /// <summary>
        /// The values of every attribute named name in the table (null when there is no table).
        /// </summary>
        public static List<Asn1Encodable> getAttributes(Org.BouncyCastle.Asn1.Cms.AttributeTable table, string name)
        {
            if (table == null) return null;
            List<Asn1Encodable> values = new List<Asn1Encodable>();
            Asn1EncodableVector all = table.GetAll(OID.getDOI(name));
            for (int i = 0; i < all.Count; i++)
            {
                Asn1Set set = Org.BouncyCastle.Asn1.Cms.Attribute.GetInstance(all[i]).AttrValues;
                for (int j = 0; j < set.Count; j++)
                    values.Add(set[j]);
            }
            return values;
        }

        /// <summary>
        /// The inner value of an extension (the content of its OCTET STRING), or null.
        /// </summary>
        public static Asn1Object GetExtensionValue(X509Certificate cert, string oid)
        {
            Asn1OctetString value = cert.GetExtensionValue(new DerObjectIdentifier(oid));
            if (value == null) return null;
            return X509ExtensionUtilities.FromExtensionValue(value);
        }

        /// <summary>
        /// A short name for a DN: its CN, else O, else OU, else the DN itself.
        /// </summary>
        public static string getSimpleName(string dn)
        {
            try
            {
                X509Name name = new X509Name(dn);
                foreach (DerObjectIdentifier part in new DerObjectIdentifier[] { X509Name.CN, X509Name.O, X509Name.OU })
                {
                    IList values = name.GetValueList(part);
                    if (values.Count > 0) return (string)values[0];
                }
            }
            catch (Exception) { }
            return dn;
        }

        public static void createRecursiveFolder(string path)
        {
            Directory.CreateDirectory(path);
        }

        /// <summary>
        /// The signingTime attribute (UTC), or null.
        /// </summary>
        public static DateTime? getSigningTime(Org.BouncyCastle.Asn1.Cms.AttributeTable table)
        {
            List<Asn1Encodable> values = getAttributes(table, "signingTime");
            if (values == null || values.Count == 0) return null;
            return DateTime.SpecifyKind(Org.BouncyCastle.Asn1.Cms.Time.GetInstance(values[0]).Date, DateTimeKind.Utc);
        }

        /// <summary>
        /// The CMS structures held as values of the attribute name (e.g. timeStampToken), or null.
        /// </summary>
        public static IEnumerable<CmsSignedData> getSignedData(Org.BouncyCastle.Asn1.Cms.AttributeTable table, string name)
        {
            List<Asn1Encodable> values = getAttributes(table, name);
            if (values == null || values.Count == 0) return null;
            List<CmsSignedData> result = new List<CmsSignedData>();
            foreach (Asn1Encodable v in values)
                result.Add(new CmsSignedData(ContentInfo.GetInstance(v)));
            return result;
        }

        /// <summary>
        /// The certificates carried by the CMS, then those in the signer's certificateValues.
        /// </summary>
        public static List<X509Certificate> getAllInternalX509(CmsSignedData cms, SignerInformation si)
        {
            List<X509Certificate> result = new List<X509Certificate>();
            foreach (X509Certificate c in cms.GetCertificates("Collection").GetMatches(null))
                result.Add(c);
            List<Asn1Encodable> values = getAttributes(si.UnsignedAttributes, "certificateValues");
            if (values != null)
            {
                foreach (Asn1Encodable v in values)
                {
                    foreach (X509CertificateStructure s in CertificateValues.GetInstance(v).GetCertificates())
                    {
                        X509Certificate c = new X509Certificate(s);
                        if (!result.Contains(c)) result.Add(c);
                    }
                }
            }
            return result;
        }
    }
}
