using System.Collections.Generic;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Cms;
using Org.Melrotor.MisaTo.NortaRio;
using Org.Melrotor.MisaTo.API_verificacion.CAdES;
using Org.Melrotor.MisaTo.API_verificacion.Interfaces;

namespace Org.Melrotor.MisaTo.Verificador
{
    /// <summary>
    /// One signer of a CMS: its SignerInformation, what the integrity checks found for it and the
    /// trust chain built for its certificate (filled by MyCms.CheckInternalMatch).
    /// </summary>
    public class MySigner : CmsSigner
    {
        public MyCms reference;
        public MyCms.Match match = new MyCms.Match();
        public SignerInformation sig;
        public ManageCert mgcert;
        /// <summary>Chain flags with the validity dates checked against the current time.</summary>
        public EnumFlags<ManageCert._ChainFlagsEnum> flagsOnNow = new EnumFlags<ManageCert._ChainFlagsEnum>();
        /// <summary>True when the revocation came from values embedded in the signature.</summary>
        public bool revocationFromCades = false;

        /// <summary>The digest the signature covers.</summary>
        public DigestInfo getDataDigest()
        {
            return match.digest;
        }

        /// <summary>The digest computed from the signed data, null until it was read.</summary>
        public DigestInfo getExternalDigest()
        {
            return match.digestCMP;
        }

        public override ICms getICms()
        {
            return reference;
        }

        public override string getSignerSubjectDN()
        {
            return match.signerCert.SubjectDN.ToString();
        }

        public override ManageCert getMGCert()
        {
            return mgcert;
        }
    }
}
