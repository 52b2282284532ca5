/*
 * Builds a certificate's trust chain with the .NET X509Chain, wraps each element as a
 * CertificateInfo, and condenses chain state and revocation state into one flag set. Offline
 * status (validity periods, self-signing, key purpose) is recomputed against a reference time.
 * Revocation status comes either from each CertificateInfo or from CAdES unsigned attributes of a
 * signature, and is folded into CERT_* bits for the end certificate and OTHER_* bits for every
 * other element. The same chain and its stored revocation objects are then serialized into CAdES
 * and PDF attributes. SetCertificate must come first, then BuildChain, before any status,
 * revocation or attribute method, since these read the chain array that BuildChain fills.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Ocsp;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Ess;
using Org.BouncyCastle.Asn1.Oiw;
using Org.BouncyCastle.Asn1.Esf;
using Org.BouncyCastle.Asn1.Tsp;
using Org.BouncyCastle.Asn1.Ocsp;

using Convert = System.Convert;
using X509Certificate = Org.BouncyCastle.X509.X509Certificate;
using OtherCertID = Org.BouncyCastle.Asn1.Esf.OtherCertID;
using System.Security.Cryptography;
using Org.BouncyCastle.Asn1.X509;
using Org.Melrotor.MisaTo.NortaRio.Revocation;

namespace Org.Melrotor.MisaTo.NortaRio {
	public class ManageCert {
		/// <summary>
		/// Bits up to 0x800 describe chain building and validity, 0x40000 to 0x100000 and 0x200000
		/// to 0x400000 describe revocation of the non-end certificates, and 0x800000 to 0x8000000
		/// describe revocation of the end certificate; the aliases below reuse these values, so
		/// testing an alias tests the very same bit.
		/// </summary>
		[Flags]
		public enum _ChainFlagsEnum {
			NONE = 0x0,
			NOT_TIME_VALID = 0x2,
			CERT_SELF_SIGNED = 0x4,
			UNTRUSTED_ROOT = 0x8,
			PARTIAL_CHAIN = 0x10,
			NOT_SIGNATURE_VALID = 0x20,
			CERT_NOT_YET_VALID = 0x200,
			CERT_EXPIRED = 0x400,
			CERT_PURPOSE_INVALID = 0x800,
			/// <summary>
			/// 0xfff covers every bit from NOT_TIME_VALID (0x2) to CERT_PURPOSE_INVALID (0x800) and
			/// none of the revocation bits, whose lowest value is 0x40000.
			/// </summary>
			ALL_OFFLINE = 0xfff,

			//Summary of the OTHER that could come with the xvc checks
			OTHER_NO_REV_INFO = 0x40000,
			OTHER_INCOMPLETE_REV_INFO = 0x80000,
			OTHER_REVOKED = 0x100000,
			OTHER_TEMP_FAIL = 0x200000,
			OTHER_PERM_FAIL = 0x400000,

			//Summary of the CERT that could come with the xvc checks
			CERT_REV_NO_INFO = 0x800000,
			CERT_REV_INCOMPLETE_INFO = 0x1000000,
			CERT_REVOKED = 0x2000000,
			CERT_TEMP_FAIL = 0x4000000,
			CERT_PERM_FAIL = 0x8000000,

			ALL = 0x3fffffff,

			//Names the verifier uses for the same flags
			ERROR_VALID_MASK = ALL_OFFLINE,
			VALIDITY_PERIOD_NESTING_FAILED = CERT_EXPIRED,
			VERIFY_ROOT_CA_SIGNATURE_FAILED = CERT_NOT_YET_VALID,
			ERROR_UNKNOWN_CA = UNTRUSTED_ROOT,
			ERROR_SELF_SIGNED = CERT_SELF_SIGNED,
			VALIDITY_OTHER_PERIOD_FAILED = NOT_TIME_VALID,
			VALIDITY_WEAK_CHAIN = PARTIAL_CHAIN,
			ERROR_VERIFY_SIGNATURE = NOT_SIGNATURE_VALID,
			ERROR_PURPOSE_INVALID = CERT_PURPOSE_INVALID,
			REV_ALL = ALL,
			REV_CERT_CERTIFICATE_REVOKED = CERT_REVOKED,
			REV_CERT_SOURCE_NO_USED = CERT_REV_NO_INFO,
			REV_CERT_DATABASE_INCOMPLETE_OR_NOT_CHECKED = CERT_REV_INCOMPLETE_INFO,
			REV_CERT_CERTIFICATE_ON_HOLD = CERT_TEMP_FAIL,
			REV_CERT_CERTIFICATE_ON_ESCROW = CERT_PERM_FAIL,
			REV_OTHERS_REVOCATION_ELEMENT_PERMANENT = OTHER_PERM_FAIL,
			REV_OTHERS_REVOCATION_ELEMENT_ON_HOLD = OTHER_TEMP_FAIL,
			REV_OTHERS_REVOCATION_ELEMENT_INCOMPLETE = OTHER_INCOMPLETE_REV_INFO,
			REV_OTHERS_REVOCATION_ELEMENT_NO_USED = OTHER_NO_REV_INFO
		}
		/// <summary>
		/// BouncyCastle form of the certificate; BuildChain only checks it for null and builds from
		/// certificateMS, so both must be set together, as SetCertificate does.
		/// </summary>
		private X509Certificate certificate=null;
		private System.Security.Cryptography.X509Certificates.X509Certificate2 certificateMS=null; //Interfaz .NET
		/// <summary>
		/// Becomes true only once BuildChain has filled chain; the flag properties and the
		/// revocation methods throw while it is false.
		/// </summary>
		private bool chainIsLoaded;
		private CertificateInfo[] chain = null;
		/// <summary>
		/// Accumulated chain status: BuildChain sets the chain-building bits,
		/// RefreshCertOfflineStatus the time and purpose bits, and updateRevocationInfo the
		/// revocation bits, each clearing only its own group.
		/// </summary>
		private EnumFlags<_ChainFlagsEnum> _chainFlags = new EnumFlags<_ChainFlagsEnum>();
		/// <summary>
		/// A reference set through SetTimeReference is consumed by a single BuildChain, which
		/// resets this flag, so a later rebuild falls back to the current time.
		/// </summary>
		private bool isTimeReferenceSet = false;
		private DateTime timeReference;
        /// <summary>
        /// Additional certificates offered to the chain builder; stays null until ExtraStore is
        /// read or assigned.
        /// </summary>
        private X509Certificate2Collection _store;

		//Gets de las variables
		public CertificateInfo[] GetChain() {
			return chain;
		}
		/// <summary>
		/// Elements keep the .NET chain order: index 0 is the end certificate, the last index the
		/// topmost certificate found. Returns null, not an empty array, when no chain is built.
		/// </summary>
		public X509Certificate[] GetSimpleChain() {                      //Cadena simple
			if (chain==null || chain.Length==0) {
				return null;
			}
			X509Certificate[] X509cadena = new X509Certificate[chain.Length];
			for (int i = 0; i < chain.Length; i++) {
				X509cadena[i] = chain[i].certificate;
			}
			return X509cadena;
		}
		public CertificateInfo GetCertificate() {                        //El certificado de la cadena.
			if (chain==null || chain.Length==0) {
				return null;
			}
			return chain[0];
		}
		/// <summary>
		/// Throws a NullReferenceException when no chain is built, because GetCertificate then
		/// returns null.
		/// </summary>
		public X509Certificate GetCertificateBC() {
			return GetCertificate().certificate;
		}
		/// <summary>
		/// Only chain[0] is given the .NET certificate object in BuildChain, so this reads the end
		/// certificate and fails if chain is null.
		/// </summary>
		public System.Security.Cryptography.X509Certificates.X509Certificate2 GetCertificateMS() {
			return chain[0].certificateMS;
		}
		// Cadena de confianza de certificados
		public EnumFlags<_ChainFlagsEnum> chainFlags {
			get {
				if (!chainIsLoaded) {
					throw new Exception("Se intentó ver el estado de la cadena antes de cargarla");
				}
				return _chainFlags;
			}
		}
		/// <summary>
		/// Returns a new flag set whose revocation bits are recomputed at timeReference; a
		/// revocation dated 10:00 with a reference of 09:00 leaves CERT_REVOKED clear here. The
		/// stored flags are not changed.
		/// </summary>
		public EnumFlags<_ChainFlagsEnum> chainFlagsOnDate {
			get {
				if (!chainIsLoaded) {
					throw new Exception("Se intentó ver el estado de la cadena antes de cargarla");
				}
				return new EnumFlags<_ChainFlagsEnum>(updateRevocationInfo(_chainFlags.enumValue, timeReference));
			}
		}
		/// <summary>
		/// Applies to the next BuildChain only, which also uses it for the offline validity check.
		/// </summary>
		public void SetTimeReference(DateTime reference) {
			timeReference = reference;
			isTimeReferenceSet = true;
		}
		/// <summary>
		/// Leaves certificateMS, the time reference and the extra store as they are.
		/// </summary>
		private void ResetChain() {
			certificate=null;
			chainIsLoaded=false;
			chain=null;
			_chainFlags.set(_ChainFlagsEnum.NONE);
		}

		// Constructores
		public ManageCert()  {
			ResetChain();
		}
		/// <summary>
		/// Any built chain is discarded, so BuildChain has to run again before status or attributes
		/// are read.
		/// </summary>
		public void SetCertificate(System.Security.Cryptography.X509Certificates.X509Certificate2 certificate) {
			ResetChain();
			certificateMS=certificate;
			this.certificate= CryptoUtils.X509_MS2BC(certificate);
		}

        /// <summary>
        /// The getter creates the collection on first access so callers can add to it; BuildChain
        /// reads the field directly, so without any access no extra certificates are passed.
        /// </summary>
        public X509Certificate2Collection ExtraStore {
            get {
                if (_store == null) { _store = new X509Certificate2Collection(); }
                return _store;
            }
            set { _store = value; }
        }

		/// <summary>
		/// Converts to the .NET form and lets the other overload convert back, so both certificate
		/// fields are filled.
		/// </summary>
		public void SetCertificate (X509Certificate certificate) { 
			SetCertificate(CryptoUtils.X509_BC2MS(certificate)); 
		}


		/// <summary>
		/// Builds the chain, maps selected .NET chain statuses into the flags, wraps each element
		/// as a CertificateInfo with its issuer, and then runs the offline validity check at the
		/// reference time. Revocation is not touched; GetRevocation4Chain or GetRevocation4Signer
		/// fill it afterwards.
		/// </summary>
		public void BuildChain() {

			// Without an explicit reference, the chain is judged at the current local time.
			if (!isTimeReferenceSet)
				timeReference = DateTime.Now;            //Por si acaso se vuelve a crear la cadena
			// Cleared so that a later rebuild uses the current time unless SetTimeReference is
			// called again.
			isTimeReferenceSet = false;

			// false selects the current user's certificate stores rather than the machine's.
			X509Chain x509Chain = new X509Chain(false);

			if (certificate == null)
				throw new Exception("No se estableció el certificado de la cadena");

			// AllFlags makes the .NET engine ignore its verification failures; the result of Build
			// is not used, and only ChainStatus is read below.
			x509Chain.ChainPolicy.VerificationFlags = X509VerificationFlags.AllFlags;
			// .NET does no revocation checking; revocation comes later from the CertificateInfo
			// objects.
			x509Chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
			x509Chain.ChainPolicy.RevocationFlag = X509RevocationFlag.EndCertificateOnly;
			// Network retrieval during the build, such as fetching missing issuers, is limited to
			// 5 seconds.
			x509Chain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan(0, 0, 5);
            if (_store != null) { x509Chain.ChainPolicy.ExtraStore.AddRange(_store); }
			x509Chain.Build(certificateMS);       //Para provocar los flags

			// Every build starts from no flags, also one whose chain has no status.
			this._chainFlags.set(_ChainFlagsEnum.NONE);    //Añadir el de OTHER
			if (x509Chain.ChainStatus.Length > 0) {
				for (int i = 0; i<x509Chain.ChainStatus.Length; i++) {
					// Statuses are matched by enum name; only these three are mapped, and
					// time-related statuses are left to RefreshCertOfflineStatus, which computes
					// them against the reference time.
					string status = x509Chain.ChainStatus[i].Status.ToString();
					switch (status) {
						case "NotSignatureValid":           //Viene por el comportamiento de Bouncy 
							this._chainFlags.add(_ChainFlagsEnum.NOT_SIGNATURE_VALID);       //Firmado por alguien desconocido
						break;
						case "UntrustedRoot":               //La raiz no está marcada como trusted
							this._chainFlags.add(_ChainFlagsEnum.UNTRUSTED_ROOT);            //La raiz no está marcada como trusted
						break;
						case "PartialChain":                //Falla al construir la cadena      
							this._chainFlags.add(_ChainFlagsEnum.PARTIAL_CHAIN);             //Falla al construir la cadena
						break;
					}
				}
			}
			if (x509Chain.ChainElements.Count > 0) {
				// chain is replaced only when .NET returned at least one element; otherwise the
				// exception below is thrown.
				chain = new CertificateInfo[x509Chain.ChainElements.Count];
				for (int i = 0; i < x509Chain.ChainElements.Count; i++) {
					X509Certificate issuer;
					// Each element's issuer is the next element. The last one is its own issuer
					// only if self-signed, otherwise null: for leaf, intermediate, root the root
					// gets itself, while a partial chain ending at an intermediate gets null.
					if (i + 1 < x509Chain.ChainElements.Count) {
						issuer = CryptoUtils.X509_MS2BC(x509Chain.ChainElements[i + 1].Certificate);
					} else {
						//-----------------------------------  Es la autosigned?
						X509Certificate aux_issuer;
						aux_issuer = CryptoUtils.X509_MS2BC(x509Chain.ChainElements[i].Certificate);
						if (CryptoUtils.isSelfSigned(aux_issuer)) {
							issuer = aux_issuer;
						} else issuer = null;
					}
					X509Certificate theCert = CryptoUtils.X509_MS2BC(x509Chain.ChainElements[i].Certificate);
					CertificateInfo newCertInfo;
					// Only the end certificate keeps its .NET object, which GetCertificateMS
					// relies on.
					if (i==0) {
						newCertInfo = new CertificateInfo(theCert, issuer, x509Chain.ChainElements[i].Certificate);
					} else {
						newCertInfo = new CertificateInfo(theCert, issuer);
					}
					chain[i] = newCertInfo;
				}
				//Creado
				chainIsLoaded = true;
				RefreshCertOfflineStatus(timeReference);
				return;
			}
			throw new Exception("A pesar de pasarnos un certificado, .NET no ha sido capaz de construir NADA");
		}

		/// <summary>
		/// Recomputes the time, self-signed and purpose bits at refTime, leaving the chain-building
		/// and revocation bits as they are. The end certificate maps to its own specific bits; for
		/// any other element, only being not yet valid or expired counts, and both collapse into
		/// NOT_TIME_VALID.
		/// </summary>
		public void RefreshCertOfflineStatus(DateTime refTime) {         //Parte offline
			if (!chainIsLoaded) {
				throw new Exception("No se puede obtener la revocación de una cadena inexistente");
			}
			this._chainFlags.delete(_ChainFlagsEnum.NOT_TIME_VALID|_ChainFlagsEnum.CERT_SELF_SIGNED|_ChainFlagsEnum.CERT_NOT_YET_VALID|_ChainFlagsEnum.CERT_EXPIRED|_ChainFlagsEnum.CERT_PURPOSE_INVALID);
			for (int i = 0; i < chain.Length; i++) {
				CertificateInfo certInfo = chain[i];
				certInfo.RefreshValidity(refTime);
				if (i==0) {
					if (certInfo.certValidity.checkFlag(CertificateInfo._CertValidity.CERT_NOT_YET_VALID)) this._chainFlags.add(_ChainFlagsEnum.CERT_NOT_YET_VALID);
					if (certInfo.certValidity.checkFlag(CertificateInfo._CertValidity.CERT_EXPIRED)) this._chainFlags.add(_ChainFlagsEnum.CERT_EXPIRED);
					if (certInfo.certValidity.checkFlag(CertificateInfo._CertValidity.CERT_PURPOSE_INVALID)) this._chainFlags.add(_ChainFlagsEnum.CERT_PURPOSE_INVALID);
					if (certInfo.isSelfSigned()) this._chainFlags.add(_ChainFlagsEnum.CERT_SELF_SIGNED);       
				} else {
					// Purpose and self-signing of non-end certificates are not reflected in the
					// chain flags.
					if (certInfo.certValidity.checkFlag(CertificateInfo._CertValidity.CERT_NOT_YET_VALID) ||
						certInfo.certValidity.checkFlag(CertificateInfo._CertValidity.CERT_EXPIRED)) this._chainFlags.add(_ChainFlagsEnum.NOT_TIME_VALID);
				}
			}
		}

		public void GetRevocation4Chain() {
			GetRevocation4Chain(false);
		}

		/// <summary>
		/// Each CertificateInfo fetches its own revocation data, with updateTempFail passed through
		/// unchanged; the revocation bits are then rebuilt with no reference date, so any REVOKED
		/// status sets the bit whatever its revocation time.
		/// </summary>
		public void GetRevocation4Chain(Boolean updateTempFail) {
			if (!chainIsLoaded) {
				throw new Exception("No se puede obtener la revocación de una cadena inexistente");
			}
			for (int i = 0; i < chain.Length; i++) {
				CertificateInfo certInfo = chain[i];
				certInfo.GetRevocationInfo(updateTempFail);
			}
			_chainFlags.enumValue = updateRevocationInfo(_chainFlags.enumValue, null);
		}

		/// <summary>
		/// Checks that a CAdES signer refers to this chain and, if so, feeds the chain with the
		/// revocation values embedded in the signature. The signer's signingCertificate hash and
		/// the certificateRefs hashes are compared against the chain in order, each revocationRefs
		/// entry is matched against the embedded OCSP and CRL values, and the matches replace the
		/// revocation data of the corresponding chain element. Returns false on any mismatch and on
		/// any exception.
		/// </summary>
		public Boolean GetRevocation4Signer(SignerInformation siv) {
			try {
			//-----------  Obtención de los datos de REVOCACION del CAdES ---------------------------------//
				if (!chainIsLoaded) {
					throw new Exception("No se puede obtener la revocación de una cadena inexistente");
				}
				//Aqui tenemos lo referido a esta firma concreta    
				//En primer lugar construir la cadena de confianza del firmante y sacarla de la firma
				List<Asn1Encodable> attrCertRef = null;
				List<Asn1Encodable> attrRevRef = null;
				List<Asn1Encodable> attrCertVal = null;
				List<Asn1Encodable> attrRevVal = null;
				List<X509Certificate> chainRef = new List<X509Certificate>();
				Dictionary<hashType, int> chainHash = new Dictionary<hashType, int>();

				// Completarlo con el cálculo de sus HASHs en principio podrían ser varios
				Dictionary<Int32, hashType?> chainCert = new Dictionary<Int32, hashType?>();
				Dictionary<string, DerObjectIdentifier> chainAlgid = new Dictionary<string, DerObjectIdentifier>();
				List<Asn1Encodable> attrSigningCert = null;
				hashType tipoHash;
				tipoHash = new hashType();
				attrSigningCert = CryptoUtils.getAttributes(siv.SignedAttributes, "signingCertificateV2");
				// signingCertificateV2 is preferred and carries its own hash algorithm; the older
				// signingCertificate is read only when V2 is absent and its hash is taken as
				// SHA-1. In both cases only the first ESSCertID is used.
				if (attrSigningCert != null && attrSigningCert.Count == 1) {
					DerSequence seq = (DerSequence)attrSigningCert[0];
					if (seq != null && seq.Count > 0) {
						DerSequence certIds = (DerSequence)seq[0];
						EssCertIDv2 essCertId = EssCertIDv2.GetInstance(certIds[0]);
						tipoHash.AlgorithmOid = essCertId.HashAlgorithm.ObjectID;
						tipoHash.value = essCertId.GetCertHash();
					}
				} else {
					attrSigningCert = CryptoUtils.getAttributes(siv.SignedAttributes, "signingCertificate");
					if (attrSigningCert != null && attrSigningCert.Count == 1) {
						DerSequence seq = (DerSequence)attrSigningCert[0];
						if (seq != null && seq.Count > 0) {
							DerSequence certIds = (DerSequence)seq[0];
							EssCertID essCertId = EssCertID.GetInstance(certIds[0]);
							tipoHash.AlgorithmOid = OiwObjectIdentifiers.IdSha1;
							tipoHash.value = essCertId.GetCertHash();
						}
					}
				}
				// No usable signing-certificate attribute means the signer cannot be tied to the
				// chain.
				if (tipoHash.value==null) {
					return false;
				}
				// hashIndex ties each expected hash to a chain position: 0 is the end certificate
				// from the signed attribute, and certificateRefs entries take 1, 2 and so on in
				// their listed order.
				int hashIndex = 0;
				chainCert[hashIndex] = tipoHash;
				chainHash.Add(tipoHash, hashIndex++);
				if (!chainAlgid.ContainsKey(tipoHash.AlgorithmOid.Id)) {
					chainAlgid.Add(tipoHash.AlgorithmOid.Id, tipoHash.AlgorithmOid);
				}

				attrCertRef = CryptoUtils.getAttributes(siv.UnsignedAttributes, "certificateRefs");        //cadena no está en el SignedAttributes
				if (attrCertRef != null && attrCertRef.Count==1) {
					CompleteCertificateRefs myCertref = CompleteCertificateRefs.GetInstance(attrCertRef[0]);
					foreach (OtherCertID otherId in myCertref.GetOtherCertIDs()) {
						hashType tipo = new hashType();
						tipo.AlgorithmOid = otherId.OtherCertHash.HashAlgorithm.ObjectID;
						tipo.value = otherId.OtherCertHash.GetHashValue();                     //Solo si hay datos
                        // A reference without an algorithm is skipped and does not use up a
                        // position.
                        if (tipo.AlgorithmOid != null) {
                            chainHash.Add(tipo, hashIndex);
                            if (!chainAlgid.ContainsKey(tipo.AlgorithmOid.Id)) {
                                chainAlgid.Add(tipo.AlgorithmOid.Id, tipo.AlgorithmOid);
                            }
                            chainCert[hashIndex] = tipo;
                            hashIndex++;
                        }
					}
				}
				attrRevRef = CryptoUtils.getAttributes(siv.UnsignedAttributes, "revocationRefs");        //datos OCSP o CRL
				// Entries keep the attribute's order; entry i is later applied to chain[i].
				List<CrlOcspRef> ocspCrls = new List<CrlOcspRef>();
				if (attrRevRef != null && attrRevRef.Count==1) {
					CompleteRevocationRefs myRevref = CompleteRevocationRefs.GetInstance(attrRevRef[0]);
					foreach (CrlOcspRef certCRL in myRevref.GetCrlOcspRefs()) {
						ocspCrls.Add(certCRL);
					}
				}
				attrCertVal = CryptoUtils.getAttributes(siv.UnsignedAttributes, "certificateValues");
				List<X509Certificate> certVal = new List<X509Certificate>();
				if (attrCertVal != null && attrCertVal.Count==1) {
					CertificateValues certValues = CertificateValues.GetInstance(attrCertVal[0]);
					X509CertificateStructure[] certStructured = certValues.GetCertificates();
					foreach (X509CertificateStructure x509struct in certStructured) {
						certVal.Add(new X509Certificate(x509struct));
					}
				}
				attrRevVal = CryptoUtils.getAttributes(siv.UnsignedAttributes, "revocationValues");
				BasicOcspResponse[] ocspVals = null;
				CertificateList[] crlVals = null;
				if (attrRevVal != null && attrRevVal.Count==1) {
					RevocationValues revVal = RevocationValues.GetInstance(attrRevVal[0]);
					ocspVals = revVal.GetOcspVals();
					crlVals = revVal.GetCrlVals();
					revVal.GetOtherRevVals();
				}
				// Either only the signer hash (count 1) or one hash per chain element is accepted;
				// for a chain of 3 elements, 1 or 3 hashes pass and 2 fail.
				if (chainHash.Count!=1 && chainHash.Count!=chain.Length) {
					return false;
				}
				Boolean compareCert = true;
				//Compara los certificados con los Hashes
				for (int i = 0; i < chainHash.Count; i++) {
					X509Certificate cert2verify = chain[i].certificate;		//Certificado a procesar
					CmsSignedHelper cmsHelper = new CmsSignedHelper();		//Solo vale para sacar el nombre del algoritmo
					// Each certificate is digested with the algorithm of its own expected hash, so
					// entries may mix algorithms.
					string algName = cmsHelper.GetDigestAlgName(chainCert[i].Value.AlgorithmOid.Id);
					IDigest digest = cmsHelper.GetDigestInstance(algName);
					byte[] encodedCert = cert2verify.GetEncoded();
					digest.BlockUpdate(encodedCert, 0, encodedCert.Length);
					byte[] outCert = new byte[digest.GetDigestSize()];
					digest.DoFinal(outCert, 0);
					if (!CryptoUtils.CompareArray(outCert, chainCert[i].Value.value)) {		//Al cambiar de cert, se debe detectar
						compareCert = false;
						break;
					}
				}
				if (!compareCert) {
					return false;
				}
				// Ahora la revocación....
				if (ocspCrls.Count > chain.Length)
					return false;
				// For reference i, each OCSP or CRL identifier is matched by recomputing the
				// identifier of every embedded value with the reference's hash algorithm; the
				// first value that matches is taken.
				List<BasicOcspResponse>[] resultOcsp = new List<BasicOcspResponse>[ocspCrls.Count];
				List<CertificateList>[] resultCrl = new List<CertificateList>[ocspCrls.Count];
				for (int i = 0; i< ocspCrls.Count; i++) {
					resultOcsp[i] = new List<BasicOcspResponse>();
					resultCrl[i] = new List<CertificateList>();
					if (ocspCrls[i].OcspIDs != null) {
						foreach (OcspResponsesID ocspId in ocspCrls[i].OcspIDs.GetOcspResponses()) {
							// If the references name OCSP responses but there is no
							// revocationValues attribute, ocspVals is null and the loop throws,
							// which the outer catch turns into false; crlVals below behaves the
							// same way.
							foreach (BasicOcspResponse resOcsp in ocspVals) {
								OcspResponsesID calcOcspId = getOcspResponsesID(resOcsp, ocspId.OcspRepHash.HashAlgorithm.ObjectID);
								if (compareOcspResponses(calcOcspId, ocspId)) {
									resultOcsp[i].Add(resOcsp);
									break;
								}
							}
						}
					}
					if (ocspCrls[i].CrlIDs != null) {
						foreach (CrlValidatedID crlId in ocspCrls[i].CrlIDs.GetCrls()) {
							foreach (CertificateList resCrl in crlVals) {
								CrlValidatedID calcCrlId = getCrlValidatedID(resCrl, crlId.CrlHash.HashAlgorithm.ObjectID);
								if (compareCrlID(calcCrlId, crlId)) {
									resultCrl[i].Add(resCrl);
									break;
								}
							}
						}
					}
				}
				for (int i = 0; i < chain.Length; i++) {
					// Chain positions beyond the number of references, or whose references match
					// no value, keep their current revocation data. Only the end certificate is
					// required to receive evidence from the signature.
					if (resultOcsp.Length>i && resultCrl.Length > i && resultOcsp[i].Count + resultCrl[i].Count > 0) {
						chain[i].UseExternalRevocation(resultOcsp[i], resultCrl[i]);
					} else if (i == 0) {	//Si falla el primero, es GRAVE, no falla en los demás ya que después del MelrotorCheck, deben estar todos
						return false;
					}
				}
                // Rebuilt with no reference date, as in GetRevocation4Chain.
                _chainFlags.enumValue = updateRevocationInfo(_chainFlags.enumValue, null);
				return true;
			} catch (Exception) { }
			return false;
		}


		/// <summary>
		/// Returns false only when the end certificate has a temporary or permanent failure;
		/// missing information and all OTHER_* bits still give true.
		/// </summary>
		public Boolean hasValidRevocationInfo() {
			EnumFlags<_ChainFlagsEnum> bitXcheck = new EnumFlags<_ChainFlagsEnum>();
			bitXcheck.set(this._chainFlags.enumValue);
			bitXcheck.intersec(_ChainFlagsEnum.CERT_TEMP_FAIL|_ChainFlagsEnum.CERT_PERM_FAIL);
			if ((int)bitXcheck.enumValue != 0) {
				return false;
			}
			return true;
		}
		/// <summary>
		/// Only the end certificate's revocation bit counts; a revoked intermediate (OTHER_REVOKED)
		/// gives false.
		/// </summary>
		public Boolean isRevoked() {
			if (this._chainFlags.checkFlag(_ChainFlagsEnum.CERT_REVOKED)) {
				return true;
			}
			return false;
		}

		//Comparar CRL
		public Boolean compareCrlID(CrlValidatedID crl1, CrlValidatedID crl2) {
			//1. Comparar CrlHash
			if (crl1.CrlHash.HashAlgorithm.ObjectID.Id.CompareTo(crl2.CrlHash.HashAlgorithm.ObjectID.Id) != 0)
				return false;
			// Hash algorithm OIDs and hash values must both match; issuer encodings and issue
			// times are compared only when both sides carry a CrlIdentifier.
			if (!CryptoUtils.CompareArray(crl1.CrlHash.GetHashValue(), crl2.CrlHash.GetHashValue())) {
				return false;
			}
			if (crl1.CrlIdentifier == null || crl2.CrlIdentifier == null) { // el crlIdentifier es optativo
				return true;                                                // si no está, se omite la comparación crlIdentifier
			}
			if (!CryptoUtils.CompareArray(crl1.CrlIdentifier.CrlIssuer.GetEncoded(), crl2.CrlIdentifier.CrlIssuer.GetEncoded())) {
				return false;
			}
			if (crl1.CrlIdentifier.CrlIssuedTime != crl2.CrlIdentifier.CrlIssuedTime) {
				return false;
			}
			return true;
		}

		//Calcular un CrlValidatedID
		public CrlValidatedID getCrlValidatedID(CertificateList crl, DerObjectIdentifier algId) {
			//El CrlIdentifier es del CertificateList que llega
			CrlIdentifier crlId = new CrlIdentifier(crl.Issuer, crl.ThisUpdate.ToDateTime());
			//El digest del hash
			String algName;
			// A null algorithm falls back to SHA-1; otherwise the name is looked up from the OID
			// through CmsSignedHelper.
			if (algId == null) {
				algName = "SHA1";
			} else {
				CmsSignedHelper cmsHelper = new CmsSignedHelper();
				algName = cmsHelper.GetDigestAlgName(algId.Id);
			}
			// The hash covers the whole DER encoding of the CRL, paired with its issuer and
			// thisUpdate, the shape compareCrlID checks.
			digest dg = new digest(crl.GetEncoded(), algName);
			OtherHash crlHash = new OtherHash(dg.hash);
			return new CrlValidatedID(crlHash, crlId);
		}
		//Comparar Ocsp
		public Boolean compareOcspResponses(OcspResponsesID ocspId1, OcspResponsesID ocspId2) {
			//1. Comparar ocspHash
			if (ocspId1.OcspRepHash.HashAlgorithm.ObjectID.Id.CompareTo(ocspId2.OcspRepHash.HashAlgorithm.ObjectID.Id) != 0)
				return false;
			// Same order of checks as compareCrlID, with responder ID and producedAt standing in
			// for issuer and issue time.
			if (!CryptoUtils.CompareArray(ocspId1.OcspRepHash.GetHashValue(), ocspId2.OcspRepHash.GetHashValue())) {
				return false;
			}
			if (ocspId1.OcspIdentifier == null || ocspId2.OcspIdentifier == null) {	// el ocspIdentifier es optativo
				return true;												// si no está, se omite la comparación ocspIdentifier
			}
			if (!CryptoUtils.CompareArray(ocspId1.OcspIdentifier.OcspResponderID.GetEncoded(), ocspId2.OcspIdentifier.OcspResponderID.GetEncoded())) {
				return false;
			}
			if (ocspId1.OcspIdentifier.ProducedAt != ocspId2.OcspIdentifier.ProducedAt) {
				return false;
			}
			return true;
		}
		//Calcular un OcspResponsesID
		public OcspResponsesID getOcspResponsesID(BasicOcspResponse ocsp, DerObjectIdentifier algId) {
			//El OcspIdentifier es de la respuesta OCSP que llega
			OcspIdentifier ocspId = new OcspIdentifier(ocsp.TbsResponseData.ResponderID, ocsp.TbsResponseData.ProducedAt.ToDateTime());
			//El digest del hash
			String algName;
			if (algId == null) {
				algName = "SHA1";
			} else {
				CmsSignedHelper cmsHelper = new CmsSignedHelper();
				algName = cmsHelper.GetDigestAlgName(algId.Id);
			}
			// The hash covers the encoding of the BasicOcspResponse, the same structure
			// GetRevocationRefs hashes when it writes OCSP references.
			digest dg = new digest(ocsp.GetEncoded(), algName);
			OtherHash ocspHash = new OtherHash(dg.hash);
			return new OcspResponsesID(ocspId, ocspHash);
		}

		// Puede llegar null la fecha de la referencia
		private _ChainFlagsEnum updateRevocationInfo(_ChainFlagsEnum flags_enum, System.Nullable<DateTime> date_ref) {
			EnumFlags<_ChainFlagsEnum> flags = new EnumFlags<_ChainFlagsEnum>(flags_enum);
			flags.delete (_ChainFlagsEnum.OTHER_NO_REV_INFO|_ChainFlagsEnum.OTHER_INCOMPLETE_REV_INFO|_ChainFlagsEnum.OTHER_REVOKED|_ChainFlagsEnum.OTHER_TEMP_FAIL|_ChainFlagsEnum.OTHER_PERM_FAIL|
							_ChainFlagsEnum.CERT_REV_NO_INFO|_ChainFlagsEnum.CERT_REV_INCOMPLETE_INFO|_ChainFlagsEnum.CERT_REVOKED|_ChainFlagsEnum.CERT_TEMP_FAIL|_ChainFlagsEnum.CERT_PERM_FAIL);
			// chain must be non-null; every caller shown checks chainIsLoaded first.
			for (int i = 0; i < chain.Length; i++) {
				EnumFlags<CertificateInfo._CertificateRevocationStatus> certRevFlags = chain[i].certificateRevocationStatus;
				if (i == 0) {
					foreach (CertificateInfo._CertificateRevocationStatus flag in certRevFlags) {
						switch (flag) {
							case CertificateInfo._CertificateRevocationStatus.NO_INFO:
								flags.add(_ChainFlagsEnum.CERT_REV_NO_INFO);
							break;
							case CertificateInfo._CertificateRevocationStatus.INCOMPLETE_INFO:
								flags.add(_ChainFlagsEnum.CERT_REV_INCOMPLETE_INFO);
							break;
							case CertificateInfo._CertificateRevocationStatus.REVOKED:
								// Example: revoked at 12:00 and checked at 11:59 gives no bit,
								// checked at 12:00 or later sets CERT_REVOKED.
								if (date_ref==null || date_ref>=chain[i].mainRevocationObject.revocationTime)
								flags.add(_ChainFlagsEnum.CERT_REVOKED);
							break;
							case CertificateInfo._CertificateRevocationStatus.PERM_FAIL:
								flags.add(_ChainFlagsEnum.CERT_PERM_FAIL);
							break;
							case CertificateInfo._CertificateRevocationStatus.TEMP_FAIL:
								flags.add(_ChainFlagsEnum.CERT_TEMP_FAIL);
							break;
						}
					}
				} else {
					foreach (CertificateInfo._CertificateRevocationStatus flag in certRevFlags) {
						switch (flag) {
							case CertificateInfo._CertificateRevocationStatus.NO_INFO:
								flags.add(_ChainFlagsEnum.OTHER_NO_REV_INFO);
							break;
							case CertificateInfo._CertificateRevocationStatus.INCOMPLETE_INFO:
								flags.add(_ChainFlagsEnum.OTHER_INCOMPLETE_REV_INFO);
							break;
							case CertificateInfo._CertificateRevocationStatus.REVOKED:
							if (date_ref==null || date_ref >= chain[i].mainRevocationObject.revocationTime)
								flags.add(_ChainFlagsEnum.OTHER_REVOKED);
							break;
							case CertificateInfo._CertificateRevocationStatus.PERM_FAIL:
								flags.add(_ChainFlagsEnum.OTHER_PERM_FAIL);
							break;
							case CertificateInfo._CertificateRevocationStatus.TEMP_FAIL:
								flags.add(_ChainFlagsEnum.OTHER_TEMP_FAIL);
							break;
						}
					}
				}
			}
			return flags.enumValue;
		}

		// Para datos del Melrotor_Chk
		internal int GetTotalRevocationSize() {
			// Sums, in bytes, the DER sizes of each element's stored OCSP response or CRL;
			// elements with no stored data are measured by encoding a MelrotorRevValue built from
			// them, stored data of another type adds 0, and null elements are skipped.
			int tamano = 0;
			for (int i = 0; i < chain.Length; i++) {
				if (chain[i] != null) {
					if (chain[i].mainRevocationObject == null || chain[i].mainRevocationObject.data == null) {
						// (CertificateInfo new chain[i]) Esto es cuando se trata de una CS
						MelrotorRevValue revocacion = new MelrotorRevValue(chain[i]);
						if (revocacion != null) {
							tamano = tamano + revocacion.GetEncoded().Length;
						}
					} else {
						Object revoc = chain[i].mainRevocationObject.data;
						if (revoc is OcspResp) {
							tamano = tamano + ((OcspResp)revoc).GetEncoded().Length;
						} else if (revoc is X509Crl) {
							tamano = tamano + ((X509Crl)revoc).GetEncoded().Length;
						}
					}
				}
			}
			return tamano;
		}

		/// <summary>
		/// Returns the total DER size in bytes of all chain certificates, not the number of
		/// elements.
		/// </summary>
		internal int GetChainLength() {
			int tamano = 0;
			for (int i = 0; i < chain.Length; i++) {
				tamano = tamano + chain[i].certificate.GetEncoded().Length;
			}
			return tamano;
		}

		/// <summary>
		/// Builds one entry per chain certificate, each a SEQUENCE holding the certificate's SHA-1
		/// OtherCertID and its MelrotorRevValue with all servers added.
		/// </summary>
		public Org.BouncyCastle.Asn1.Cms.Attribute GetMelrotorRevInfoSigned() {
			// Unlike the other attribute builders, a missing chain throws instead of returning
			// null.
			if (chain==null) {
				throw new Exception("No existe cadena");
			}
			CertificateInfo[] cadena2 = chain;
			Asn1EncodableVector revocSeq = new Asn1EncodableVector(new Asn1Encodable[0]);
			for (int i = 0; i < cadena2.Length; i++) {
				digest digest= new digest(cadena2[i].certificate.GetEncoded(), "SHA1");
				// Unlike GetCertificateRefs, the SHA-1 hash is wrapped with an explicit algorithm
				// identifier.
				Org.BouncyCastle.Asn1.Esf.OtherHashAlgAndValue hasherSha1 = new Org.BouncyCastle.Asn1.Esf.OtherHashAlgAndValue(new Org.BouncyCastle.Asn1.X509.AlgorithmIdentifier(new DerObjectIdentifier(CryptoUtils.getDigestOid("SHA-1"))), new DerOctetString(digest.hash));
				var otherHash = new Org.BouncyCastle.Asn1.Esf.OtherHash(hasherSha1);
				Org.BouncyCastle.Asn1.Esf.OtherCertID id = new Org.BouncyCastle.Asn1.Esf.OtherCertID(otherHash);
				MelrotorRevValue revVal = new MelrotorRevValue(cadena2[i]);
				// Se incluyen siempre todas las referencias por validación.
				// (SIEMPREx pila de timestamping. Pero cuando se firma, sólo las que hacen falta)
				revVal.addAllServers();
				Asn1EncodableVector buffer = new Asn1EncodableVector(new Asn1Encodable[0]);
				buffer.Add(new Asn1Encodable[2] { id, revVal });
				// Each element contributes SEQUENCE { OtherCertID, MelrotorRevValue } in chain
				// order, and the attribute value is a SET holding one SEQUENCE of these entries.
				revocSeq.Add(new Asn1Encodable[1] { new DerSequence(buffer).ToAsn1Object() });
			}
			DerObjectIdentifier doRev = CryptoUtils.OID.getDOI("melrotorRevInfoSigned");
			return new Org.BouncyCastle.Asn1.Cms.Attribute(doRev, new DerSet(new DerSequence(revocSeq)));
        }

//          >>>>>> Firmas PDF: Basado en código PAdES de @Firma ("createEpesPAdESAttributes", "createXAdESProductionTimeAttr") sin las comrpobcaciones del certificado original. las comprobaciones originales se agrupan juntas.
		public static Org.BouncyCastle.Asn1.Cms.Attribute createAttrPDF(List<X509Crl> crlVals, List<OcspResp> ocspVals, List<OtherRevVals> otherVals) {
			// Produces a SEQUENCE of explicitly tagged lists, [0] CRLs, [1] OCSP responses and [2]
			// other values, each value re-parsed from its own encoding; a null list leaves its tag
			// out. Any failure is logged and gives null.
			try {
				DerTaggedObject taggedOcsps = null;  //Ocsp
				DerTaggedObject taggedCrls = null;  //Crl
				DerTaggedObject taggedOthers = null;  //otherRevVals
				if (ocspVals!=null) {
					Asn1Encodable[] encodables = new Asn1Encodable[ocspVals.Count];
					for (int i = 0; i < ocspVals.Count; i++) {
						encodables[i] = Asn1Object.FromByteArray(ocspVals[i].GetEncoded());
					}
					DerSequence derSeq = new DerSequence(encodables);
					 taggedOcsps = new DerTaggedObject(1, derSeq);
				}
				if (crlVals!=null) {
					Asn1Encodable[] encodables = new Asn1Encodable[crlVals.Count];
					for (int i = 0; i < crlVals.Count; i++) {
						encodables[i] = Asn1Object.FromByteArray(crlVals[i].GetEncoded());
					}
					DerSequence derSeq = new DerSequence(encodables);
					 taggedCrls = new DerTaggedObject(0, derSeq);
				}
				if (otherVals!=null) {
					Asn1Encodable[] encodables = new Asn1Encodable[otherVals.Count];
					for (int i = 0; i < otherVals.Count; i++) {
						encodables[i] = Asn1Object.FromByteArray(otherVals[i].GetEncoded());
					}
					DerSequence derSeq = new DerSequence(encodables);
					taggedOthers = new DerTaggedObject(2, derSeq);
				}
				Asn1EncodableVector asn1EncodableVector = new Asn1EncodableVector(new Asn1Encodable[0]);
				// The tags are added in order 0, 1, 2, whatever order they were built in.
				if (taggedCrls != null) asn1EncodableVector.Add(new Asn1Encodable[1] { taggedCrls });
				if (taggedOcsps != null) asn1EncodableVector.Add(new Asn1Encodable[1] { taggedOcsps });
                if (taggedOthers != null) asn1EncodableVector.Add(new Asn1Encodable[1] { taggedOthers });
				DerSequence derRevisionInfoSequence = new DerSequence(asn1EncodableVector);
				return new Org.BouncyCastle.Asn1.Cms.Attribute(CryptoUtils.OID.getDOI("revocationInfoArchival"), new DerSet(derRevisionInfoSequence.ToAsn1Object()));
			} catch (Exception ex) {
				LogReg.Log("Fallo creando atributo PDF ASN1: " + ex.Message);
				return null;
			}
		}
		public Org.BouncyCastle.Asn1.Cms.Attribute GetPDFSignedAttribute() {
			try {
				List<X509Crl> crlVals = new List<X509Crl>();
				List<OcspResp> ocspVals = new List<OcspResp>();
				List<OtherRevVals> otherVals = new List<OtherRevVals>();
				// The last chain element is left out: for leaf, intermediate, root only the first
				// two are archived. XVC data contributes nothing.
				for (int i = 0; i < chain.Length-1; i++) {
					CertificateInfo cert = chain[i];
					RevocationInfo ri = cert.mainRevocationObject;
					if (ri!=null && ri.data!=null) {
						switch (ri.type) {
							case RevocationInfo.RevocationType.CRL:
								crlVals.Add((X509Crl)ri.data);
								break;
							case RevocationInfo.RevocationType.OCSP:
								ocspVals.Add((OcspResp)ri.data);
								break;
							case RevocationInfo.RevocationType.XVC:
								break;
						}
					} else {
						// Elements without stored data are archived as a MelrotorRevValuePdf under
						// its own OID in the [2] list.
						MelrotorRevValue melrotorRev = new MelrotorRevValue(cert);
						MelrotorRevValuePdf melrotorRevPdf = new MelrotorRevValuePdf(melrotorRev,chain[i].certificate);
						DerObjectIdentifier melrotorRevPdfOid = CryptoUtils.OID.getDOI("melrotorRevInfoPDFSigned");
						otherVals.Add(new OtherRevVals(melrotorRevPdfOid,melrotorRevPdf.ToAsn1Object()));
					}
				}
				// Empty lists become null so createAttrPDF omits their tags instead of writing
				// empty sequences.
				if (crlVals.Count==0) {
					crlVals = null;
				}
				if (ocspVals.Count==0) {
					ocspVals = null;
				}
				if (otherVals.Count==0) {
					otherVals = null;
				}
				Org.BouncyCastle.Asn1.Cms.Attribute atributo = createAttrPDF(crlVals,ocspVals,otherVals);
				if (atributo ==null) {
					LogReg.Log("No se creó el atributo PDF revocationInfo");
				}
				return atributo;
			} catch (Exception CRLOCSPvaluesEX) {
				LogReg.Log("Fallo al añadir la revocacion a la firma PDF: " + CRLOCSPvaluesEX.Message);
				return null;
			}
		}
//			<<<<<< Firmas PDF

		// Completar las referencias a la cadena de certificados
		public Org.BouncyCastle.Asn1.Cms.Attribute GetCertificateRefs() {
			try {
				// References every element except the end certificate, at SHA-1 with no explicit
				// algorithm, in chain order from index 1, which is the order GetRevocation4Signer
				// compares against; a one-element chain gives an empty array. Any exception gives
				// null.
				OtherCertID[] otherIds = new OtherCertID[chain.Length-1];
				for (int i = 1; i < chain.Length; i++) {
					digest digest = new digest(chain[i].certificate.GetEncoded(), "SHA1");
					OtherHash certificateOtherHash = new OtherHash(digest.hash);
					otherIds[i-1] = new OtherCertID(certificateOtherHash);
				}
				CompleteCertificateRefs completeCertificateRefs = new CompleteCertificateRefs(otherIds);
				return new Org.BouncyCastle.Asn1.Cms.Attribute(CryptoUtils.OID.getDOI("certificateRefs"), new DerSet(completeCertificateRefs.ToAsn1Object()));
			} catch (Exception) {
				return null;
			}
		}
		// Completar las referencias de la revocación
		public Org.BouncyCastle.Asn1.Cms.Attribute GetRevocationRefs() {
			try {
				// One CrlOcspRef per chain element including the end certificate, so entry i
				// describes chain[i], as GetRevocation4Signer expects.
				List<CrlOcspRef> ocspCrls = new List<CrlOcspRef>();
				for (int i = 0; i < chain.Length; i++) {
					digest digest = new digest(chain[i].certificate.GetEncoded(), "SHA1");
					RevocationInfo revInfo = chain[i].mainRevocationObject;
					OcspListID ocspListID = null;
					CrlListID crlListId = null;
					OtherRevRefs otherRevRefs = null;
					// With no stored OCSP or CRL data, the certificate is referenced through the
					// Melrotor value under its own OID instead.
					if (revInfo!=null && revInfo.data!=null) {
						Object content = revInfo.data;
						switch (revInfo.type) {
							case RevocationInfo.RevocationType.OCSP:
								// The OCSP identifier uses responder ID and producedAt, and the
								// hash covers the BasicOcspResp encoding, the same inputs
								// getOcspResponsesID recomputes when matching.
								BasicOcspResp ocsp = ((OcspResp)content).GetResponseObject() as BasicOcspResp;
								OcspIdentifier ocspId = new OcspIdentifier(ocsp.ResponderId.ToAsn1Object(),ocsp.ProducedAt);
								digest = new digest(ocsp.GetEncoded(),"SHA1");
								OtherHash ocspHash = new OtherHash(digest.hash);
								OcspResponsesID ocspResponseId = new OcspResponsesID(ocspId,ocspHash);

								ocspListID = new OcspListID(new OcspResponsesID[]{ocspResponseId});
							break;
							case RevocationInfo.RevocationType.CRL:
								// CRL identity is the issuer DN and thisUpdate, and its hash
								// covers the whole CRL encoding, as in getCrlValidatedID.
								CrlIdentifier crlId = new CrlIdentifier(((X509Crl)content).IssuerDN,((X509Crl)content).ThisUpdate);
								digest = new digest(((X509Crl)content).GetEncoded(),"SHA1");
								OtherHash crlHash = new OtherHash(digest.hash);
								CrlValidatedID crlValidatedId = new CrlValidatedID(crlHash,crlId);
								crlListId = new CrlListID(new CrlValidatedID[]{crlValidatedId});
							break;
						}
					} else {
						// Propio de melrotor, sólo en autofirma y sólo para el caso de que no se consigan los OCSP o CRL
						MelrotorRevValue melrotorRev = new MelrotorRevValue(chain[i]);
						melrotorRev.addAllServers();         // Siempre mete todos los datos que puede
						MelrotorRevRef melrotorRevRef = new MelrotorRevRef(melrotorRev);
						DerObjectIdentifier melrotorRevRefOid = CryptoUtils.OID.getDOI("melrotorRevocationRef");
						otherRevRefs = new OtherRevRefs(melrotorRevRefOid, melrotorRevRef.ToAsn1Object());
					}
					// In each entry exactly one of CRL list, OCSP list or other reference is
					// filled; the other two stay null.
					ocspCrls.Add(new CrlOcspRef(crlListId,ocspListID, otherRevRefs));
				}
				CompleteRevocationRefs compRevRef = new CompleteRevocationRefs(ocspCrls);
				return new Org.BouncyCastle.Asn1.Cms.Attribute(CryptoUtils.OID.getDOI("revocationRefs"), new DerSet(compRevRef.ToAsn1Object()));
			} catch (Exception) {
				return null;
			}
		}

		/// <summary>
		/// Includes every chain certificate, end certificate first, in chain order; any exception
		/// gives null.
		/// </summary>
		public Org.BouncyCastle.Asn1.Cms.Attribute GetCertificateValues() {
			try {
				X509CertificateStructure[] x509Values = new X509CertificateStructure[chain.Length];
				for (int i = 0; i < chain.Length; i++) {
					x509Values[i] = chain[i].certificate.CertificateStructure;
				}
				CertificateValues certValues = new CertificateValues(x509Values);
				return new Org.BouncyCastle.Asn1.Cms.Attribute(CryptoUtils.OID.getDOI("certificateValues"), new DerSet(certValues.ToAsn1Object()));
			} catch (Exception) {
				return null;
			}
		}
		/// <summary>
		/// Embeds the stored revocation objects: OCSP responses as BasicOCSPResponse structures,
		/// CRLs as CertificateList, and all elements without data together in a single
		/// OtherRevVals. Unlike the references, values hold no slot per element; each list only
		/// keeps chain order.
		/// </summary>
		public Org.BouncyCastle.Asn1.Cms.Attribute GetRevocationValues() {
			try {
				List<CertificateList> crlList = new List<CertificateList>();
				List<BasicOcspResponse> ocspList = new List<BasicOcspResponse>();
				List<MelrotorRevValue> melrotorList = new List<MelrotorRevValue>();
				OtherRevVals melrotorRevoc = null;
				for (int i = 0; i < chain.Length; i++) {
					RevocationInfo rev = chain[i].mainRevocationObject;
					if (rev!=null && rev.data!=null) {
						Object o = rev.data;
						switch (rev.type) {
							case RevocationInfo.RevocationType.OCSP:
								BasicOcspResp ocsp = ((OcspResp)o).GetResponseObject() as BasicOcspResp;
								// Re-parsed from the basic response's encoding so that it matches
								// what getOcspResponsesID hashes when a signature is read back.
								ocspList.Add(BasicOcspResponse.GetInstance(Asn1Object.FromByteArray(ocsp.GetEncoded())));
								break;
							case RevocationInfo.RevocationType.CRL:
								crlList.Add(((X509Crl)o).CertificateList);
								break;
						}
					} else {
						MelrotorRevValue melrotorRev = new MelrotorRevValue(chain[i]);
						melrotorRev.addAllServers();
						melrotorList.Add(melrotorRev);
						//Por ahora en busca de los null
					}
				}
				if (ocspList.Count == 0) ocspList = null;
				if (crlList.Count == 0) crlList = null;
				// Empty OCSP and CRL lists were set to null above and the other-values field stays
				// null when unused, so absent kinds are omitted from RevocationValues.
				if (melrotorList.Count != 0) {
					DerObjectIdentifier melrotorRevocInfo = CryptoUtils.OID.getDOI("melrotorRevocationVals");
					melrotorRevoc = new OtherRevVals(melrotorRevocInfo, new MelrotorRevVals(melrotorList));
				}
				RevocationValues revVals = new RevocationValues(crlList, ocspList, melrotorRevoc);
				return new Org.BouncyCastle.Asn1.Cms.Attribute(CryptoUtils.OID.getDOI("revocationValues"), new DerSet(revVals.ToAsn1Object()));
			} catch (Exception) {
				return null;
			}
		}

        /// <summary>
        /// Pairs a digest algorithm OID with an expected hash value; a null value means no hash was
        /// found, which GetRevocation4Signer checks before use.
        /// </summary>
        internal struct hashType {
			internal DerObjectIdentifier AlgorithmOid;
			internal byte[] value;
		}

    }
}
