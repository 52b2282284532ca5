using System;
using System.Collections.Generic;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.X509;
using Org.Melrotor.MisaTo.NortaRio;
using Org.Melrotor.MisaTo.API_verificacion.CAdES;

namespace Org.Melrotor.MisaTo.Verificador
{
    public partial class MyCms : Cms
    {
        /// <summary>
        /// One MySigner per SignerInformation: its certificate, the digest it signs (the
        /// messageDigest attribute, or for a signature without signed attributes the digest
        /// recovered from the RSA value), whether the signature over the signed attributes holds,
        /// and its trust chain and revocation at the signing time.
        /// </summary>
        private void CheckInternalMatch(SignerInformationStore signerInformationStore)
        {
            foreach (SignerInformation si in signerInformationStore.GetSigners())
            {
                MySigner ms = new MySigner();
                ms.reference = this;
                ms.sig = si;
                ms.match.digest = new DigestInfo(new AlgorithmIdentifier(new DerObjectIdentifier(si.DigestAlgOid)), new byte[0]);
                signers.Add(ms);
                X509Certificate cert = FindX509(si);
                ms.match.signerCert = cert;
                if (cert == null)
                {
                    ms.match.error = Match.Error.CERTIFICATE_NOT_FOUND;
                    ms.match.matchAttributes = false;
                    continue;
                }
                bool rsa = cert.GetPublicKey() is RsaKeyParameters;
                DigestInfo signedValue = rsa ? descifra(si.GetSignature(), cert.GetPublicKey()) : null;
                if (si.SignedAttributes == null)
                {
                    if (signedValue == null)
                    {
                        ms.match.error = Match.Error.ERROR_DECRYPTING;
                        ms.match.matchAttributes = false;
                    }
                    else
                        ms.match.digest = signedValue;
                }
                else
                {
                    Org.BouncyCastle.Asn1.Cms.Attribute md = si.SignedAttributes[CmsAttributes.MessageDigest];
                    if (md == null)
                        ms.match.error = Match.Error.NO_MESSAGEDIGEST;
                    else
                    {
                        try
                        {
                            ms.match.digest = new DigestInfo(ms.match.digest.AlgorithmID, ((Asn1OctetString)md.AttrValues[0]).GetOctets());
                        }
                        catch (Exception)
                        {
                            ms.match.error = Match.Error.CORRUPT_MESSAGEDIGEST;
                        }
                    }
                    ms.match.matchAttributes = ms.match.error == Match.Error.NONE && signedAttributesHold(si, cert, signedValue);
                }
                buildChain(ms);
            }
        }

        /// <summary>
        /// The signature value covers the DER of the signed attributes: for RSA the recovered
        /// digest is compared with the digest of those bytes, other keys are checked by
        /// BouncyCastle's signer.
        /// </summary>
        private bool signedAttributesHold(SignerInformation si, X509Certificate cert, DigestInfo signedValue)
        {
            try
            {
                byte[] attrs = si.GetEncodedSignedAttributes();
                if (signedValue != null)
                {
                    IDigest d = DigestUtilities.GetDigest(signedValue.AlgorithmID.Algorithm);
                    d.BlockUpdate(attrs, 0, attrs.Length);
                    byte[] h = new byte[d.GetDigestSize()];
                    d.DoFinal(h, 0);
                    return CompareArray(h, signedValue.GetDigest());
                }
                ISigner signer = SignerUtilities.GetSigner(DigestUtilities.GetAlgorithmName(new DerObjectIdentifier(si.DigestAlgOid)).Replace("-", "") + "withECDSA");
                signer.Init(false, cert.GetPublicKey());
                signer.BlockUpdate(attrs, 0, attrs.Length);
                return signer.VerifySignature(si.GetSignature());
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Builds the signer's chain with the certificates carried in the signature, at the time
        /// the signature claims (its time-stamp, else its signing time, else the PDF date), takes
        /// the revocation from the embedded CAdES values or else asks the certificate's OCSP/CRL
        /// addresses.
        /// </summary>
        private void buildChain(MySigner ms)
        {
            try
            {
                ManageCert mg = new ManageCert();
                mg.SetCertificate(ms.match.signerCert);
                foreach (X509Certificate c in getAllInternalX509Recursive())
                    mg.ExtraStore.Add(CryptoUtils.X509_BC2MS(c));
                DateTime? when = signingTime(ms.sig);
                mg.SetTimeReference(when.HasValue ? when.Value : DateTime.Now);
                mg.BuildChain();
                ms.mgcert = mg;
                mg.RefreshCertOfflineStatus(DateTime.Now);
                ms.flagsOnNow = new EnumFlags<ManageCert._ChainFlagsEnum>(mg.chainFlags.enumValue);
                mg.RefreshCertOfflineStatus(when.HasValue ? when.Value : DateTime.Now);
                ms.revocationFromCades = mg.GetRevocation4Signer(ms.sig);
                if (!ms.revocationFromCades)
                    mg.GetRevocation4Chain();
            }
            catch (Exception e)
            {
                LogReg.Log(e);
            }
        }

        private DateTime? signingTime(SignerInformation si)
        {
            try
            {
                if (isTs) return tinfo.GenTime.ToDateTime();
                var tsts = CryptoUtils.getSignedData(si.UnsignedAttributes, "timeStampToken");
                if (tsts != null)
                    foreach (CmsSignedData ts in tsts)
                        return new TimeStampToken(ts).TimeStampInfo.GenTime;
                DateTime? t = CryptoUtils.getSigningTime(si.SignedAttributes);
                if (t.HasValue) return t;
                if (pdfData != null) return pdfData.datePDF;
            }
            catch (Exception) { }
            return null;
        }

        /// <summary>
        /// Called when a selected file has one of the digests this detached signature or
        /// time-stamp waits for: the file becomes its signed document and the signers with that
        /// digest match.
        /// </summary>
        internal bool matchFound(byte[] digest, string digestOid, string filePath)
        {
            bool ok = false;
            if (isTs)
            {
                ok = CompareArray(tinfo.MessageImprint.GetHashedMessage(), digest);
                if (ok)
                {
                    globalMatch = true;
                    GlobalDigest = new DigestInfo(tinfo.MessageImprint.HashAlgorithm, tinfo.MessageImprint.GetHashedMessage());
                    GlobalDigestCMP = new DigestInfo(tinfo.MessageImprint.HashAlgorithm, digest);
                }
            }
            else
            {
                foreach (MySigner s in signers)
                {
                    if (s.match.digest.AlgorithmID.Algorithm.Id == digestOid && CompareArray(s.match.digest.GetDigest(), digest))
                    {
                        s.match.matchData = true;
                        s.match.digestCMP = new DigestInfo(s.match.digest.AlgorithmID, digest);
                        ok = true;
                    }
                }
            }
            if (ok)
                reference.fileSignedPath = filePath;
            return ok;
        }
    }
}
