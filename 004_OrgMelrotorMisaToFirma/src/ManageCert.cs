/*
 * Builds and checks the certification chain of one signing certificate and turns that chain and
 * its revocation data into CMS attributes for signatures. The certificate is set in both .NET and
 * BouncyCastle form. BuildChain runs the .NET X509Chain and stores each element as a
 * CertificateInfo, with the signer at index 0 and its parent next to it. It then records chain
 * problems, validity at a reference time, and later revocation results in one shared set of flags,
 * where each group of flags is cleared and rebuilt only by its own method. The expected order is
 * SetCertificate, optionally SetTimeReference, BuildChain, GetRevocation4Chain, and then the
 * attribute getters (certificateRefs, revocationRefs, certificateValues, revocationValues, the PDF
 * revocationInfoArchival and a signed revocation attribute).
 */
using System;
using System.Collections.Generic;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Ocsp;
using Org.Melrotor.MisaTo.Firma.Revocation;
using Org.Melrotor.MisaTo.PluginBase;
using Org.BouncyCastle.Asn1.Cms;
using Attribute = Org.BouncyCastle.Asn1.Cms.Attribute;
namespace Org.Melrotor.MisaTo.Firma
{
    /// <summary>
    /// Gestiona la cadena de certificación de un certificado y su información de revocación.
    /// </summary>
    public class ManageCert
    {
        /// <summary>
        /// BouncyCastle form of the certificate to build from; ResetChain clears it, and BuildChain
        /// refuses to run while it is null, although the chain itself is built from certificateMS.
        /// </summary>
        private X509Certificate certificate = null;
        /// <summary>
        /// .NET form passed to X509Chain.Build; ResetChain does not clear it, only SetCertificate
        /// replaces it.
        /// </summary>
        private System.Security.Cryptography.X509Certificates.X509Certificate2 certificateMS = null;

        /// <summary>
        /// Set only after BuildChain got at least one element; chainFlags, RefreshCertOfflineStatus
        /// and GetRevocation4Chain throw while it is false.
        /// </summary>
        private bool chainIsLoaded = false;             // Verdadero si la cadena se cargó
        private CertificateInfo[] chain = null;
        /// <summary>
        /// One-shot marker: BuildChain uses timeReference only if this is true and then sets it
        /// back to false, so a reference time applies to the next build only.
        /// </summary>
        private bool isTimeReferenceSet = false;
        private DateTime timeReference;

        /// <summary>
        /// Starts with no chain and no flags, so GetChain returns null until BuildChain succeeds.
        /// </summary>
        public ManageCert()
        {
            ResetChain();
        }

        /// <summary>
        /// Returns the stored array itself, signer first, or null before a successful build.
        /// </summary>
        public CertificateInfo[] GetChain()
        {
            return chain;
        }

        /// <summary>
        /// Copies out the BouncyCastle certificates in chain order, index 0 being the signer;
        /// returns null both before a build and for an empty chain.
        /// </summary>
        public X509Certificate[] GetSimpleChain()
        {
            if (chain == null || chain.Length == 0)
                return null;
            X509Certificate[] temp = new X509Certificate[chain.Length];
            for (int i = 0; i < chain.Length; i++)
                temp[i] = chain[i].certificate;
            return temp;
        }

        /// <summary>
        /// Element 0 is always the signer because BuildChain keeps the order of the .NET chain
        /// elements.
        /// </summary>
        public CertificateInfo GetCertificate()
        {
            if (chain == null || chain.Length == 0)
                return null;
            return chain[0];
        }

        /// <summary>
        /// Needs a built chain, since GetCertificate returns null when there is none and its
        /// certificate is read directly.
        /// </summary>
        public X509Certificate GetCertificateBC()
        {
            return GetCertificate().certificate;
        }

        /// <summary>
        /// Only element 0 is given the .NET certificate by BuildChain, so this reads the signer and
        /// needs a built chain.
        /// </summary>
        public System.Security.Cryptography.X509Certificates.X509Certificate2 GetCertificateMS()
        {
            return chain[0].certificateMS;
        }

        /// <summary>
        /// Reset comes first so that an old chain, its loaded marker and its flags never stay
        /// attached to the new certificate.
        /// </summary>
        public void SetCertificate(System.Security.Cryptography.X509Certificates.X509Certificate2 certificate)
        {
            ResetChain();
            this.certificateMS = certificate;
            this.certificate = CryptoUtils.X509_MS2BC(certificate);
        }

        /// <summary>
        /// Converts to the .NET form and delegates, so both fields end up derived from the
        /// converted certificate.
        /// </summary>
        public void SetCertificate(X509Certificate certificate)
        {
            SetCertificate(CryptoUtils.X509_BC2MS(certificate));
        }

        /// <summary>
        /// Takes effect at the next BuildChain only, which consumes the marker set here.
        /// </summary>
        public void SetTimeReference(DateTime reference)
        {
            this.timeReference = reference;
            isTimeReferenceSet = true;
        }

        /// <summary>
        /// Leaves certificateMS and any pending time reference untouched; only the chain state and
        /// flags start again.
        /// </summary>
        private void ResetChain()
        {
            certificate = null;
            chainIsLoaded = false;
            chain = null;
            _chainFlags.set(_ChainFlagsEnum.NONE);
        }

