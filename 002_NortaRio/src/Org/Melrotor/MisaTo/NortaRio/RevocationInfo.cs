using System;

// Shared with 004: linked into Firma.csproj, where FIRMA is defined, so signer and verifier
// agree on every number that goes into the Melrotor revocation values.
#if FIRMA
namespace Org.Melrotor.MisaTo.Firma
#else
namespace Org.Melrotor.MisaTo.NortaRio
#endif
{
    /// <summary>
    /// One revocation source (an OCSP responder or a CRL) of one certificate, and its last answer.
    /// data holds the answer as evidence: a BouncyCastle OcspResp or X509Crl.
    /// </summary>
    public abstract class RevocationInfo
    {
        /// <summary>
        /// The number is written into MelrotorRevValue: keep the order.
        /// </summary>
        public enum RevocationType
        {
            CRL,
            OCSP,
            XVC
        }
        public enum _status
        {
            UNKNOWN,
            GOOD,
            REVOKED
        }

        public RevocationType type;
        public string URL;
        public object data;
        public ServerRevocationInformation serverInfo = ServerRevocationInformation.unknown;
        /// <summary>HTTP status of the last request, 0 if none.</summary>
        public int serverStatus;
        public _status state = _status.UNKNOWN;
        /// <summary>Set when state is REVOKED.</summary>
        public DateTime revocationTime;
        public DateTime timeOfRevocationCached;
        public bool responseIsDownloaded;
        public string extraInfo = "";

        protected RevocationInfo()
        {
            type = this is OCSPRevocationInfo ? RevocationType.OCSP : RevocationType.CRL;
        }

        public void addExtraInfo(string info)
        {
            extraInfo += info + Environment.NewLine;
        }

        /// <summary>
        /// Asks the source about info.certificate and sets state, serverInfo, data and the cache time.
        /// </summary>
        public abstract void getInfo(CertificateInfo info);

        /// <summary>
        /// An ok answer gives GOOD or REVOKED (PERM_FAIL when the source does not know the
        /// certificate); a server that could not be reached or was busy gives TEMP_FAIL, so it is
        /// asked again on the next update; a wrong or untrusted answer gives PERM_FAIL.
        /// </summary>
        public CertificateInfo._CertificateRevocationStatus GetAsCertificateRevocationStatus()
        {
            switch (serverInfo)
            {
                case ServerRevocationInformation.ok:
                    if (state == _status.GOOD) return CertificateInfo._CertificateRevocationStatus.GOOD;
                    if (state == _status.REVOKED) return CertificateInfo._CertificateRevocationStatus.REVOKED;
                    return CertificateInfo._CertificateRevocationStatus.PERM_FAIL;
                case ServerRevocationInformation.unknown:
                case ServerRevocationInformation.no_revocation_information:
                    return CertificateInfo._CertificateRevocationStatus.NO_INFO;
                case ServerRevocationInformation.incomplete_rev_information:
                case ServerRevocationInformation.incomplete_chain_for_verify:
                    return CertificateInfo._CertificateRevocationStatus.INCOMPLETE_INFO;
                case ServerRevocationInformation.unaccesible_server:
                case ServerRevocationInformation.overloaded_server:
                case ServerRevocationInformation.try_later:
                case ServerRevocationInformation.internal_error:
                case ServerRevocationInformation.server_unknown:
                    return CertificateInfo._CertificateRevocationStatus.TEMP_FAIL;
                default:
                    return CertificateInfo._CertificateRevocationStatus.PERM_FAIL;
            }
        }
    }
}
