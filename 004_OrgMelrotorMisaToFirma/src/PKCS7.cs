using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Asn1.Ess;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.X509.Store;
using Attribute = Org.BouncyCastle.Asn1.Cms.Attribute;
using AttributeTable = Org.BouncyCastle.Asn1.Cms.AttributeTable;

namespace Org.Melrotor.MisaTo.Firma
{
    /// <summary>
    /// Builds the CMS (PKCS#7) signatures of the signers: CAdES-BES over a given hash, the time-stamp
    /// token (-T) and the CAdES-C / -X/L unsigned attributes (references, values).
    /// </summary>
    static class PKCS7
    {
        /// <summary>Set when the revocation attribute of the last PDF signature could not be built.</summary>
        public static bool failPDFRevocAttr;
        /// <summary>Set when a revocation attribute of the last addUnsignedCadesC could not be built.</summary>
        public static bool failRevocAttr;

        /// <summary>Detached signature of a file whose digest is given.</summary>
        public static CmsSignedData SignMsg(digest d, ManageCert mc, bool pdf, bool extended, bool addTS, bool cancNoRevoc, bool cancRevCert, bool cancExpCert, bool useOnlyDSPurpose)
        {
            return SignMsg(d.hash, false, "SHA256", mc, pdf, extended, addTS, cancNoRevoc, cancRevCert, cancExpCert, useOnlyDSPurpose);
        }

        /// <summary>
        /// Signs hash (the messageDigest of the content); with encapsulate the hash itself is the
        /// signed content, as adbe.pkcs7.sha1 wants. The options that cancel a signature throw
        /// SignManagerException with their message.
        /// </summary>
        public static CmsSignedData SignMsg(byte[] hash, bool encapsulate, string digestAlg, ManageCert mc, bool pdf, bool extended, bool addTS, bool cancNoRevoc, bool cancRevCert, bool cancExpCert, bool useOnlyDSPurpose)
        {
            failPDFRevocAttr = false;
            if (cancRevCert || extended)
                mc.GetRevocation4Chain(false);
            if (cancRevCert && mc.chainFlags.checkFlag(ManageCert._ChainFlagsEnum.CERT_REVOKED))
                throw new SignManager.SignManagerException(Principal.resmgr.GetString("RevStat"));
            if (cancExpCert && mc.chainFlags.checkFlag(ManageCert._ChainFlagsEnum.CERT_EXPIRED))
                throw new SignManager.SignManagerException(Principal.resmgr.GetString("certExpiredMsg"));
            if (useOnlyDSPurpose && mc.chainFlags.checkFlag(ManageCert._ChainFlagsEnum.CERT_PURPOSE_INVALID))
                throw new SignManager.SignManagerException(Principal.resmgr.GetString("certPurposeInvalidMsg"));

            X509Certificate signer = mc.GetCertificateBC();
            Asn1EncodableVector signedAttrs = new Asn1EncodableVector();
            digest certHash = new digest(signer.GetEncoded(), "SHA1");
            signedAttrs.Add(new Attribute(PkcsObjectIdentifiers.IdAASigningCertificate,
                new DerSet(new SigningCertificate(new EssCertID(certHash.hash)))));
            if (extended)
            {
                Attribute rev = pdf ? mc.GetPDFSignedAttribute() : mc.GetMelrotorRevInfoSigned();
                if (rev != null) signedAttrs.Add(rev);
                else failPDFRevocAttr = true;
            }

            CmsSignedDataGenerator gen = new CmsSignedDataGenerator();
            gen.AddSigner(DotNetUtilities.GetKeyPair(mc.GetCertificateMS().PrivateKey).Private, signer,
                CmsSignedGenerator.EncryptionRsa, CryptoUtils.getDigestOid(digestAlg),
                new HashAttributes(encapsulate ? null : hash, new AttributeTable(signedAttrs)), null);
            gen.AddCertificates(X509StoreFactory.Create("Certificate/Collection",
                new X509CollectionStoreParameters(new List<X509Certificate>(mc.GetSimpleChain()))));
            return gen.Generate(encapsulate ? new CmsProcessableByteArray(hash) : null, encapsulate);
        }

