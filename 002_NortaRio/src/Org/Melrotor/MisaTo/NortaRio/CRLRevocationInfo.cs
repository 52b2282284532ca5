using System;
using System.Collections.Generic;
using Org.BouncyCastle.X509;

// Shared with 004 (linked with FIRMA defined).
#if FIRMA
namespace Org.Melrotor.MisaTo.Firma
#else
namespace Org.Melrotor.MisaTo.NortaRio
#endif
{
    /// <summary>
    /// A CRL source: an HTTP URL from the distribution points, or (isLdap) a directory name.
    /// Downloaded CRLs are kept per URL for CertificateInfo.intervalCache.
    /// </summary>
    public class CRLRevocationInfo : RevocationInfo
    {
        private static Dictionary<string, KeyValuePair<X509Crl, DateTime>> cache = new Dictionary<string, KeyValuePair<X509Crl, DateTime>>();
        private bool isLdap;

        public CRLRevocationInfo(string URL, bool isLdap)
        {
            this.URL = URL;
            this.isLdap = isLdap;
        }

        public override void getInfo(CertificateInfo info)
        {
            state = _status.UNKNOWN;
            serverInfo = ServerRevocationInformation.unknown;
            data = null;
            X509Crl crl = null;
            lock (cache)
            {
                KeyValuePair<X509Crl, DateTime> c;
                if (cache.TryGetValue(URL, out c) && DateTime.Now - c.Value < CertificateInfo.intervalCache)
                    crl = c.Key;
            }
            if (crl == null)
            {
                // A directory name carries no server to ask.
                if (isLdap)
                {
                    addExtraInfo("No LDAP server for " + URL);
                    serverInfo = ServerRevocationInformation.bad_url_server;
                    timeOfRevocationCached = DateTime.Now;
                    return;
                }
                byte[] raw;
                try
                {
                    raw = new Org.Melrotor.MisaTo.NortaRio.Connection().DoGet(URL);
                }
                catch (Exception e)
                {
                    addExtraInfo("Connection failure: " + e.Message);
                    serverInfo = ServerRevocationInformation.unaccesible_server;
                    return;
                }
                try
                {
                    crl = new X509CrlParser().ReadCrl(raw);
                }
                catch (Exception e)
                {
                    addExtraInfo(e.Message);
                }
                if (crl == null)
                {
                    serverInfo = ServerRevocationInformation.invalid_data;
                    timeOfRevocationCached = DateTime.Now;
                    return;
                }
                lock (cache) { cache[URL] = new KeyValuePair<X509Crl, DateTime>(crl, DateTime.Now); }
            }
            checkCrl(crl, info);
        }

        /// <summary>
        /// Takes crl as the answer for info.certificate: it must come from the certificate's issuer
        /// and be signed by info.father. The state is REVOKED, with the entry's date, when the
        /// serial number is listed, else GOOD.
        /// </summary>
        internal void checkCrl(X509Crl crl, CertificateInfo info)
        {
            state = _status.UNKNOWN;
            data = null;
            timeOfRevocationCached = DateTime.Now;
            responseIsDownloaded = true;
            if (info.father == null)
            {
                serverInfo = ServerRevocationInformation.incomplete_chain_for_verify;
                return;
            }
            try
            {
                if (!crl.IssuerDN.Equivalent(info.certificate.IssuerDN))
                    throw new Exception("CRL of another issuer: " + crl.IssuerDN);
                crl.Verify(info.father.GetPublicKey());
            }
            catch (Exception e)
            {
                addExtraInfo(e.Message);
                serverInfo = ServerRevocationInformation.compromised_data;
                return;
            }
            serverInfo = ServerRevocationInformation.ok;
            data = crl;
            X509CrlEntry entry = crl.GetRevokedCertificate(info.certificate.SerialNumber);
            if (entry != null)
            {
                state = _status.REVOKED;
                revocationTime = entry.RevocationDate;
            }
            else
            {
                state = _status.GOOD;
            }
        }
    }
}
