using System;

using Org.BouncyCastle.X509;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Ocsp;
using Org.BouncyCastle.X509.Extension;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Asn1.X509;
#if FIRMA
using Org.Melrotor.MisaTo.Firma.Revocation;
#else
using Org.Melrotor.MisaTo.NortaRio.Revocation;
#endif
using Org.BouncyCastle.Crypto;

// Shared with 002 (linked without FIRMA defined).
#if FIRMA
namespace Org.Melrotor.MisaTo.Firma
#else
namespace Org.Melrotor.MisaTo.NortaRio
#endif
{
    public class OCSPRevocationInfo : RevocationInfo
    {
        public DateTime producedTime;
        public DateTime thisUpdate;
        public DateTime nextUpdate;

        public OCSPRevocationInfo(string URL)
        {            
            this.URL = URL;
            state = _status.UNKNOWN;
        }
        private void resetInfo()
        {
            state = _status.UNKNOWN;
            serverInfo = ServerRevocationInformation.unknown;
            data = null;
        }
        /// <summary>
        /// State is reset first, so a call that stops early leaves UNKNOWN rather than an older
        /// answer.
        /// </summary>
        public override void getInfo(CertificateInfo info)
        {
            ManageOCSP q = new ManageOCSP();
            resetInfo();
            Org.BouncyCastle.Asn1.Ocsp.CertID id = ManageOCSP.createCertID(info.certificate, info.father);
            if (id == null)
            {
                return;
            }
            //hacemos una petición OCSP con el certificado actual.
            CertificateID cid = new CertificateID(id);
            OcspReq request = q.generateOcspRequest(id);
            // Without the issuer, the response cannot be checked against its key. The source is
            // marked as an incomplete chain before any request is sent.
            if (info.father == null)
            {
                serverInfo = ServerRevocationInformation.incomplete_chain_for_verify;
                return;
            }            
            AsymmetricKeyParameter key = info.father.GetPublicKey();

            Org.BouncyCastle.Asn1.X509.SubjectPublicKeyInfo issKeyInfo = Org.BouncyCastle.X509.SubjectPublicKeyInfoFactory.CreateSubjectPublicKeyInfo(key);
            // The issuer's raw public key bits, Base64-encoded, are passed to processResponse
            // together with the issuer certificate.
            byte[] issKeyBits= issKeyInfo.PublicKeyData.GetBytes();
            string b64= Convert.ToBase64String(issKeyBits);
            OcspResp resp = q.obtainResponse(request, this.URL,this);
            if (resp != null)
            {   
                q.processResponse(resp, cid,b64,"",this,info.father);
            }
        }
    }
}
