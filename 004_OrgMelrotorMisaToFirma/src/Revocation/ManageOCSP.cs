using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Ocsp;
using Org.BouncyCastle.Asn1.Oiw;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Ocsp;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities;
#if FIRMA
using Org.Melrotor.MisaTo.Firma;
#endif
using Org.Melrotor.MisaTo.NortaRio;

// Shared with 002 (linked without FIRMA defined).
#if FIRMA
namespace Org.Melrotor.MisaTo.Firma.Revocation
#else
namespace Org.Melrotor.MisaTo.NortaRio.Revocation
#endif
{
    public class ManageOCSP
    {
        private static Connection conexion = new Connection();

        public OcspReq generateOcspRequest(CertID ID)
        {
            // generate the id for the certificate we are looking for
            CertificateID id = new CertificateID(ID);

            // basic request generation
            OcspReqGenerator gen = new OcspReqGenerator();

            gen.AddRequest(id);

            return gen.Generate();
        }

        public OcspReq generateOcspRequest(string hashAlg, string X509issName, string isspubKey, BigInteger serialNumber)
        {
            CertID ID = generateCertID(hashAlg, X509issName, isspubKey, serialNumber);
            return generateOcspRequest(ID);
        }

        /// <summary>
        /// Only MD5 and SHA-1 are accepted; any other name, including "SHA256", throws. Both inputs
        /// are Base64: the DER issuer name and the raw issuer public key bits.
        /// </summary>
        public CertID generateCertID(string hashAlg, string X509issName, string isspubKey, BigInteger serialNumber)
        {

            DerObjectIdentifier doi = null;
            if (hashAlg.Equals("MD5"))
            {
                doi = new DerObjectIdentifier(PkcsObjectIdentifiers.MD5.Id);
            }
            else if (hashAlg.Equals("SHA1") || hashAlg.Equals("SHA-1"))
            {
                // This OID is SHA-1; the same OID is put in the CertID, so the responder hashes
                // with the algorithm used here.
                doi = new DerObjectIdentifier(OiwObjectIdentifiers.IdSha1.Id);
            }
            if (doi == null)
            {
                throw new Exception("Only SHA1 and MD5 supported");
            }

            AlgorithmIdentifier sha1AlgoId = new AlgorithmIdentifier(doi, DerNull.Instance);
            // The name and key hashes must be built from exactly these bytes, or the responder
            // will not match the CertID to the certificate.
            byte[] issName = Convert.FromBase64String(X509issName);
            byte[] issNameHash = computeHash(issName, doi);

            Asn1OctetString issNameHashString = new DerOctetString(issNameHash);
            byte[] issKey = Convert.FromBase64String(isspubKey);
            byte[] issKeyHash = computeHash(issKey, doi);
            Asn1OctetString issKeyHashString = new DerOctetString(issKeyHash);


            DerInteger serialNumberString = new DerInteger(serialNumber);
            CertID cID = new CertID(sha1AlgoId, issNameHashString, issKeyHashString, serialNumberString);
            return cID;
        }

        private byte[] computeHash(byte[] p, DerObjectIdentifier doi)
        {
            IDigest dig = DigestUtilities.GetDigest(doi);
            dig.BlockUpdate(p, 0, p.Length);
            return DigestUtilities.DoFinal(dig);

        }


        /// <summary>
        /// Returns null when the post fails or the body is not a parseable OCSP response; the
        /// reason is recorded in ri. A 4xx status is only recorded, and parsing is still tried.
        /// </summary>
        public OcspResp obtainResponse(OcspReq request, string url, OCSPRevocationInfo ri)
        {
            //obtain response bytes
            byte[] resp = null;
            int status;
            try
            {
                status = 0;
                resp = conexion.DoPost(url, request.GetEncoded(), "application/ocsp-request", "application/ocsp-response", null, null, ref status);

                ri.serverStatus = status;

                if (status >= 400 && status < 500)
                {
                    ri.serverInfo = ServerRevocationInformation.bad_url_server;
                }

            }
            catch (Exception e)
            {
                //error => return
                ri.addExtraInfo("Connection failure: " + e.Message);
                ri.serverInfo = ServerRevocationInformation.unaccesible_server;
                return null;
            }

            try
            {
                // A null body from the connection ends up here and is reported as invalid data.
                return new OcspResp(resp);
            }
            catch (Exception e)
            {
                ri.addExtraInfo(e.Message);
                ri.serverInfo = ServerRevocationInformation.invalid_data;
            }

            return null;
        }
        /*
         * This function check if the validators that The OCSP says that are the
         * ones who signed it really did it.
         */
        private bool checkAncestorValid(BasicOcspResp resp, X509Certificate father)
        {
            // The response is accepted if it is signed by one of its embedded certificates or
            // directly by the issuer certificate. A delegated signer must also be issued by the
            // issuer and carry the OCSP signing extended key usage.
            X509Certificate[] certs = resp.GetCerts();
            bool found = false;
            X509Certificate cert = null;
            //First, search the certs contained in the response
            for (int i = 0; i < certs.Length; i++)
            {
                cert = certs[i];
                found = resp.Verify(cert.GetPublicKey());
                if (found)
                {
                    break;
                }

            }
            //If the certs are not contained, it could be in the father certificate.
            if (!found)
            {
                if (!resp.Verify(father.GetPublicKey()))
                {
                    return false;
                }
                cert = father;
            }

            //If the cert is the same that the father, we do not have to search for more.
            if (CryptoUtils.compareCerts(cert, father))
            {
                return true;
            }

            //the certificate is not father, but one "brother" of the father, or the father, or what ever
            //the remaining part is to check that it is valid. It means:
            //1) Check if the certificate is son of the father.
            //2) Check if the certificate has the proper extensions and usage needed.

            try
            {

                // Verify throws when the signature does not check, so any exception means the
                // signer was not issued by the issuer.
                cert.Verify(father.GetPublicKey());

            }
            catch (Exception)
            { //not child
                return false;
            }

            
            //Check Extended usage
            IList extUse = cert.GetExtendedKeyUsage();
            if (extUse == null)
            {
                //no extendedKeyUsage present => not available to sign OCSP
                return false;
            }

            for (int j = 0; j < extUse.Count; j++)
            {
                if (KeyPurposeID.IdKPOcspSigning.Id.Equals((string)extUse[j]))
                {
                    return true;
                }
            }

            return false;
        }




        /// <summary>
        /// Leaves ri.state UNKNOWN unless the response is successful, holds exactly one answer, its
        /// CertID matches, and its signer passes checkAncestorValid. Later checks overwrite
        /// serverInfo, so the last failure seen is the one recorded.
        /// </summary>
        public void processResponse(OcspResp r, CertificateID expectedId, string pk, string keytype, OCSPRevocationInfo ri, X509Certificate father)
        {
            ri.state = RevocationInfo._status.UNKNOWN;

            switch (r.Status)
            {
                case OcspRespStatus.Successful:
                    ri.serverInfo = ServerRevocationInformation.ok;
                    BasicOcspResp basic = (BasicOcspResp)r.GetResponseObject();
                    SingleResp[] responses = basic.Responses;

                    SingleResp response = null;
                    if (responses.Length == 0)
                    {
                        ri.addExtraInfo("There is no response");
                        ri.serverInfo = ServerRevocationInformation.invalid_data;
                    }
                    else if (responses.Length != 1)
                    {
                        ri.addExtraInfo("More than one response received");
                        ri.serverInfo = ServerRevocationInformation.invalid_data;
                    }
                    else
                    {
                        response = responses[0];
                        ri.responseIsDownloaded = true;
                        //bool check. It is only to check that the values are the corect
                        // The serial number is checked
                        if (!expectedId.SerialNumber.Equals(response.GetCertID().SerialNumber))
                        {
                            ri.addExtraInfo("Invalid Certificate ID for this response. Unexpected ID");
                            ri.serverInfo = ServerRevocationInformation.compromised_data;
                        }
                        // Only an issuer name hash mismatch returns at once; serial and key hash
                        // mismatches fall through to the serverInfo check further down.
                        bool ok = Arrays.AreEqual(expectedId.GetIssuerNameHash(), response.GetCertID().GetIssuerNameHash());
                        if (!ok)
                        {
                            ri.addExtraInfo("Invalid IssuerNameHash for this response. Unexpected Issuer Name");
                            ri.serverInfo = ServerRevocationInformation.compromised_data;
                            return;
                        }
                        ok = Arrays.AreEqual(expectedId.GetIssuerKeyHash(), response.GetCertID().GetIssuerKeyHash());
                        if (!ok)
                        {
                            ri.addExtraInfo("Invalid IssuerKeyHash for this response. Unexpected Key Hash");
                            ri.serverInfo = ServerRevocationInformation.compromised_data;

                        }
                    }

                    // Response stays null when zero or several answers came back; serverInfo is
                    // then not ok, so the method returns before certStatus is used.
                    object certStatus = response == null ? null : response.GetCertStatus();
                    ri.producedTime = basic.ProducedAt;
                    try
                    {
                        // The update times are optional; a missing value, such as a null
                        // NextUpdate, is ignored rather than failing the whole check.
                        ri.thisUpdate = response.ThisUpdate;
                    }
                    catch (Exception) { } ;
                    try
                    {
                        ri.nextUpdate = response.NextUpdate.Value;
                    }
                    catch (Exception) { };

                    if (!checkAncestorValid(basic, father))
                    {
                        ri.serverInfo = ServerRevocationInformation.compromised_data;
                    }
                    
                    // Only a fully validated response reaches the status check below; failures are
                    // still timestamped for caching.
                    if (ri.serverInfo != ServerRevocationInformation.ok)
                    {
                        ri.timeOfRevocationCached = DateTime.Now;
                        return;
                    }

                    // A good status is returned as a null object, so the reference comparison
                    // matches it.
                    if (certStatus == CertificateStatus.Good)
                    {
                        ri.state = RevocationInfo._status.GOOD;
                        ri.timeOfRevocationCached = DateTime.Now;
                        ri.data = r;
                        return;
                    }
                    else if (certStatus.GetType().Name.Equals("RevokedStatus"))
                    {
                        ri.state = RevocationInfo._status.REVOKED;
                        ri.revocationTime = ((RevokedStatus)certStatus).RevocationTime;
                        ri.timeOfRevocationCached = DateTime.Now;
                        ri.data = r;
                        return;
                    }
                    else if (certStatus.GetType().Name.Equals("UnknownStatus"))
                    {
                        ri.state = RevocationInfo._status.UNKNOWN;
                        return;
                    }

                    break;
                case OcspRespStatus.MalformedRequest:
                    ri.serverInfo = ServerRevocationInformation.compromised_data;
                    break;
                case OcspRespStatus.Unauthorized:
                    ri.serverInfo = ServerRevocationInformation.bad_authenticated_server;
                    break;
                case OcspRespStatus.TryLater:
                    ri.serverInfo = ServerRevocationInformation.overloaded_server;
                    break;
                case OcspRespStatus.SigRequired:
                    ri.serverInfo = ServerRevocationInformation.bad_authenticated_server;
                    break;
                case OcspRespStatus.InternalError:
                    ri.serverInfo = ServerRevocationInformation.server_unknown;
                    break;
                default:
                    ri.addExtraInfo("Failure OCSPRespStatus: " + r.Status.ToString());
                    ri.serverInfo = ServerRevocationInformation.server_unknown;
                    break;
            }

        }

        /// <summary>
        /// With no issuer certificate the certificate's own key is used, which fits a self-signed
        /// certificate. Returns null on any failure.
        /// </summary>
        public static CertID createCertID(X509Certificate c, X509Certificate cP)
        {
            ManageOCSP manage = new ManageOCSP();
            if (cP == null)
            {
                cP = c;
            }
            
            // obtener IssuerNameHash
            // --------------------------------------------------
                        
            try
            {
                Asn1InputStream ais = new Asn1InputStream(c.GetTbsCertificate());
                TbsCertificateStructure tcs = TbsCertificateStructure.GetInstance(ais.ReadObject());
                X509Name issName = tcs.Issuer;
                string issNameBase64 = Convert.ToBase64String(issName.GetEncoded());
                AsymmetricKeyParameter issKey = cP.GetPublicKey();
                SubjectPublicKeyInfo issKeyInfo = SubjectPublicKeyInfoFactory.CreateSubjectPublicKeyInfo(issKey);
                // The key hash covers only the public key bit string, without the algorithm
                // header, so that it matches the value the responder computes.
                byte[] issKeyBits = issKeyInfo.PublicKeyData.GetBytes();
                string issKeyBase64 = Convert.ToBase64String(issKeyBits);

                CertID cId = manage.generateCertID("SHA1", issNameBase64, issKeyBase64,c.SerialNumber);
                return cId;
            }
            catch (Exception)
            {
            }

            return null;
        }

    }
}
