using System;
using System.Collections.Generic;
#if FIRMA
using Org.Melrotor.MisaTo.Firma.Revocation;
#else
using Org.Melrotor.MisaTo.NortaRio.Revocation;
#endif
using System.IO;
using System.Collections;
using System.Text;

using Org.BouncyCastle.X509;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Asn1.Ocsp;
using Org.BouncyCastle.Ocsp;
using System.Security.Cryptography.X509Certificates;
using X509Certificate = Org.BouncyCastle.X509.X509Certificate;

// Shared with 002 (linked without FIRMA defined).
#if FIRMA
namespace Org.Melrotor.MisaTo.Firma
#else
namespace Org.Melrotor.MisaTo.NortaRio
#endif
{
    public class CertificateInfo
    {
        public X509Certificate certificate;
        public X509Certificate2 certificateMS;
        public X509Certificate father;
        public EnumFlags<_CertValidity> certValidity = new EnumFlags<_CertValidity>();

        public List<extraList> extraLists = new List<extraList>();
        private _RevocationListStatus _revocationListStatus = _RevocationListStatus.NOT_COLLECTED;
        private EnumFlags<_CertificateRevocationStatus> _certificateRevocationStatus = new EnumFlags<_CertificateRevocationStatus>(_CertificateRevocationStatus.NO_INFO);
        private RevocationInfo _mainRevocationObject;

        private List<CRLRevocationInfo> listHTTPCRL;
        private List<CRLRevocationInfo> listLDAPCRL;
        private List<OCSPRevocationInfo> listOCSP;

        /// <summary>
        /// Minutes, taken from the timeCacheR setting (NortaRio has none: its default, 5). For example, 30 gives a 30-minute cache.
        /// </summary>
        public static TimeSpan intervalCache
        {
#if FIRMA
            get { return new TimeSpan(0, Org.Melrotor.MisaTo.Firma.Properties.Settings.Default.timeCacheR, 0); }
#else
            get { return new TimeSpan(0, 5, 0); }
#endif
        }

        public RevocationInfo mainRevocationObject
        {
            get { return _mainRevocationObject; }
        }

        bool isRSA()
        {
            // Matches on the key parameter type name, so any type whose name contains "rsa"
            // counts.
            if (certificate.GetPublicKey().GetType().ToString().ToLower().Contains("rsa")) return true;
            return false;
        }

        public CertificateInfo(System.Security.Cryptography.X509Certificates.X509Certificate2 certificate)
        {
            this.certificate = CryptoUtils.X509_MS2BC(certificate);
            _revocationListStatus = _RevocationListStatus.NOT_COLLECTED;

        }
        public CertificateInfo(X509Certificate certificate, X509Certificate father)
        {
            this.certificate = certificate;
            this.father = father;
            certValidity.set(CertificateInfo._CertValidity.UNKNOWN);
        }
        public CertificateInfo(X509Certificate certificate, X509Certificate father, System.Security.Cryptography.X509Certificates.X509Certificate2 certificateMS)
        {
            this.certificate = certificate;
            this.father = father;
            this.certificateMS = certificateMS;            
            certValidity.set(CertificateInfo._CertValidity.UNKNOWN);
        }
        /// <summary>
        /// Verify throws when the signature does not check out under the certificate's own key. Any
        /// exception gives false.
        /// </summary>
        public bool isSelfSigned()
        {
            try
            {
                //comprobamos que es autofirmado.
                certificate.Verify(certificate.GetPublicKey());
                return true;
            }
            catch (Exception) { }
            return false;
        }
        public void RefreshValidity(DateTime refTime)
        {
            certValidity = GetValidity(refTime, certValidity);
        }
        /// <summary>
        /// A null validity starts as UNKNOWN. The OK, date and purpose flags are cleared first, so a
        /// recheck at a new time does not keep stale results.
        /// </summary>
        public EnumFlags<_CertValidity> GetValidity(DateTime refTime, EnumFlags<_CertValidity> validity)
        {
            if (validity == null)
            {
                validity = new EnumFlags<_CertValidity>();
                validity.set(_CertValidity.UNKNOWN);
            }
            validity.delete(CertificateInfo._CertValidity.OK | CertificateInfo._CertValidity.CERT_NOT_YET_VALID | CertificateInfo._CertValidity.CERT_EXPIRED | CertificateInfo._CertValidity.CERT_PURPOSE_INVALID);
            // Expiry is tested first, so at most one date flag is set. A refTime equal to NotAfter
            // still counts as valid.
            if (refTime.CompareTo(certificate.NotAfter) > 0)
            {
                validity.add(_CertValidity.CERT_EXPIRED);
            }
            else if (refTime.CompareTo(certificate.NotBefore) < 0)
            {
                validity.add(_CertValidity.CERT_NOT_YET_VALID);
            }
            // A null array means the certificate has no key usage extension, so no purpose check
            // is made. Index 8 needs the array to have at least nine entries.
            bool[] keyUsages = certificate.GetKeyUsage();
            if (keyUsages != null)
            {
                // The purpose is invalid only when digitalSignature is absent and an encryption or
                // key-agreement bit is set. A certificate with only nonRepudiation passes.
                if (!keyUsages[_KeyUsageFlags.digitalSignature])
                {
                    if (keyUsages[_KeyUsageFlags.keyEncipherment]
                        || keyUsages[_KeyUsageFlags.dataEncipherment]
                        || keyUsages[_KeyUsageFlags.keyAgreement]
                        || keyUsages[_KeyUsageFlags.encipherOnly]
                        || keyUsages[_KeyUsageFlags.decipherOnly])
                    {
                        validity.add(_CertValidity.CERT_PURPOSE_INVALID);
                    }
                }
            }
            // OK is set only when no other flag remained after the checks.
            if (validity.enumValue == _CertValidity.UNKNOWN)
                validity.set(_CertValidity.OK);

            return validity;
        }
        [Flags]
        public enum _CertValidity
        {
            UNKNOWN = 0x00,
            OK = 0x01,
            CERT_NOT_YET_VALID = 0x02,
            CERT_EXPIRED = 0x04,
            CERT_PURPOSE_INVALID = 0x08
        }
        /// <summary>
        /// Lists not yet created by resetRevocationInfo are skipped. The order OCSP,
        /// HTTP CRL, LDAP CRL sets the query priority in GetRevocationInfo.
        /// </summary>
        public List<RevocationInfo> GetAllList()
        {
            List<RevocationInfo> returning = new List<RevocationInfo>();
            IEnumerable[] rList=new IEnumerable[3]{listOCSP,listHTTPCRL,listLDAPCRL};
            foreach (IEnumerable campo in rList)
            {
                if (campo == null) continue; // not collected yet
                foreach (RevocationInfo i in campo)
                {
                    returning.Add(i);
                }
            }
            return returning;
        }
        private void resetRevocationInfo()
        {
            listHTTPCRL = new List<CRLRevocationInfo>();
            listLDAPCRL = new List<CRLRevocationInfo>();
            listOCSP = new List<OCSPRevocationInfo>();
            _revocationListStatus = _RevocationListStatus.NOT_COLLECTED;
        }
        public _RevocationListStatus revocationListStatus
        {
            get { return _revocationListStatus; }
        }
        public EnumFlags<_CertificateRevocationStatus> certificateRevocationStatus
        {
            get { return _certificateRevocationStatus; }
        }
        public enum _RevocationListStatus
        {
            NOT_COLLECTED=1,
            OK=2,
            NOT_EXISTS=3
        }
        public enum _RevocationListType
        {
            URI=0,
            LDAP=1,
            OCSP=2
        }
        /// <summary>
        /// Extra sources are appended after those read from the certificate, so the certificate's
        /// own sources are tried first.
        /// </summary>
        private void GetListRevocation()
        {
            resetRevocationInfo();
            getCRLList();
            getOCSPList();
            if (extraLists.Count > 0) getExtraList();
            if (listHTTPCRL.Count == 0 && listLDAPCRL.Count == 0 && listOCSP.Count == 0)
                _revocationListStatus = _RevocationListStatus.NOT_EXISTS;
            else
                _revocationListStatus = _RevocationListStatus.OK;
        }
        private void getExtraList()
        {
            foreach (extraList l in extraLists)
            {
                if (l.type == RevocationInfo.RevocationType.CRL)
                {
                    // Every extra CRL goes to the HTTP list, whatever its URL scheme. Entries of
                    // any other type are skipped.
                    listHTTPCRL.Add(new CRLRevocationInfo(l.URL, false));
                }
                else if (l.type == RevocationInfo.RevocationType.OCSP)
                {
                    listOCSP.Add(new OCSPRevocationInfo(l.URL));
                }
            }
        }
        private void mapRevocationStatus(RevocationInfo ri)
        {
            // Only an ok server answer with GOOD or REVOKED maps to itself. Every other outcome
            // maps to PERM_FAIL.
            if(ri.serverInfo==ServerRevocationInformation.ok)
            {
                switch(ri.state)
                {
                    case RevocationInfo._status.GOOD:
                        {
                            _certificateRevocationStatus.set(CertificateInfo._CertificateRevocationStatus.GOOD);
                            break;
                        }
                    case RevocationInfo._status.REVOKED:
                        {
                            _certificateRevocationStatus.set(CertificateInfo._CertificateRevocationStatus.REVOKED);
                            break;
                        }
                    default:
                        _certificateRevocationStatus.set(CertificateInfo._CertificateRevocationStatus.PERM_FAIL);
                        break;
                }
            }
            else
                _certificateRevocationStatus.set(CertificateInfo._CertificateRevocationStatus.PERM_FAIL);
        }
        public void GetRevocationInfo()
        {
            GetRevocationInfo(false);
        }
		/// <summary>
		/// The first call collects the sources and queries them. Later calls reuse the collected
		/// list and the cached answers, and query again only under the rules below.
		/// </summary>
		public void GetRevocationInfo(bool updateTempFail)
		{
            bool updateListCollected = false;
            if (this.revocationListStatus == CertificateInfo._RevocationListStatus.NOT_COLLECTED)
            {
            GetListRevocation();           
            }
            else
            {
                updateListCollected = true;
            }
            // Reset before querying, so a certificate with no sources ends as NO_INFO.
            _certificateRevocationStatus.set(CertificateInfo._CertificateRevocationStatus.NO_INFO);
            _mainRevocationObject = null;
            if (_revocationListStatus == CertificateInfo._RevocationListStatus.OK)
            {             
                List<RevocationInfo> all = GetAllList();
                if (all.Count > 0)
                {
                    for (int i = 0; i < all.Count; i++)
                    {
                        RevocationInfo ri = all[i];
                        if (updateListCollected)
                        {
                            // Without updateTempFail, a cached source is queried again only on
                            // expiry. With it, sources whose last status was TEMP_FAIL are queried
                            // again as well.
                            bool update = true;
                            if (!updateTempFail)
                            {
                                update = false;
                            }
                            else if (ri.GetAsCertificateRevocationStatus() != _CertificateRevocationStatus.TEMP_FAIL)
                            {
                                update = false;
                            }
                            // This is true when the cache age exceeds intervalCache. For example,
                            // with a 30-minute cache an answer cached 45 minutes ago is fetched
                            // again.
                            if (CertificateInfo.intervalCache.CompareTo(DateTime.Now - ri.timeOfRevocationCached) == -1)
                            {
                                update = true;
                            }
                            if (update)
                            {
                                ri.getInfo(this);
                            }
                        }
                        else
                        {
                            ri.getInfo(this);
                        }                        
                        mapRevocationStatus(ri);
                        _mainRevocationObject = ri;
                        // Querying stops at the first source with a known state. Sources after it
                        // keep whatever status they last had, and the aggregate below still reads
                        // them.
                        if (ri.state != RevocationInfo._status.UNKNOWN) break;
                    }

                    // allState is the union of all source statuses. partialState is their
                    // intersection.
                    EnumFlags<_CertificateRevocationStatus> allState = new EnumFlags<_CertificateRevocationStatus>();
                    EnumFlags<_CertificateRevocationStatus> partialState = new EnumFlags<_CertificateRevocationStatus>();
                    for (int c = 0; c < all.Count; c++)
                    {
                        allState.add(all[c].GetAsCertificateRevocationStatus());
                        if (c == 0)
                        {
                            partialState.set(all[c].GetAsCertificateRevocationStatus());
                        }
                        else
                        {
                            partialState.intersec(all[c].GetAsCertificateRevocationStatus());
                        }
                    }
                    // Precedence is REVOKED, then GOOD, then TEMP_FAIL, then PERM_FAIL.
                    // INCOMPLETE_INFO applies only when every source reports it. This aggregate
                    // replaces any status set inside the loop.
                    if (allState.checkFlag(_CertificateRevocationStatus.REVOKED))
                    {
                        _certificateRevocationStatus.set(_CertificateRevocationStatus.REVOKED);
                        // The revoking source is the main object, so its revocationTime is the one read.
                        _mainRevocationObject = all.Find(r => r.GetAsCertificateRevocationStatus() == _CertificateRevocationStatus.REVOKED);
                    }
                    else if (allState.checkFlag(_CertificateRevocationStatus.GOOD))
                    {
                        _certificateRevocationStatus.set(_CertificateRevocationStatus.GOOD);
                    }
                    else if (allState.checkFlag(_CertificateRevocationStatus.TEMP_FAIL))
                    {
                        _certificateRevocationStatus.set(_CertificateRevocationStatus.TEMP_FAIL);
                    }
                    else if (allState.checkFlag(_CertificateRevocationStatus.PERM_FAIL))
                    {
                        _certificateRevocationStatus.set(_CertificateRevocationStatus.PERM_FAIL);
                    }
                    else if (partialState.checkFlag(_CertificateRevocationStatus.INCOMPLETE_INFO))
                    {
                        _certificateRevocationStatus.set(_CertificateRevocationStatus.INCOMPLETE_INFO);
                    }
                    else
                    {
                        _certificateRevocationStatus.set(_CertificateRevocationStatus.NO_INFO);
                    }
                }
                else
                {
                    _certificateRevocationStatus.set(_CertificateRevocationStatus.NO_INFO);
                }
            }

        }
        /// <summary>
        /// Uses the OCSP responses and CRLs carried by a signature instead of asking the servers.
        /// Each is checked for this certificate as an online answer would be; the status is
        /// REVOKED, then GOOD, from any of them, else the worst failure, else NO_INFO.
        /// </summary>
        public void UseExternalRevocation(List<BasicOcspResponse> ocsp, List<CertificateList> crls)
        {
            List<RevocationInfo> all = new List<RevocationInfo>();
            foreach (BasicOcspResponse b in ocsp)
            {
                OCSPRevocationInfo ori = new OCSPRevocationInfo("");
                OcspResp resp = new OcspResp(new OcspResponse(new OcspResponseStatus(OcspResponseStatus.Successful),
                    new ResponseBytes(OcspObjectIdentifiers.PkixOcspBasic, new DerOctetString(b.GetEncoded()))));
                if (father == null)
                    ori.serverInfo = ServerRevocationInformation.incomplete_chain_for_verify;
                else
                    new ManageOCSP().processResponse(resp, new CertificateID(ManageOCSP.createCertID(certificate, father)), null, null, ori, father);
                all.Add(ori);
            }
            foreach (CertificateList c in crls)
            {
                CRLRevocationInfo cri = new CRLRevocationInfo("", false);
                cri.checkCrl(new X509Crl(c), this);
                all.Add(cri);
            }
            EnumFlags<_CertificateRevocationStatus> allState = new EnumFlags<_CertificateRevocationStatus>();
            foreach (RevocationInfo ri in all) allState.add(ri.GetAsCertificateRevocationStatus());
            _CertificateRevocationStatus[] order = { _CertificateRevocationStatus.REVOKED, _CertificateRevocationStatus.GOOD,
                _CertificateRevocationStatus.TEMP_FAIL, _CertificateRevocationStatus.PERM_FAIL, _CertificateRevocationStatus.INCOMPLETE_INFO };
            _certificateRevocationStatus.set(_CertificateRevocationStatus.NO_INFO);
            _mainRevocationObject = null;
            foreach (_CertificateRevocationStatus st in order)
            {
                if (allState.checkFlag(st))
                {
                    _certificateRevocationStatus.set(st);
                    _mainRevocationObject = all.Find(r => r.GetAsCertificateRevocationStatus() == st);
                    break;
                }
            }
        }
        /// <summary>
        /// Any parse failure ends collection silently and keeps the entries already added.
        /// </summary>
        private void getCRLList()
        {
            //analisis del certificado.
            try
            {

                Asn1Object obj = CryptoUtils.GetExtensionValue(this.certificate, X509Extensions.CrlDistributionPoints.Id);
                if (obj == null) return;
                //del objeto ASN1 generico a CrlDistPoint por algún motivo el método GetInstance
                //no me acepta el Asn1Object y requiere un Asn1Sequence (que lo es y casting incluido)
                CrlDistPoint dist = CrlDistPoint.GetInstance((Asn1Sequence)obj);
                foreach (DistributionPoint p in dist.GetDistributionPoints())
                {
                    // The cast assumes a full-name distribution point. Any other form throws, and
                    // the catch below ends the scan.
                    GeneralNames name = (GeneralNames)p.DistributionPointName.Name;
                    GeneralName[] namesLocation = name.GetNames();
                    for (int c = 0; c < namesLocation.Length; c++)
                    {
                        // URI names go to the HTTP list whatever their scheme. Directory names go
                        // to the LDAP list as a DN string.
                        if (namesLocation[c].TagNo == GeneralName.UniformResourceIdentifier)
                        {
                            DerStringBase path = (DerStringBase)namesLocation[c].Name;
                            listHTTPCRL.Add(new CRLRevocationInfo(path.GetString(), false));
                        }
                        else if (namesLocation[c].TagNo == GeneralName.DirectoryName)
                        {
                            string path = X509Name.GetInstance(namesLocation[c].Name).ToString();
                            listLDAPCRL.Add(new CRLRevocationInfo(path, true));
                        }
                    }
                }
            }
            catch (Exception) { }
        }
        private void getOCSPList()
        {
            try
            {
                Asn1Object oi = CryptoUtils.GetExtensionValue(this.certificate, X509Extensions.AuthorityInfoAccess.Id);
                if (oi == null) return;
                // The extension value is read back from its encoding as a sequence of access
                // descriptions. Each is an access method OID followed by a location.
                Stream aux = new MemoryStream(oi.GetEncoded());
                Asn1InputStream asn1Stream = new Asn1InputStream(aux);
                Asn1Sequence accessDescriptions = ((Asn1Sequence)asn1Stream.ReadObject());

                IEnumerator e = accessDescriptions.GetEnumerator();
                while (e.MoveNext())
                {
                    Asn1Sequence s = (Asn1Sequence)e.Current;
                    DerObjectIdentifier oid = (DerObjectIdentifier)s[0];
                    // 1.3.6.1.5.5.7.48.1 is id-ad-ocsp. Other access methods are ignored.
                    if (oid.Id.Equals(AccessDescription.IdADOcsp.Id))
                    {
                        //hasta aquí ya es un objeto tagged (CONTEXT SPECIFIC)
                        Asn1TaggedObject content =(Asn1TaggedObject) s[1];
                        GeneralName fullname = GeneralName.GetInstance(content);
                        string URL = DerIA5String.GetInstance(fullname.Name).GetString();
                        listOCSP.Add(new OCSPRevocationInfo(URL));
                    }
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// A revocation source supplied from outside the certificate. It is merged by getExtraList.
        /// </summary>
        public class extraList
        {
            public RevocationInfo.RevocationType type;
            public string URL;
            public extraList(RevocationInfo.RevocationType type, string URL)
            {
                this.type = type;
                this.URL = URL;
            }
        }
        /// <summary>
        /// These are flags, so the aggregation in GetRevocationInfo can combine them and test them
        /// with union and intersection.
        /// </summary>
        [Flags]
        public enum _CertificateRevocationStatus
        {
            NONE = 0x00, // Never used.
            NO_INFO = 0x01, // No revocation info available for any certs in the chain.
            INCOMPLETE_INFO = 0x02, // Some revocation info is missing for some certs in the chain.
            GOOD = 0x04,
            REVOKED = 0x08,
            TEMP_FAIL = 0x10,
            PERM_FAIL = 0x20
        }
    }
}