        /// <summary>
        /// Bit 0 is unused, NOT_TIME_VALID starts at bit 1. ALL_OFFLINE is (1 &lt;&lt; 12) - 1,
        /// bits 0 to 11, which covers every flag from NOT_TIME_VALID to CERT_PURPOSE_INVALID; the
        /// revocation flags sit at bits 18 to 27, and ALL, (1 &lt;&lt; 30) - 1, covers bits 0 to
        /// 29.
        /// </summary>
        [Flags]
        public enum _ChainFlagsEnum
        {
            NONE = 0,
            NOT_TIME_VALID = 1 << 1,   // Algún certificado de la cadena no es válido temporalmente
            CERT_SELF_SIGNED = 1 << 2,      // El certificado del firmante está autofirmado
            UNTRUSTED_ROOT = 1 << 3,      // La raíz de la cadena no es de confianza
            PARTIAL_CHAIN = 1 << 4,      // La cadena no es entera
            NOT_SIGNATURE_VALID = 1 << 5,      // Al menos una firma es inválida

            CERT_NOT_YET_VALID = 1 << 9,    // El certificado del firmante aún no es válido
            CERT_EXPIRED = 1 << 10,   // El certificado del firmante ha caducado
            CERT_PURPOSE_INVALID = 1 << 11,   // El certificado del firmante no es válido para firmar
            ALL_OFFLINE = (1 << 12) - 1,// No necesita conexión a red


            OTHER_NO_REV_INFO = 1 << 18,      // Otro certificado de la cadena no tiene información de revocación
            OTHER_INCOMPLETE_REV_INFO = 1 << 19,      // Otro certificado de la cadena tiene información de revocación incompleta
            OTHER_REVOKED = 1 << 20,      // La revocación indica que otro certificado está revocado
            OTHER_TEMP_FAIL = 1 << 21,      // Error temporal en otro certificado
            OTHER_PERM_FAIL = 1 << 22,      // Error permanente en otro certificado

            CERT_REV_NO_INFO = 1 << 23,      // El certificado del firmante no tiene información de revocación
            CERT_REV_INCOMPLETE_INFO = 1 << 24,      // El certificado del firmante tiene información de revocación incompleta
            CERT_REVOKED = 1 << 25,      // La revocación indica que esta revocado
            CERT_TEMP_FAIL = 1 << 26,      // Error temporal en el certificado
            CERT_PERM_FAIL = 1 << 27,      // Error permanente en el certificado

            ALL = (1 << 30) - 1,
        }
        /// <summary>
        /// Shared status of the chain. BuildChain sets the signature, root and partial-chain flags,
        /// RefreshCertOfflineStatus the time, self-signed and purpose flags, and
        /// GetRevocation4Chain the revocation flags, each method deleting only its own group before
        /// adding.
        /// </summary>
        private EnumFlags<_ChainFlagsEnum> _chainFlags = new EnumFlags<_ChainFlagsEnum>();
        /// <summary>
        /// Guarded so callers cannot read flags of a chain that was never built, since after
        /// ResetChain the set is only NONE.
        /// </summary>
        public EnumFlags<_ChainFlagsEnum> chainFlags
        {
            get
            {
                if (!chainIsLoaded)
                    throw new Exception("Se intentó ver el estado de la cadena antes de cargarla");
                return _chainFlags;
            }
        }

