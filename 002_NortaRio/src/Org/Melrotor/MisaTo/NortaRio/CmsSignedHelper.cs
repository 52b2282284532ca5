using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Esf;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Security;

namespace Org.Melrotor.MisaTo.NortaRio
{
    /// <summary>
    /// Public stand-in for BouncyCastle's internal Org.BouncyCastle.Cms.CmsSignedHelper: the two
    /// members ManageCert and the verifier call. Names come without the dash ("SHA1", "SHA256").
    /// </summary>
    public class CmsSignedHelper
    {
        public string GetDigestAlgName(string digestAlgOid)
        {
            string name = DigestUtilities.GetAlgorithmName(new DerObjectIdentifier(digestAlgOid));
            return name == null ? digestAlgOid : name.Replace("-", "");
        }

        public IDigest GetDigestInstance(string algorithm)
        {
            return DigestUtilities.GetDigest(algorithm);
        }
    }

    /// <summary>
    /// BouncyCastle exposes the other values of RevocationValues as a property only.
    /// </summary>
    public static class RevocationValuesExtensions
    {
        public static OtherRevVals GetOtherRevVals(this RevocationValues values)
        {
            return values.OtherRevVals;
        }
    }
}