        /// <summary>
        /// Adds the time-stamp token of the first signature's value (CAdES-T). On any failure it
        /// returns the encoding unchanged; callers compare.
        /// </summary>
        public static byte[] incrustTS(CmsSignedData sd, TSTManager tst)
        {
            try
            {
                SignerInformation si = first(sd);
                tst.dataOrig = new MemoryStream(si.GetSignature());
                tst.dataDest = new MemoryStream();
                // sellar logs the digest it stamps: the log line keeps the signed document's.
                string hashFile = LogSign.hashFile;
                bool stamped = tst.sellar() == SignManager.Result.OK;
                LogSign.hashFile = hashFile;
                if (!stamped || tst.tsRESP.TimeStampToken == null)
                    return sd.GetEncoded();
                Attribute ts = new Attribute(PkcsObjectIdentifiers.IdAASignatureTimeStampToken,
                    new DerSet(Asn1Object.FromByteArray(tst.tsRESP.TimeStampToken.GetEncoded())));
                return addUnsigned(sd, si, new Attribute[] { ts }).GetEncoded();
            }
            catch (Exception e)
            {
                PluginBase.PluginConnect.Log(e);
                return sd.GetEncoded();
            }
        }

        /// <summary>
        /// Adds the certificate and revocation references (CAdES-C) and, when extended, their
        /// values (CAdES-X/L). An attribute that cannot be built is left out and failRevocAttr set.
        /// </summary>
        public static byte[] addUnsignedCadesC(CmsSignedData sd, ManageCert mc, bool extended)
        {
            failRevocAttr = false;
            mc.GetRevocation4Chain(false);
            List<Attribute> attrs = new List<Attribute>();
            Attribute[] got = extended
                ? new Attribute[] { mc.GetCertificateRefs(), mc.GetRevocationRefs(), mc.GetCertificateValues(), mc.GetRevocationValues() }
                : new Attribute[] { mc.GetCertificateRefs(), mc.GetRevocationRefs() };
            foreach (Attribute a in got)
            {
                if (a == null) failRevocAttr = true;
                else attrs.Add(a);
            }
            return addUnsigned(sd, first(sd), attrs.ToArray()).GetEncoded();
        }

        private static SignerInformation first(CmsSignedData sd)
        {
            foreach (SignerInformation si in sd.GetSignerInfos().GetSigners())
                return si;
            throw new CmsException("no signer");
        }

        private static CmsSignedData addUnsigned(CmsSignedData sd, SignerInformation si, Attribute[] add)
        {
            Asn1EncodableVector v = si.UnsignedAttributes == null ? new Asn1EncodableVector() : si.UnsignedAttributes.ToAsn1EncodableVector();
            foreach (Attribute a in add) v.Add(a);
            SignerInformation nsi = SignerInformation.ReplaceUnsignedAttributes(si, new AttributeTable(v));
            return CmsSignedData.ReplaceSigners(sd, new SignerInformationStore(new ArrayList { nsi }));
        }

        /// <summary>
        /// Signed attributes: the defaults (content type, signing time, message digest) plus the
        /// extra ones; for a detached hash, its value is the message digest.
        /// </summary>
        private class HashAttributes : CmsAttributeTableGenerator
        {
            private byte[] hash;
            private AttributeTable extra;

            public HashAttributes(byte[] hash, AttributeTable extra)
            {
                this.hash = hash;
                this.extra = extra;
            }

            public AttributeTable GetAttributes(IDictionary parameters)
            {
                Hashtable p = new Hashtable(parameters);
                if (hash != null) p[CmsAttributeTableParameter.Digest] = hash;
                return new DefaultSignedAttributeTableGenerator(extra).GetAttributes(p);
            }
        }
    }
}