        /// <summary>
        /// Builds the chain at the reference time, or at the current local time when none was set,
        /// and fills chain, chainIsLoaded and the offline flags.
        /// </summary>
        public void BuildChain()
        {
            if (!isTimeReferenceSet)
                timeReference = DateTime.Now;
            // Cleared here so that a later build without a new SetTimeReference falls back to the
            // current time.
            isTimeReferenceSet = false;

            // The false argument makes the chain use the current user context rather than the
            // machine context.
            System.Security.Cryptography.X509Certificates.X509Chain msChain = new System.Security.Cryptography.X509Certificates.X509Chain(false);
            if (certificate == null)
                throw new Exception("No se estableció el certificado de la cadena");

            // AllFlags turns on every ignore option; the return value of Build is not examined in
            // any case, and the problems are read from ChainStatus below.
            msChain.ChainPolicy.VerificationFlags = System.Security.Cryptography.X509Certificates.X509VerificationFlags.AllFlags;
            // Windows does not check revocation here; revocation is fetched per element by
            // GetRevocation4Chain and mapped to flags there.
            msChain.ChainPolicy.RevocationMode = System.Security.Cryptography.X509Certificates.X509RevocationMode.NoCheck;
            msChain.ChainPolicy.RevocationFlag = System.Security.Cryptography.X509Certificates.X509RevocationFlag.EndCertificateOnly;
            // Five seconds is the limit for any URL retrieval the build does.
            msChain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan(0, 0, 5);

            // The chain is built from the .NET certificate, and its elements are read back below.
            msChain.Build(certificateMS);

            // Every build clears all flags, also one whose chain has no status, before the known
            // ones are added. Only signature, untrusted-root and partial-chain statuses are kept.
            // Time validity is recomputed by RefreshCertOfflineStatus against the reference time
            // rather than taken from Windows.
            _chainFlags.set(_ChainFlagsEnum.NONE);
            if (msChain.ChainStatus.Length > 0)     // Algo malo ha pasado en la cadena!!!
            {

                for (int i = 0; i < msChain.ChainStatus.Length; i++)
                {
                    // Statuses are matched by their enum name; any status other than the three
                    // below, such as a time problem, adds no flag here.
                    String status = msChain.ChainStatus[i].Status.ToString();
                    switch (status)
                    {
                        // Cadena con alguna firma inválida
                        case "NotSignatureValid": _chainFlags.add(_ChainFlagsEnum.NOT_SIGNATURE_VALID); break;
                        // El ROOT de la cadena no está en la caja de confianza
                        case "UntrustedRoot": _chainFlags.add(_ChainFlagsEnum.UNTRUSTED_ROOT); break;
                        // Cuando la cadena está mal construida
                        case "PartialChain": _chainFlags.add(_ChainFlagsEnum.PARTIAL_CHAIN); break;
                    }
                }
            }

            if (msChain.ChainElements.Count > 0)    // El código nativo pudo contruir la cadena
            {
                // The array keeps the order of the .NET elements: signer at 0, then each issuer,
                // ending with the last certificate the build found.
                chain = new CertificateInfo[msChain.ChainElements.Count];
                for (int i = 0; i < msChain.ChainElements.Count; i++)
                {
                    X509Certificate parent;
                    // Each element's parent is the next element. The last one is its own parent
                    // only when it is self-signed, otherwise its parent is null; with three
                    // elements, 0 gets 1, 1 gets 2, and 2 gets itself or null.
                    if (i + 1 < msChain.ChainElements.Count)
                        parent = CryptoUtils.X509_MS2BC(msChain.ChainElements[i + 1].Certificate);
                    else    // Es el raíz, quizás es autofirmado quizás no.
                    {
                        X509Certificate tempCert = CryptoUtils.X509_MS2BC(msChain.ChainElements[i].Certificate);
                        if(CryptoUtils.isSelfSigned(tempCert))
                            parent = tempCert;
                        else
                            parent = null;
                    }
                    
                    // Converted again on its own even when the same certificate was converted as
                    // the previous element's parent.
                    X509Certificate actual= CryptoUtils.X509_MS2BC(msChain.ChainElements[i].Certificate);
                    
                    
                    CertificateInfo newElement;
                    // Only the signer's CertificateInfo receives the .NET certificate, which
                    // GetCertificateMS depends on.
                    if(i == 0)
                        newElement = new CertificateInfo(actual, parent,msChain.ChainElements[i].Certificate);
                    else
                        newElement = new CertificateInfo(actual, parent);

                    
                    chain[i] = newElement;
                }
                // Must be set before RefreshCertOfflineStatus, which throws on an unloaded chain.
                chainIsLoaded = true;

                RefreshCertOfflineStatus(timeReference);
            }
            else
                throw new Exception("A pesar de pasarnos un certificado, .NET no ha sido capaz de construir NADA");
            
        }

        /// <summary>
        /// Can be called again with another time to re-rate the chain; it deletes only its five
        /// flags, so the build statuses and revocation flags stay as they were.
        /// </summary>
        public void RefreshCertOfflineStatus(DateTime refTime)
        {
            if (!chainIsLoaded)
                throw new Exception("No se puede obtener la revocación de una cadena inexistente");

            _chainFlags.delete(_ChainFlagsEnum.NOT_TIME_VALID | _ChainFlagsEnum.CERT_SELF_SIGNED | _ChainFlagsEnum.CERT_NOT_YET_VALID | _ChainFlagsEnum.CERT_EXPIRED | _ChainFlagsEnum.CERT_PURPOSE_INVALID);

            for (int i = 0; i < chain.Length; i++)
            {
                CertificateInfo certInfo = chain[i];
                // Each element recomputes its own validity at refTime before its flags are read.
                certInfo.RefreshValidity(refTime);
                // For the signer each validity problem keeps its own flag. For every other
                // element, not-yet-valid or expired both become the single NOT_TIME_VALID, and an
                // invalid purpose is not reported; an expired intermediate sets NOT_TIME_VALID,
                // not CERT_EXPIRED.
                if (i == 0) // El firmante:
                {
                    if (certInfo.certValidity.checkFlag(CertificateInfo._CertValidity.CERT_NOT_YET_VALID))
                        _chainFlags.add(_ChainFlagsEnum.CERT_NOT_YET_VALID);
                    if (certInfo.certValidity.checkFlag(CertificateInfo._CertValidity.CERT_EXPIRED))
                        _chainFlags.add(_ChainFlagsEnum.CERT_EXPIRED);
                    if (certInfo.certValidity.checkFlag(CertificateInfo._CertValidity.CERT_PURPOSE_INVALID))
                        _chainFlags.add(_ChainFlagsEnum.CERT_PURPOSE_INVALID);
                    // Self-signed is flagged for the signer only; a self-signed root further up
                    // adds nothing.
                    if (certInfo.isSelfSigned())
                        _chainFlags.add(_ChainFlagsEnum.CERT_SELF_SIGNED);
                }
                else
                    if (certInfo.certValidity.checkFlag(CertificateInfo._CertValidity.CERT_NOT_YET_VALID) || certInfo.certValidity.checkFlag(CertificateInfo._CertValidity.CERT_EXPIRED))
                        _chainFlags.add(_ChainFlagsEnum.NOT_TIME_VALID);
            }
        }

