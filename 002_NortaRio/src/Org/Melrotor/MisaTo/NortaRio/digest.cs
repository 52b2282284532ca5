using System.IO;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Security;

// Shared with 004 (linked with FIRMA defined).
#if FIRMA
namespace Org.Melrotor.MisaTo.Firma
#else
namespace Org.Melrotor.MisaTo.NortaRio
#endif
{
    /// <summary>
    /// The hash of some data under a named algorithm ("SHA1", "SHA-256", ...).
    /// </summary>
    public class digest
    {
        public byte[] hash;
        private string alg;

        public digest(byte[] data, string alg)
        {
            this.alg = alg;
            IDigest d = DigestUtilities.GetDigest(alg);
            d.BlockUpdate(data, 0, data.Length);
            hash = DigestUtilities.DoFinal(d);
        }

        /// <summary>
        /// Reads the stream to its end; some streams (iText's) return -1 there, so the loop stops on
        /// any count below one.
        /// </summary>
        public digest(Stream data, string alg)
        {
            this.alg = alg;
            IDigest d = DigestUtilities.GetDigest(alg);
            byte[] buf = new byte[8192];
            int n;
            while ((n = data.Read(buf, 0, buf.Length)) > 0)
                d.BlockUpdate(buf, 0, n);
            hash = DigestUtilities.DoFinal(d);
        }

        /// <summary>
        /// The OID of the algorithm, as a string.
        /// </summary>
        public string getOID()
        {
            return CryptoUtils.getDigestOid(alg);
        }
    }
}