        /// <summary>
        /// Uses false for updateTempFail, which is handed unchanged to every element's
        /// GetRevocationInfo.
        /// </summary>
        public void GetRevocation4Chain()
        {
            GetRevocation4Chain(false);
        }

        public void GetRevocation4Chain(bool updateTempFail)
        {
            if (!chainIsLoaded)
                throw new Exception("No se puede obtener la revocación de una cadena inexistente");

            // Every element fetches or updates its revocation data first; the flags are then
            // rebuilt from the statuses each element stored.
            for (int i = 0; i < chain.Length; i++)
                chain[i].GetRevocationInfo(updateTempFail);

            // Deletes exactly the ten revocation flags, so flags from the build and the offline
            // check stay in place.
            _chainFlags.delete(_ChainFlagsEnum.OTHER_NO_REV_INFO | _ChainFlagsEnum.OTHER_INCOMPLETE_REV_INFO | _ChainFlagsEnum.OTHER_REVOKED | _ChainFlagsEnum.OTHER_TEMP_FAIL | _ChainFlagsEnum.OTHER_PERM_FAIL | _ChainFlagsEnum.CERT_REV_NO_INFO | _ChainFlagsEnum.CERT_REV_INCOMPLETE_INFO | _ChainFlagsEnum.CERT_REVOKED | _ChainFlagsEnum.CERT_TEMP_FAIL | _ChainFlagsEnum.CERT_PERM_FAIL);

            for (int i = 0; i < chain.Length; i++)  // Examinar toda la cadena
            {
                // The status is itself a flag set, so one element can add several chain flags;
                // status values without a case here add nothing.
                EnumFlags<CertificateInfo._CertificateRevocationStatus> status = chain[i].certificateRevocationStatus;
                // The signer's results go to the CERT_ flags. Results from all other elements are
                // merged into the OTHER_ flags, so one revoked intermediate sets OTHER_REVOKED
                // whatever its position.
                if (i == 0) // El firmante, POSIIBILIDAD 1
                    foreach (CertificateInfo._CertificateRevocationStatus flag in status)
                        switch (flag)
                        {
                            case CertificateInfo._CertificateRevocationStatus.NO_INFO:
                                _chainFlags.add(_ChainFlagsEnum.CERT_REV_NO_INFO);
                                break;
                            case CertificateInfo._CertificateRevocationStatus.INCOMPLETE_INFO:
                                _chainFlags.add(_ChainFlagsEnum.CERT_REV_INCOMPLETE_INFO);
                                break;
                            case CertificateInfo._CertificateRevocationStatus.REVOKED:
                                _chainFlags.add(_ChainFlagsEnum.CERT_REVOKED);
                                break;
                            case CertificateInfo._CertificateRevocationStatus.TEMP_FAIL:
                                _chainFlags.add(_ChainFlagsEnum.CERT_TEMP_FAIL);
                                break;
                            case CertificateInfo._CertificateRevocationStatus.PERM_FAIL:
                                _chainFlags.add(_ChainFlagsEnum.CERT_PERM_FAIL);
                                break;
                        }
                else  // POSIBILIDAD 2
                    foreach (CertificateInfo._CertificateRevocationStatus flag in status)
                        switch (flag)
                        {
                            case CertificateInfo._CertificateRevocationStatus.NO_INFO:
                                _chainFlags.add(_ChainFlagsEnum.OTHER_NO_REV_INFO);
                                break;
                            case CertificateInfo._CertificateRevocationStatus.INCOMPLETE_INFO:
                                _chainFlags.add(_ChainFlagsEnum.OTHER_INCOMPLETE_REV_INFO);
                                break;
                            case CertificateInfo._CertificateRevocationStatus.REVOKED:
                                _chainFlags.add(_ChainFlagsEnum.OTHER_REVOKED);
                                break;
                            case CertificateInfo._CertificateRevocationStatus.TEMP_FAIL:
                                _chainFlags.add(_ChainFlagsEnum.OTHER_TEMP_FAIL);
                                break;
                            case CertificateInfo._CertificateRevocationStatus.PERM_FAIL:
                                _chainFlags.add(_ChainFlagsEnum.OTHER_PERM_FAIL);
                                break;
                        }
            }
        }


        /// <summary>
        /// Calcula los bytes empleados por recursos de revocación y los devuelve.
        /// No calcula links a OCSP, sólo CRLs y OCSP incrustadas
        /// </summary>
        /// <returns>Los bytes de revocación embebidos en la cadena</returns>
        internal int GetTotalRevocationSize()
        {
            // Sums the DER size of embedded CRL/OCSP data. Where an element has none, the size of
            // its MelrotorRevValue encoding is counted instead. The chain must be loaded, otherwise
            // chain.Length throws.
            int len = 0;
            for (int i = 0; i < chain.Length; i++)
            {
                if (chain[i] != null)
                {
                    // An element without fetched data is counted by the encoded size of a
                    // MelrotorRevValue built from it; unlike GetMelrotorRevInfoSigned,
                    // addAllServers is not called on it before encoding.
                    if (chain[i].mainRevocationObject == null || chain[i].mainRevocationObject.data == null)
                    {
                        MelrotorRevValue temporal = new MelrotorRevValue(chain[i]);
                        if (temporal != null)
                            len += temporal.GetEncoded().Length;
                    }
                    else
                    {
                        // Data of a type other than OcspResp or X509Crl adds nothing to the total.
                        Object temp = chain[i].mainRevocationObject.data;
                        if (temp is OcspResp)
                            len += ((OcspResp)temp).GetEncoded().Length;
                        else if (temp is X509Crl)
                            len += ((X509Crl)temp).GetEncoded().Length;
                    }
                }
            }
            return len;
        }

        /// <summary>
        /// Sums the DER sizes of all certificates, signer included; the chain must be loaded or
        /// chain.Length throws.
        /// </summary>
        internal int GetChainLength()
        {
            int len = 0;
            for (int i = 0; i < chain.Length; i++)
            {
                len += chain[i].certificate.GetEncoded().Length;
            }
            return len;
        }

        /// <summary>
        /// Obtiene la información de revocación firmada
        /// </summary>
        /// <returns>Atributo DER con la extensión de revocación</returns>
        public Attribute GetMelrotorRevInfoSigned()
        {
            // Only null is rejected; an empty chain gives an attribute holding an empty sequence.
            if (chain == null)
                throw new Exception("No existe cadena");
            // Builds one SEQUENCE { OtherCertID, MelrotorRevValue } per element, signer included,
            // in chain order. The certificate is identified by a SHA-1 hash with an explicit
            // algorithm identifier.
            Org.BouncyCastle.Asn1.Asn1EncodableVector vect = new Org.BouncyCastle.Asn1.Asn1EncodableVector();
            CertificateInfo[] certChain = chain;
            for (int i = 0; i < certChain.Length; i++)
            {
                // Each element is identified by a SHA-1 hash over its DER encoding.
                digest digestHash = new digest(certChain[i].certificate.GetEncoded(), "SHA1");

                Org.BouncyCastle.Asn1.Esf.OtherHashAlgAndValue otherHashAlg = new Org.BouncyCastle.Asn1.Esf.OtherHashAlgAndValue(
                    new Org.BouncyCastle.Asn1.X509.AlgorithmIdentifier(new Org.BouncyCastle.Asn1.DerObjectIdentifier(CryptoUtils.getDigestOid("SHA-1"))),
                    new Org.BouncyCastle.Asn1.DerOctetString(digestHash.hash));
                Org.BouncyCastle.Asn1.Esf.OtherHash otherHash = new Org.BouncyCastle.Asn1.Esf.OtherHash(otherHashAlg);
                Org.BouncyCastle.Asn1.Esf.OtherCertID certID = new Org.BouncyCastle.Asn1.Esf.OtherCertID(otherHash);

                Org.Melrotor.MisaTo.Firma.Revocation.MelrotorRevValue revValue = new Org.Melrotor.MisaTo.Firma.Revocation.MelrotorRevValue(certChain[i]);
                // Servers are added before encoding, so this value carries more than the one whose
                // size GetTotalRevocationSize counts.
                revValue.addAllServers();
                Asn1EncodableVector pair = new Asn1EncodableVector();
                // The pair order is fixed: certificate identifier first, revocation value second.
                pair.Add(new Asn1Encodable[2] { certID, revValue });
                vect.Add(new Asn1Encodable[1] { new DerSequence(pair).ToAsn1Object() });

            }
            DerObjectIdentifier objectIdentifier = CryptoUtils.OID.getDOI("melrotorRevInfoSigned");
            // The attribute holds a single value, the sequence of all pairs.
            return new Attribute(objectIdentifier, new DerSet(new Asn1Encodable[1] { new DerSequence(vect) }));
        }


        /// <summary>
        /// Devuelve atributo revocationInfo de PDF
        /// </summary>
        /// <param name="crlVals"></param>
        /// <param name="ocspVals"></param>
        /// <param name="otherVals"> </param>
        /// <returns></returns>
        public static Attribute createAttrPDF(List<X509Crl> crlVals, List<OcspResp> ocspVals, List<Org.BouncyCastle.Asn1.Esf.OtherRevVals> otherVals)
        {
            // Builds the revocationInfoArchival value: a SEQUENCE of explicitly tagged entries,
            // [0] CRLs, [1] OCSP responses and [2] other values. A null list leaves its entry out,
            // while an empty list still writes an empty tagged sequence. Any exception is logged
            // and turns into a null result.
            try
            {
                DerTaggedObject derObject4OCSP = null;
                DerTaggedObject derObject4CRLs = null;
                DerTaggedObject derObject4OthersVals = null;

                if (ocspVals != null)
                {
                    //
                    // add the OCSPResponses
                    //

                    Asn1Encodable[] derEncodables = new Asn1Encodable[ocspVals.Count];

                    for (int i = 0; i < ocspVals.Count; ++i)
                    {
                        OcspResp resp = ocspVals[i];
                        // Each object is encoded and parsed back into an ASN.1 object so it can be
                        // placed in the DER sequence.
                        derEncodables[i] = Asn1Object.FromByteArray(resp.GetEncoded());
                    }

                    DerSequence seq = new DerSequence(derEncodables);
                    // OCSP responses go under tag 1.
                    derObject4OCSP = new DerTaggedObject(1, seq);
                }

                if (crlVals != null)
                {
                    //
                    // add the CrlObjects
                    //

                    Asn1Encodable[] derEncodables = new Asn1Encodable[crlVals.Count];

                    for (int i = 0; i < crlVals.Count; ++i)
                    {
                        X509Crl crlVal = crlVals[i];
                        derEncodables[i] = Asn1Object.FromByteArray(crlVal.GetEncoded());
                    }

                    DerSequence seq = new DerSequence(derEncodables);
                    // CRLs go under tag 0.
                    derObject4CRLs = new DerTaggedObject(0, seq);
                }

                if (otherVals != null)
                {
                    //
                    // add the OtherRevVals
                    //

                    Asn1Encodable[] derEncodables = new Asn1Encodable[otherVals.Count];

                    for (int i = 0; i < otherVals.Count; ++i)
                    {
                        Org.BouncyCastle.Asn1.Esf.OtherRevVals otherVal = otherVals[i];
                        derEncodables[i] = Asn1Object.FromByteArray(otherVal.GetEncoded());
                    }

                    DerSequence seq = new DerSequence(derEncodables);
                    // Other revocation values go under tag 2.
                    derObject4OthersVals = new DerTaggedObject(2, seq);
                }

                // Entries are added in tag order 0, 1, 2, regardless of the order in which they
                // were built above.
                Asn1EncodableVector allSequences = new Asn1EncodableVector();
                if (derObject4CRLs != null)
                    allSequences.Add(new Asn1Encodable[] { derObject4CRLs });
                if (derObject4OCSP != null)
                    allSequences.Add(new Asn1Encodable[] { derObject4OCSP });
                if (derObject4OthersVals != null)
                    allSequences.Add(new Asn1Encodable[] { derObject4OthersVals });

                DerSequence revocationInfo = new DerSequence(allSequences);
                // The value set holds one element, the sequence of tagged entries.
                return new Attribute(CryptoUtils.OID.getDOI("revocationInfoArchival"), new DerSet(new Asn1Encodable[] { revocationInfo.ToAsn1Object() }));
            }
            catch (Exception e)
            {
                // Failures are only logged; callers see null and must handle a missing attribute.
                PluginConnect.Log("Fallo creando atributo PDF ASN1: " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// Devuelve el atributo de revocación añadiendo a la firma un atributo de información de revocación en formato PDF
        /// </summary>
        /// <returns></returns>
        public Attribute GetPDFSignedAttribute()
        {
            try
            {
                List<X509Crl> crlVals = new List<X509Crl>();
                List<OcspResp> ocspVals = new List<OcspResp>();
                List<Org.BouncyCastle.Asn1.Esf.OtherRevVals> otherVals = new List<Org.BouncyCastle.Asn1.Esf.OtherRevVals>();
                // The loop stops before the last element, so the final certificate of the chain is
                // never included; a chain of three gives elements 0 and 1, and a one-element chain
                // gives no values at all.
                for (int i = 0; i < chain.Length - 1; i++)               // Añadir CAs
                {
                    CertificateInfo ci = chain[i];
                    RevocationInfo ri = ci.mainRevocationObject;
                    if (ri != null && ri.data != null)
                    {
                        // Data of any type other than CRL or OCSP is dropped without adding an
                        // entry.
                        switch (ri.type)
                        {
                            case RevocationInfo.RevocationType.CRL:
                                crlVals.Add((X509Crl)ri.data);
                                break;
                            case RevocationInfo.RevocationType.OCSP:
                                ocspVals.Add((OcspResp)ri.data);
                                break;
                        }
                    }
                    else
                    {
                        // Elements without fetched data are written as a MelrotorRevValuePdf,
                        // built from the element and its certificate, inside an OtherRevVals under
                        // the melrotorRevInfoPDFSigned OID.
                        MelrotorRevValue temporal = new MelrotorRevValue(ci);
                        MelrotorRevValuePdf melrotorRevVals = new MelrotorRevValuePdf(temporal, chain[i].certificate);

                        DerObjectIdentifier oid = CryptoUtils.OID.getDOI("melrotorRevInfoPDFSigned");
                        otherVals.Add(new Org.BouncyCastle.Asn1.Esf.OtherRevVals(oid, melrotorRevVals.ToAsn1Object()));
                    }
                }

                // Empty lists become null so createAttrPDF leaves out their tagged entry instead
                // of writing an empty sequence.
                if (crlVals.Count == 0)
                    crlVals = null;
                if (ocspVals.Count == 0)
                    ocspVals = null;
                if (otherVals.Count == 0)
                    otherVals = null;
                Attribute pdfAttr = createAttrPDF(crlVals, ocspVals, otherVals);
                // createAttrPDF has already logged its own error; this adds a second log line and
                // passes null on.
                if (pdfAttr == null)
                {
                    PluginConnect.Log("No se creó el atributo PDF revocationInfo");
                    return null;
                }

                return pdfAttr;
            }
            catch (Exception e)
            {
                PluginConnect.Log("Fallo al añadir la revocacion a la firma PDF: " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// Obtiene el atributo CAdES de certificateRefs
        /// </summary>
        /// <returns>Atributo DER con certificateRefs</returns>
        public Attribute GetCertificateRefs()
        {
            try
            {
                // Sized chain.Length - 1 because the signer is left out; a one-element chain gives
                // an empty reference list.
                Org.BouncyCastle.Asn1.Esf.OtherCertID[] otherCerts = new Org.BouncyCastle.Asn1.Esf.OtherCertID[chain.Length - 1]; // Sin el certificado del firmante
                for (int i = 1; i < chain.Length; i++)
                {
                    digest digestHash = new digest(chain[i].certificate.GetEncoded(), "SHA1");

                    // Unlike GetMelrotorRevInfoSigned, the hash is stored without an algorithm
                    // identifier, the plain form that CAdES reads as SHA-1.
                    Org.BouncyCastle.Asn1.Esf.OtherHash otherHash = new Org.BouncyCastle.Asn1.Esf.OtherHash(digestHash.hash);
                    otherCerts[i - 1] = new Org.BouncyCastle.Asn1.Esf.OtherCertID(otherHash);
                }
                Org.BouncyCastle.Asn1.Esf.CompleteCertificateRefs listaDeRefsCert = new Org.BouncyCastle.Asn1.Esf.CompleteCertificateRefs(otherCerts);
                return new Attribute(CryptoUtils.OID.getDOI("certificateRefs"), new DerSet(listaDeRefsCert.ToAsn1Object()));
            }
            catch (Exception)
            {
                // Any failure, including a chain that is not loaded, yields null without logging.
                return null;
            }


        }

        /// <summary>
        /// Obtiene los atributos CAdES de revocationRefs
        /// </summary>
        /// <returns>Atributo DER con revocationRefs</returns>
        public Attribute GetRevocationRefs()
        {
            try
            {

                // One CrlOcspRef per element, signer included, in chain order.
                List<Org.BouncyCastle.Asn1.Esf.CrlOcspRef> crlOcspRefs = new List<Org.BouncyCastle.Asn1.Esf.CrlOcspRef>();
                for (int i = 0; i < chain.Length; i++)
                {
                    digest digestHash = new digest(chain[i].certificate.GetEncoded(), "SHA1");
                    RevocationInfo ri = chain[i].mainRevocationObject;
                    Org.BouncyCastle.Asn1.Esf.OcspListID ocspListID = null;
                    Org.BouncyCastle.Asn1.Esf.CrlListID crlListID = null;
                    Org.BouncyCastle.Asn1.Esf.OtherRevRefs otherObject = null;
                    
                    // At most one of the three references is set per element. Data of a type
                    // without a case leaves all three null, and the ref is still added.
                    if (ri != null && ri.data != null)
                    {
                        Object resp = ri.data;
                        switch (ri.type)
                        {
                            case RevocationInfo.RevocationType.OCSP:
                                OcspResp ocspResp = (OcspResp)resp;
                                BasicOcspResp basicOcspResp = (BasicOcspResp)ocspResp.GetResponseObject();
                                // The OCSP reference names the responder and production time of
                                // the basic response, and the hash covers the basic response
                                // encoding, not the whole OcspResp.
                                Org.BouncyCastle.Asn1.Esf.OcspIdentifier ocspIdentifier = new Org.BouncyCastle.Asn1.Esf.OcspIdentifier(basicOcspResp.ResponderId.ToAsn1Object(), basicOcspResp.ProducedAt);
                                digest ocspDigest = new digest(basicOcspResp.GetEncoded(), "SHA1");
                                Org.BouncyCastle.Asn1.Esf.OtherHash ocspHash = new Org.BouncyCastle.Asn1.Esf.OtherHash(ocspDigest.hash);

                                Org.BouncyCastle.Asn1.Esf.OcspResponsesID ocspID = new Org.BouncyCastle.Asn1.Esf.OcspResponsesID(ocspIdentifier, ocspHash);
                                ocspListID = new Org.BouncyCastle.Asn1.Esf.OcspListID(ocspID);
                                break;

                            case RevocationInfo.RevocationType.CRL:
                                X509Crl certList = (X509Crl)resp;
                                // The CRL reference names the issuer and thisUpdate, and the hash
                                // covers the full CRL encoding.
                                Org.BouncyCastle.Asn1.Esf.CrlIdentifier crlIdentifier = new Org.BouncyCastle.Asn1.Esf.CrlIdentifier(certList.IssuerDN, certList.ThisUpdate);

                                digest crlDigest = new digest(certList.GetEncoded(), "SHA1");
                                Org.BouncyCastle.Asn1.Esf.OtherHash crlHash = new Org.BouncyCastle.Asn1.Esf.OtherHash(crlDigest.hash);

                                Org.BouncyCastle.Asn1.Esf.CrlValidatedID crlValID = new Org.BouncyCastle.Asn1.Esf.CrlValidatedID(crlHash, crlIdentifier);
                                crlListID = new Org.BouncyCastle.Asn1.Esf.CrlListID(crlValID);
                                break;
                        }
                    }else{
                        // Elements with no fetched data are referenced through an MelrotorRevRef
                        // built from all of their servers.
                        MelrotorRevValue melrotorRev = new MelrotorRevValue(chain[i]);
                        melrotorRev.addAllServers();
                        MelrotorRevRef melrotorRr = new MelrotorRevRef(melrotorRev);
                        DerObjectIdentifier oid = CryptoUtils.OID.getDOI("melrotorRevocationRef");
                        otherObject = new Org.BouncyCastle.Asn1.Esf.OtherRevRefs(oid, melrotorRr.ToAsn1Object());
                    }
                    crlOcspRefs.Add(new Org.BouncyCastle.Asn1.Esf.CrlOcspRef(crlListID, ocspListID, otherObject));
                }
                Org.BouncyCastle.Asn1.Esf.CompleteRevocationRefs revRefs = new Org.BouncyCastle.Asn1.Esf.CompleteRevocationRefs(crlOcspRefs);
                // A single-valued attribute holding the complete list of references.
                return new Attribute(CryptoUtils.OID.getDOI("revocationRefs"), new DerSet(revRefs.ToAsn1Object()));
            }
            catch (Exception)
            {
                return null;
            }
        }


        /// <summary>
        /// Obtiene el atributo CAdES de certificateValues
        /// </summary>
        /// <returns>Atributo DER con certificateValues</returns>
        public Attribute GetCertificateValues()
        {
            try
            {
                // Every certificate, signer included, in chain order; each is taken as its ASN.1
                // structure.
                X509CertificateStructure[] certs = new X509CertificateStructure[chain.Length];
                for (int i = 0; i < chain.Length; i++)
                {
                    certs[i] = chain[i].certificate.CertificateStructure;
                }
                Org.BouncyCastle.Asn1.Esf.CertificateValues valoresDeCertificado = new Org.BouncyCastle.Asn1.Esf.CertificateValues(certs);
                return new Attribute(CryptoUtils.OID.getDOI("certificateValues"), new DerSet(valoresDeCertificado.ToAsn1Object()));
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Obtiene el atributo CAdES de revocationValues
        /// </summary>
        /// <returns>Atributo DER con revocationValues</returns>
        public Attribute GetRevocationValues()
        {
	        try
	        {
		        List<Org.BouncyCastle.Asn1.X509.CertificateList> crlVals = new List<Org.BouncyCastle.Asn1.X509.CertificateList>() ;
		        List<Org.BouncyCastle.Asn1.Ocsp.BasicOcspResponse> ocspVals = new List<Org.BouncyCastle.Asn1.Ocsp.BasicOcspResponse>();
                List<MelrotorRevValue> melrotorVals = new List<MelrotorRevValue>();
                // CRLs y OSCPs
		        Org.BouncyCastle.Asn1.Esf.OtherRevVals otherRevVal=null;
		        // CRL and OCSP data go to their own lists; elements without data are collected and
		        // written together as one other-values entry after the loop.
		        for (int i = 0; i < chain.Length; i++)               // Añadir CAs
		        {
			        RevocationInfo ri = chain[i].mainRevocationObject;
			        if (ri != null && ri.data != null)
			        {
				        Object resp = ri.data;
				        switch (ri.type)
				        {
					        case RevocationInfo.RevocationType.OCSP:
						        OcspResp ocspResp = (OcspResp)resp;
						        BasicOcspResp basicOcspResp = (BasicOcspResp)ocspResp.GetResponseObject();
						        // Only the basic response is kept, re-parsed from its encoding
						        // into the ASN.1 BasicOcspResponse type; the outer OcspResp
						        // wrapper is not stored.
						        ocspVals.Add(Org.BouncyCastle.Asn1.Ocsp.BasicOcspResponse.GetInstance(Asn1Object.FromByteArray(basicOcspResp.GetEncoded())));
						        break;

					        case RevocationInfo.RevocationType.CRL:
						        X509Crl crlVal = (X509Crl)resp;
						        // The CRL goes in as its ASN.1 CertificateList structure.
						        crlVals.Add(crlVal.CertificateList);
						        break;
				        }
			        }
			        else
			        {
				        MelrotorRevValue temporal = new MelrotorRevValue(chain[i]);
				        // Servers are added so the stored value matches the one used by
				        // GetMelrotorRevInfoSigned.
				        temporal.addAllServers();
				        melrotorVals.Add(temporal);
			        }
		        }
                // OTROS DE OCSP Y CRL
                if (ocspVals.Count == 0)
                    ocspVals = null;
                // Null lists make RevocationValues leave out those fields instead of encoding
                // empty sequences.
                if (crlVals.Count == 0)
                    crlVals = null;
		        // When every element has fetched data, otherRevVal stays null and the other-values
		        // field is left out.
		        if (melrotorVals.Count != 0)
		        {
			        DerObjectIdentifier oid = CryptoUtils.OID.getDOI("melrotorRevocationVals");
                    otherRevVal = new Org.BouncyCastle.Asn1.Esf.OtherRevVals(oid, new MelrotorRevVals(melrotorVals));
		        }

		        //
		        // create the revocation value
		        //
		        Org.BouncyCastle.Asn1.Esf.RevocationValues revVal = new Org.BouncyCastle.Asn1.Esf.RevocationValues(crlVals, ocspVals, otherRevVal);
		        // A single-valued attribute holding the CRLs, OCSP responses and other values
		        // together.
		        return new Attribute(CryptoUtils.OID.getDOI("revocationValues"), new DerSet(revVal.ToAsn1Object()));
	        }
	        catch (Exception)
	        {
		        // Any failure, including a chain that is not loaded or data of the wrong type,
		        // yields null without logging.
		        return null;
	        }
        }
    }

}
