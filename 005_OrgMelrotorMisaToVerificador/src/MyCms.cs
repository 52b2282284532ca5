/*
 * Verifies a CMS signature or time-stamp token by recomputing the digests its signers cover and
 * comparing them with the digests they carry. Each constructor calls tryProcess, which first
 * detects whether the encapsulated content is a time-stamp TstInfo. It then runs the checks in a
 * fixed order: internal signer checks, hashing of the signed data (attached content, a re-read of
 * the signature file, a detached file or the PDF byte ranges), recursion into time-stamp tokens,
 * and the extra PDF or time-stamp comparisons. Signers that share a digest algorithm share one
 * HashFilter, so each algorithm reads the data once. Nested tokens become child MyCms objects
 * linked by backreference, and searchFileSigned can later look for a detached data file beside the
 * signature and hash it.
 */
using iTextSharp.text.pdf;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Asn1.Oiw;
using Org.BouncyCastle.Asn1.Sec;
using Org.BouncyCastle.Asn1.Tsp;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.X509.Store;
using Org.Melrotor.MisaTo.NortaRio;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Org.Melrotor.MisaTo.Verificador
{
    public partial class MyCms
    {
        /// <summary>
        /// The firma being verified; it supplies the type, the file paths, the progress reporting
        /// and the globalMatches registry used when data is not yet available.
        /// </summary>
        public firma          reference;
        /// <summary>
        /// Parent MyCms when this object was built for a time-stamp token found in a parent
        /// signer's unsigned attributes; null at top level, and most branches test this to tell the
        /// two cases apart.
        /// </summary>
        public MyCms          backreference;
        public CmsSignedData  originalCMS;
        /// <summary>
        /// Parent signer whose unsigned attribute held this token; its signature value is what a
        /// nested time-stamp imprint is checked against.
        /// </summary>
        public SignerInformation signerReference;
        /// <summary>
        /// Set only when the encapsulated content parses as a TstInfo, in which case isTs is also
        /// set.
        /// </summary>
        public TstInfo        tinfo;


        /// <summary>
        /// Per-signer verification result; matchData starts true and is set from the hash
        /// comparison in tryMatches or CheckExtraMatches.
        /// </summary>
        public class Match
        {
            public enum Error
            {
                NONE,
                CERTIFICATE_NOT_FOUND,
                ERROR_DECRYPTING,
                NO_MESSAGEDIGEST,
                CORRUPT_MESSAGEDIGEST
            }
            public Error error = Error.NONE;
            public bool matchAttributes = true;
            public bool matchCounterSign = false;
            public bool matchData = true;
            //Propiedades añadidas
            public X509Certificate signerCert;
            /// <summary>
            /// Supplies the algorithm and the expected value that tryMatches compares against the
            /// computed hash.
            /// </summary>
            public DigestInfo digest;
            /// <summary>
            /// Computed digest, paired with the algorithm of digest, so both values can be shown
            /// side by side.
            /// </summary>
            public DigestInfo digestCMP;
        }

        /// <summary>
        /// One entry per signer; CheckExternalMatch, tryMatches and CheckExtraMatches read
        /// match.digest from each entry, so every entry must carry one before those run.
        /// </summary>
        public List<MySigner> signers = new List<MySigner>();
        /// <summary>
        /// Overall result for PDF byte ranges and time-stamp imprints; it starts true and is
        /// cleared or set by CheckExtraMatches and processHashTSP.
        /// </summary>
        public bool globalMatch = true;
        //Propiedades añadidas

        public Dictionary<string, HashFilter> hashSigners;
        /// <summary>
        /// Expected digest (PDF encapsulated content or time-stamp imprint); GlobalDigestCMP holds
        /// the value computed here for the same algorithm.
        /// </summary>
        public DigestInfo GlobalDigest;
        public DigestInfo GlobalDigestCMP;

        /// <summary>
        /// Running digest for one algorithm plus the signers that use it; value and processed are
        /// filled only once the data has been fully fed and DoFinal called.
        /// </summary>
        public class HashFilter {
            public IDigest            filter;
            public List<SignerInformation> signers;
            public byte[]             value;
            public bool               processed = false;

            /// <summary>
            /// DigestUtilities resolves the OID to a fresh digest instance and throws for an
            /// algorithm it does not recognise.
            /// </summary>
            public HashFilter(DerObjectIdentifier doi)
            {
                filter = DigestUtilities.GetDigest(doi);
                signers = new List<SignerInformation>();
            }
        }

        /// <summary>
        /// Callback used by searchFileSigned to test the candidate at index i; tryHard selects the
        /// stricter name comparison.
        /// </summary>
        private delegate void checkFile(FileInfo[] candidates, int i, bool tryHard);

        /// <summary>
        /// Data read from a PDF signature dictionary: the reader and dictionary are kept so
        /// processAllHashesPDF can later read the /ByteRange bytes.
        /// </summary>
        public class PDF_data
        {
            public PdfReader        reader;
            public PdfDictionary    dictionary;
            public List<X509Certificate> certs = new List<X509Certificate>();
            public DateTime?        datePDF = null;
            public string           nameSignature;
            public bool             wholeDocument = true;

            /// <summary>
            /// Reads the /M signing time; a date that fails to decode is ignored and datePDF stays
            /// null.
            /// </summary>
            public PDF_data(PdfDictionary v, PdfReader r)
            {
                dictionary = v;
                reader = r;
                PdfString _M = (PdfString)v.Get(PdfName.M);
                try
                {
                    if (_M != null)
                        datePDF = PdfDate.Decode(_M.ToString());
                }
                catch {}
                // Only the adbe.x509.rsa_sha1 subfilter stores its certificate chain in /Cert, so
                // certificates are parsed only in that case.
                PdfName subfilter = (PdfName)PdfReader.GetPdfObject(v.Get(PdfName.Subfilter));
                if (PdfName.AdbeX509RsaSha1.Equals(subfilter))
                {
                    PdfString contents = (PdfString)PdfReader.GetPdfObject(v.Get(PdfName.Cert));
                    X509CertificateParser cp = new X509CertificateParser();
                    // /Cert may hold one or several DER certificates; ReadCertificates returns all
                    // of them in order.
                    ICollection chain = cp.ReadCertificates(contents.GetBytes());
                    foreach (X509Certificate c in chain)
                        certs.Add(c);
                }
            }
        }

        /// <summary>
        /// Used for PDF signatures; pdfData must be set before tryProcess because the PDF branch of
        /// CheckExtraMatches reads its reader and byte ranges.
        /// </summary>
        public MyCms(CmsSignedData cms, firma reference, PdfDictionary d, PdfReader r)
        {
            originalCMS = cms;
            this.reference = reference;
            pdfData = new PDF_data(d, r);
            tryProcess();
        }

        /// <summary>
        /// Used for standalone signature files; pdfData stays unset, so this path must not be used
        /// for a top-level PDF_SIGNED firma.
        /// </summary>
        public MyCms(CmsSignedData cms, firma reference)
        {
            originalCMS = cms;
            this.reference = reference;
            tryProcess();
        }

        /// <summary>
        /// Builds a child for a time-stamp token; setting backreference and signerReference before
        /// tryProcess makes every check take its nested branch.
        /// </summary>
        private MyCms(CmsSignedData cms, firma reference, MyCms backreference, SignerInformation signerReference)
        {
			this.backreference = backreference;
            this.signerReference = signerReference;
            originalCMS = cms;
            this.reference = reference;
            tryProcess();
        }

        private void tryProcess()
        {
            try
            {
                // Only the top-level object of a PDF_SIGNED firma counts as PDF; its time-stamp
                // children do not.
                if (backreference == null && reference.tipo.Equals(firma.Tipo.PDF_SIGNED))
                    isPDF = true;
                else
                    isPDF = false;

                // Detects a time-stamp token by trying to parse the encapsulated content as a
                // TstInfo; any parse failure simply leaves isTs unchanged and the object is
                // treated as an ordinary signature.
                if (originalCMS.SignedContent != null)
                {
                    try
                    {
                        byte[] data = (byte[])originalCMS.SignedContent.GetContent();
                        TstInfo tinfo = TstInfo.GetInstance(Asn1Object.FromByteArray(data));
                        isTs        = true;
                        this.tinfo  = tinfo;
                    }
                    catch (Exception e) {}
                }
                
                // Order matters: signers must exist before they are grouped and hashed, and
                // children are built after the parent's hashing has run.
                CheckInternalMatch();
                CheckExternalMatch();
                CheckRecursiveObjects();
                CheckExtraMatches();
                CheckCounterSignatures();

            }
            catch (Exception e)
            {
                throw e;
            }
        }

        private void CheckInternalMatch()
        {
            CheckInternalMatch(originalCMS.GetSignerInfos());
        }

        /// <summary>
        /// Looks first for a unique certificate matching the SignerID among this signer's
        /// certificates; failing that, it returns the first certificate whose public key decrypts
        /// the signature into a well-formed DigestInfo, or null.
        /// </summary>
        private X509Certificate FindX509(SignerInformation si)
        {
            List<X509Certificate> branchX509 = CryptoUtils.getAllInternalX509(originalCMS, si);
            X509Certificate loopedCert = null;
            if (si.SignerID != null)
            {
                IX509Store store = X509StoreFactory.Create("Certificate/Collection", new X509CollectionStoreParameters(branchX509));
                var matches = store.GetMatches(si.SignerID);
                // Zero or several matches fall through to trial decryption instead of guessing.
                if (matches.Count == 1)
                    foreach (X509Certificate xx in matches) {
                        return xx;
                    }
            }

            foreach (X509Certificate x in branchX509)
            {
                try
                {
                    // Keys that cannot decrypt the value, such as non-RSA keys, throw or yield
                    // null and are skipped.
                    DigestInfo signedDigest = descifra(si.GetSignature(), x.GetPublicKey());
                    if (signedDigest != null)
                        return x;
                }
                catch (Exception)
                {

                }
            }
            return null;
        }

        /// <summary>
        /// Inverts an RSA PKCS#1 v1.5 signature with the public key (false selects decrypt mode)
        /// and decodes the recovered DigestInfo; any failure is printed and mapped to null.
        /// </summary>
        private DigestInfo descifra(byte[] sigvalue, AsymmetricKeyParameter pk)
        {
            try
            {
                IBufferedCipher cipher = CipherUtilities.GetCipher("RSA//PKCS1Padding");
                cipher.Init(false, pk);
                byte[] decryptedDigest = cipher.DoFinal(sigvalue);
                return DigestDecode(decryptedDigest);
            }
            catch (Exception e)
            {
                Console.Write(e.Message);
                return null;
            }
        }
        private DigestInfo DigestDecode(byte[] encoding)
        {
            // 0x30 is the DER SEQUENCE tag; recovered bytes starting with anything else cannot be
            // a DigestInfo.
            if (encoding[0] != 0x30)
                throw new IOException("not a digest info object");
            DigestInfo result = DigestInfo.GetInstance(Asn1Object.FromByteArray(encoding));
            // Re-encoding must reproduce the exact input length, so bytes trailing after the
            // DigestInfo cause rejection.
            if (result.GetEncoded().Length != encoding.Length)
                throw new Exception("malformed RSA signature");
            return result;
        }


        /// <summary>
        /// True only for a top-level, non-attached, non-PDF signature, which needs a separate data
        /// file to verify.
        /// </summary>
        public bool isNormalSignDetach()
        {
            if (backreference != null) return false;
            if (reference.hasAttach) return false;
            if (reference.tipo.Equals(firma.Tipo.PDF_SIGNED)) return false;
            return true;
        }

        /// <summary>
        /// A detached signature or a top-level time-stamp token both need external data.
        /// </summary>
        public bool isSignDetach()
        {
            if (isDirectTS())
                return true;
            if (isNormalSignDetach())
                return true;
            return false;
        }

        /// <summary>
        /// True when a data path is already known and this object is of a kind that uses one.
        /// </summary>
        public bool hasFileReference()
        {
            if (!Utilities.isEmpty(reference.fileSignedPath))
            {
                if (isPDF)
                    return true;
                if (isNormalSignDetach())
                    return true;
                if (isDirectTS())
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Same kinds as hasFileReference but without requiring a known path.
        /// </summary>
        public bool hasPossibleFileReference()
        {
            //No file, but possibly detached, let's check for the rest of that posibility
            if (isPDF)
                return true;
            if (isNormalSignDetach())
                return true;
            if (isDirectTS())
                return true;
            return false;

        }

        /// <summary>
        /// A time-stamp token counts as direct only at top level; nested tokens are checked against
        /// their parent's signature instead.
        /// </summary>
        public bool isDirectTS()
        {
            if (backreference != null) return false;
            if (isTs) return true;
            return false;
        }

        /// <summary>
        /// Groups signers by digest algorithm, chooses the data source for this object, hashes it
        /// through processAllHashes and then compares via tryMatches.
        /// </summary>
        private void CheckExternalMatch()
        {
            hashSigners = new Dictionary<string, HashFilter>();
            foreach (MySigner sig in signers) {
                DerObjectIdentifier doi = sig.match.digest.AlgorithmID.ObjectID;
                if (!hashSigners.ContainsKey(doi.Id))
                {
                    HashFilter hfilter = new HashFilter(doi);
                    hashSigners.Add(doi.Id, hfilter);
                }
                hashSigners[doi.Id].signers.Add(sig.sig);
            }

            // A nested token's data is its own encapsulated content, which must be present.
            if (backreference != null)
            {
                if (originalCMS.SignedContent != null)
                {
                    MemoryStream mb = new MemoryStream((byte[])originalCMS.SignedContent.GetContent());
                    processAllHashes(mb);
                }
                else
                    throw new Exception("¿Como es posible un CMS anidado sin SignedContent?"); //Supongo que es un error de este tipo. No debería de ocurrir. Es un CMS anidado sin SignedContent
            }
            else if (reference.hasAttach)
            {
                // The stream and progress are reset so a previous read does not leak into this
                // hash.
                reference.streamOnRead = null;
                reference.resetProgress();
                    if (originalCMS.SignedContent != null)
                    {
                        MemoryStream mb = new MemoryStream((byte[])originalCMS.SignedContent.GetContent());
                        reference.streamOnRead = mb;
                        processAllHashes(mb);
                    }
                    else
                    {
                        // With no encapsulated content in memory, the content is read again from
                        // disk, but only when the firma flagged overflow_data.
                        if (!reference.overflow_data)
                            throw new Exception("No hay datos adjuntos pero debería haberlos");
                        reference.mainStatus = firma.Status.READING_HASH;
                        Stream streamData= new FileStream(reference.filePath, FileMode.Open, FileAccess.Read);
                        reference.streamOnRead = streamData;
                        CmsSignedDataParser sp = null;
                        // The parser input is chosen by encoding: raw DER, Base64, or PEM
                        // unwrapped and then Base64-decoded.
                        if (reference.tipo == firma.Tipo.PKCS7_BINARY)
                            sp = new CmsSignedDataParser(streamData);
                        else if (reference.tipo == firma.Tipo.PKCS7_B64)
                            sp = new CmsSignedDataParser(new Base64StreamReader(streamData));
                        else if (reference.tipo == firma.Tipo.PKCS7_PEM)
                            sp = new CmsSignedDataParser(new Base64StreamReader(new PemStreamReader(streamData, "PKCS7")));
                        // The signed content is streamed through the digests; both streams are
                        // closed afterwards.
                        CmsTypedStream ctm = sp.GetSignedContent();
                        processAllHashes(ctm.ContentStream);
                        Utilities.tryClose(ctm.ContentStream);
                        Utilities.tryClose(streamData);
                    }
            }
            else if (reference.tipo.Equals(firma.Tipo.PDF_SIGNED) && backreference == null)
            {
                //Vamos a intentar leerlo después
                return;
            }
            else
            {
                // Detached signature with a known data file: hash that file directly.
                if (reference.fileSignedPath != null)
                {
                    reference.streamSigned = new FileStream(reference.fileSignedPath, FileMode.Open, FileAccess.Read);
                    processAllHashes(reference.streamSigned);
                    Utilities.tryClose(reference.streamSigned);
                }
                else
                {
                    // No data file yet: each algorithm is registered with globalMatches for a
                    // later attempt, and since the filters stay unprocessed, tryMatches marks
                    // these signers matchData false.
                    foreach (var ms in hashSigners)
                    {
                        reference.globalMatches.addSigners(this, ms.Key);
                    }
                }
            }
            
            // Not reached for a top-level PDF, which returns early and is compared in
            // CheckExtraMatches.
            tryMatches();
            

        }

        /// <summary>
        /// For each signer whose algorithm was hashed, records the computed digest and sets
        /// matchData from a byte comparison; unprocessed algorithms give false. Returns whether at
        /// least one signer matched, which searchFileSigned uses to accept a candidate file.
        /// </summary>
        private bool tryMatches()
        {
            bool somethingMatched = false;
            foreach (MySigner mysig in signers)
            {
                string doi = mysig.match.digest.AlgorithmID.ObjectID.Id;
                if (!hashSigners[doi].processed)
                {
                    //This can happen if the match comes from Stream receptions
                    mysig.match.matchData = false;
                    continue;
                }
                mysig.match.digestCMP = new DigestInfo(mysig.match.digest.AlgorithmID, hashSigners[doi].value);
                if (CompareArray(mysig.match.digest.GetDigest(), hashSigners[doi].value))
                {
                    mysig.match.matchData = true;
                    somethingMatched = true;
                }
                else
                {
                    mysig.match.matchData = false;
                }
            }
            return somethingMatched;
        }

        /// <summary>
        /// Handles comparisons outside the per-signer data hash: PDF byte ranges, a nested
        /// time-stamp against its parent's signature, and a top-level time-stamp against its data
        /// file.
        /// </summary>
        private void CheckExtraMatches()
        {
            if (reference.tipo.Equals(firma.Tipo.PDF_SIGNED) && backreference == null)
            {
                // With encapsulated content present, that content is treated as a SHA-1 digest of
                // the byte ranges; for example, 20 content bytes are compared with the 20-byte
                // SHA-1 of the ranges, and any other length gives false.
                if (originalCMS.SignedContent != null)
                {
                    var PDFSigners = new Dictionary<string, HashFilter>();
                    string sha1Id = OiwObjectIdentifiers.IdSha1.Id;
                    PDFSigners.Add(sha1Id, new HashFilter(OiwObjectIdentifiers.IdSha1));
                    processAllHashesPDF(PDFSigners);
                    globalMatch = CompareArray(PDFSigners[sha1Id].value, (byte[])originalCMS.SignedContent.GetContent());
                    GlobalDigest = new DigestInfo(new AlgorithmIdentifier(OiwObjectIdentifiers.IdSha1), (byte[])originalCMS.SignedContent.GetContent());
                    GlobalDigestCMP = new DigestInfo(new AlgorithmIdentifier(OiwObjectIdentifiers.IdSha1), PDFSigners[sha1Id].value);
                }
                else
                {
                    // Without encapsulated content, the byte ranges are fed to every signer
                    // algorithm and globalMatch becomes the AND of all per-signer results; one
                    // unprocessed algorithm makes it false.
                    processAllHashesPDF(hashSigners);
                    globalMatch = true;
                    foreach (MySigner mysig in signers)
                    {
                        string doi = mysig.match.digest.AlgorithmID.ObjectID.Id;
                        if (!hashSigners[doi].processed)
                        {
                            mysig.match.matchData = false;
                            globalMatch = false;
                            continue;
                        }
                        mysig.match.matchData = CompareArray(mysig.match.digest.GetDigest(), hashSigners[doi].value);
                        mysig.match.digestCMP = new DigestInfo(mysig.match.digest.AlgorithmID, hashSigners[doi].value);
                        globalMatch = globalMatch && mysig.match.matchData;
                    }
                }

            }
            else
            {

                // A nested object is accepted only as a time-stamp token; anything else throws.
                if (backreference != null)
                {
                    globalMatch = false;
                    if (isTs)
                    {
                        MessageImprint messageImprint = tinfo.MessageImprint;
                        IDigest digester = DigestUtilities.GetDigest(messageImprint.HashAlgorithm.ObjectID);
                        // An imprint whose length differs from the algorithm's digest size returns
                        // early, leaving globalMatch false and both global digests unset.
                        if (messageImprint.GetHashedMessage().Length != digester.GetDigestSize()) return;
                        // The imprint of a signature time-stamp covers the parent signer's
                        // signature value, so that value is hashed here.
                        byte[] resbuf = signerReference.GetSignature();
                        digester.BlockUpdate(resbuf, 0, resbuf.Length);
                        byte[] dig = new byte[digester.GetDigestSize()];
                        digester.DoFinal(dig, 0);
                        GlobalDigest = new DigestInfo(messageImprint.HashAlgorithm, messageImprint.GetHashedMessage());
                        GlobalDigestCMP = new DigestInfo(messageImprint.HashAlgorithm, dig);
                        if (CompareArray(messageImprint.GetHashedMessage(), dig))
                        {
                            globalMatch = true;
                        }
                    }
                    else
                        throw new Exception("Tenemos un 'CounterSignature' no controlado");
                        
                }
                else if (isTs)
                {
                    // A top-level time-stamp token with no data file is registered for a later
                    // attempt and left unmatched.
                    globalMatch = false;
                    if (Utilities.isEmpty(reference.fileSignedPath))
                    {
                        reference.globalMatches.addSigners(this, tinfo.MessageImprint.HashAlgorithm.ObjectID.Id);
                        return;
                    }
                    reference.streamSigned = new FileStream(reference.fileSignedPath, FileMode.Open, FileAccess.Read);
                    processHashTSP(reference.streamSigned);
                    Utilities.tryClose(reference.streamSigned);
                }
            }
        }
        

        private void CheckCounterSignatures()
        {
        }

        //Divide entre archivo datos / firma y busca la firma (puede que no esté adjunta o no haya
        //-busca el archivo de la firma. Si no existe, se comprueba que no sea porque está incluida como attached.
        //-Lo revisaremos bien con la clasificación de firmas.
        //isSignDetach esta comprobación determina si necesitamos un archivo externo para verificar la firma
        //porque una firma normal no adjunta, necesita localizar un archivo externo
        // Lo mismo pasa con un TimeStamp Directo.
        // Si es un PDF, no tendremos un archivo explicito, ya que estará dentro.
        //hasPossibleFileReference debe ser realizada después de haberse realizado el primer intento de lectura de datos firmados
        public void searchFileSigned(bool tryOnly)
        {
            // The first signer carrying a size attribute decides checkSize; -1 means no size is
            // known.
            int checkSize = -1;
            foreach (MySigner mysig in signers)
            {
                checkSize = getSignedDataSize(mysig.sig);
                if (checkSize != -1) break;
            }
            try
            {
                string dirname = Directory.GetParent(reference.filePath).Name; //Leemos el directorio actual

                FileInfo[] dirFiles = Directory.GetParent(reference.filePath).GetFiles(); //Lo listamos
                FileInfo mainChecked = new FileInfo(reference.filePath);

                bool foundOne = false;

                // On a name match it opens the file, records it as fileSignedPath and verifies it
                // as a detached signature or as a direct time-stamp; foundOne reflects the result.
                // DoFinal resets BouncyCastle digests, so each new candidate is hashed from a
                // clean state.
                checkFile check = (candidates, i, tryHard) =>
                {
                    FileInfo fi = candidates[i];
                    if (archivo.checkFileCoincidence(reference.filePath, fi.Name, tryHard))
                    {
                        reference.streamSigned = new FileStream(candidates[i].FullName, FileMode.Open, FileAccess.Read);
                        reference.fileSignedPath = candidates[i].FullName;
                        if (isNormalSignDetach())
                        {
                            processAllHashes(reference.streamSigned);
                            foundOne = tryMatches();
                        }
                        else
                        {
                            foundOne = processHashTSP(reference.streamSigned);
                        }

                        // A verified file that globalMatches does not already list is flagged as
                        // coming from outside the processed set.
                        if (foundOne && !Program.globalMatches.files.Contains(fi.FullName))
                        { 
                            reference.reference.fromOutside = true;
                        }
                        Utilities.tryClose(reference.streamSigned);
                    }
                };
                
                // With a known size, only files of exactly that length are tried; for example, a
                // checkSize of 1024 skips a 1025-byte file even if its name matches.
                if (checkSize >= 0)
                {
                    for (int i = 0; i < dirFiles.Length; i++)
                    {
                        //Se utilizan 2 algoritmos, como se va mejorando la búsqueda, hay veces que el primero
                        //falla, pero el segundo puede que salga bien.
                        FileInfo fi = dirFiles[i];
                        if (fi.Length == checkSize)
                        {
                            check(dirFiles, i, true);

                            if (foundOne && !Program.globalMatches.files.Contains(fi.FullName))
                            {
                                reference.reference.fromOutside = true;
                            }
                            if (foundOne) break;
                        }
                    }
                    //No hay coincidencia, procedemos con un desarrollo más debil, aceptamos archivos con mismo tamaño
                    if (!foundOne)
                    {
                        for (int i = 0; i < dirFiles.Length; i++)
                        {
                            //Se utilizan 2 algoritmos, como se va mejorando la búsqueda, hay veces que el primero
                            //falla, pero el segundo puede que salga bien.
                            FileInfo fi = dirFiles[i];
                            if (fi.Length == checkSize)
                            {
                                check(dirFiles, i, false);
                                if (foundOne)
                                    break;
                            }
                        }
                    }
                }
                else
                {
                    // Without a size, every file in the directory is tried, strict pass first.
                    for (int i = 0; i < dirFiles.Length; i++)
                    {
                        check(dirFiles, i, true);
                        if (foundOne)
                            break;
                    }
                    if (!foundOne)
                    {
                        for (int i = 0; i < dirFiles.Length; i++)
                        {
                            check(dirFiles, i, false);
                            if (foundOne) break;
                        }
                    }
                }
                // With tryOnly and no success the path is cleared; otherwise fileSignedPath keeps
                // the last candidate whose name matched, even if its hash did not.
                if (tryOnly)
                    if (!foundOne)
                        reference.fileSignedPath = null;
            }
            catch (Exception e)
            {
                LogReg.Log(e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Reads the data-size value from the signed attribute named through CryptoUtils.OID; a
        /// missing attribute or a wrong type throws and becomes -1.
        /// </summary>
        private int getSignedDataSize(SignerInformation si)
        {
            try
            {
                Org.BouncyCastle.Asn1.Cms.Attribute melrotorSize = si.SignedAttributes[CryptoUtils.OID.getDOI("misaToedDataSize")];
                DerInteger size = (DerInteger) melrotorSize.AttrValues[0];
                return size.Value.IntValue;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// Hashes the stream with the imprint's algorithm and compares the result with the imprint,
        /// setting globalMatch only on success. The caller closes the stream.
        /// </summary>
        private bool processHashTSP(Stream mb)
        {
            MessageImprint messageImprint = tinfo.MessageImprint;
            // An existing GlobalDigest is kept, so repeated candidate checks do not overwrite it.
            if (GlobalDigest == null)
                GlobalDigest = new DigestInfo(messageImprint.HashAlgorithm, messageImprint.GetHashedMessage());
            IDigest filter = DigestUtilities.GetDigest(messageImprint.HashAlgorithm.ObjectID);
            // An imprint of the wrong length for its algorithm can never match, so the data is not
            // read.
            if (messageImprint.GetHashedMessage().Length != filter.GetDigestSize()) return false;
            byte[] buffer = new byte[8192];
            int read = 0;
            while (true)
            {
                // Progress is advanced once per 8192-byte chunk, including the final empty read.
                reference.updateProgress();
                read = mb.Read(buffer, 0, buffer.Length);
                if (read <= 0)
                    break;
                {
                    filter.BlockUpdate(buffer, 0, read);
                }
            }
            byte[] resultado = new byte[filter.GetDigestSize()];
            filter.DoFinal(resultado, 0);
            GlobalDigestCMP = new DigestInfo(messageImprint.HashAlgorithm, resultado);
            if (CompareArray(messageImprint.GetHashedMessage(), resultado))
            {
                globalMatch = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Feeds the stream to every algorithm in hashSigners in one pass, then finalizes each
        /// digest and marks it processed so tryMatches can use it. The stream is closed here.
        /// </summary>
        private void processAllHashes(Stream mb)
        {
            FileData tf = null;
            try{ tf = reference.reference;} catch{}
            byte[] buffer = new byte[8192];
            long fileLength = 0;
            // For a stream that cannot seek, the length is left at 0 and no percentage is shown.
            if (mb.CanSeek)
            {
                fileLength = mb.Length;
            }
            long sumaLenght = 0;
            int change = 0;
            // The file's previous status is saved so it can be restored after the temporary
            // HASHING status; ERROR is only a default for when no FileData is available.
            FileData.status _fstatus = FileData.status.ERROR;
            if (tf != null) _fstatus = tf._status;
            while (true)
            {
                //Actualizamos el progreso
                int read = mb.Read(buffer, 0, buffer.Length);
                if (read <= 0) break;

                sumaLenght += read;
                if (tf != null && fileLength > 0)
                {
                    change++;
                    // Status text is refreshed once every 101 chunks, about 827 KB with this
                    // buffer; after 4,000,000 of 8,000,000 bytes it reads "(50%)".
                    if (change > 100)
                    {
                        change = 0;
                        tf.change_status(FileData.status.HASHING, string.Format("({0:0}%)", ((sumaLenght * 100.0) / fileLength)));
                    }
                }
                // Each chunk goes to every algorithm, so the data is read only once regardless of
                // how many algorithms there are.
                foreach (var m in hashSigners)
                {
                    m.Value.filter.BlockUpdate(buffer, 0, read);
                }
            }
            if (tf != null)
                tf.change_status(_fstatus);
            foreach (var m in hashSigners)
            {
                int resLen = m.Value.filter.GetDigestSize();
                m.Value.value = new byte[resLen];
                m.Value.filter.DoFinal(m.Value.value, 0);
                m.Value.processed = true;
            }
            mb.Close();
            reference.finishProgress();
        }


        /// <summary>
        /// Hashes the PDF bytes named by the signature's /ByteRange into every filter in
        /// PDFSigners, then finalizes them all and marks them processed.
        /// </summary>
        private void processAllHashesPDF(Dictionary<string, HashFilter> PDFSigners)
        {
            RandomAccessFileOrArray raf = pdfData.reader.SafeFile;
            PdfArray byteRanges = (PdfArray)PdfReader.GetPdfObject(pdfData.dictionary.Get(PdfName.Byterange));
            try
            {
                // The reader's file is reopened before seeking and closed afterwards.
                raf.ReOpen();
                byte[] buf = new byte[8192];
                IList<PdfObject> ar = byteRanges.ArrayList;
                // ByteRange is a flat list of (start, length) pairs; ++index consumes the length.
                // For example, [0 840 960 240] hashes bytes 0–839, then 960–1199.
                for (int index = 0; index < ar.Count; ++index)
                {
                    int start = ((PdfNumber)ar[index]).IntValue;
                    int length = ((PdfNumber)ar[++index]).IntValue;
                    raf.Seek(start);
                    while (length > 0)
                    {
                        int read = raf.Read(buf, 0, Math.Min(length, buf.Length));
                        if (read <= 0)
                            break;
                        length -= read;
                        foreach (var m in PDFSigners)
                        {
                            m.Value.filter.BlockUpdate(buf, 0, read);
                        }
                    }
                }
                
            } catch {
            }
            try
            {
                raf.Close();
            }
            catch {
            }
            foreach (var m in PDFSigners)
            {
                int resLen = m.Value.filter.GetDigestSize();
                m.Value.value = new byte[resLen];
                m.Value.filter.DoFinal(m.Value.value, 0);
                m.Value.processed = true;
            }
            reference.finishProgress();
        }
        //------------------ CMS RECURSIVO
        private void CheckRecursiveObjects()
        {
            foreach (MySigner sig in signers)
            {
                SignerInformation signer = sig.sig;
                var tspArray = CryptoUtils.getSignedData(signer.UnsignedAttributes, "timeStampToken");

                List<CmsSignedData> currentArray = new List<CmsSignedData>();

                if (tspArray != null)
                    currentArray.AddRange(tspArray);
                foreach (CmsSignedData cms in currentArray)
                {
                    MyCms cmsChild = new MyCms(cms, reference, this, sig.sig);
                    sig.cmsChilds.Add(cmsChild);
                }
            }
        }

        //-------------- UTILIDADES -------------------
        private bool CompareArray(byte[] original, byte[] cmp)
        {
            if (original == null || cmp == null)
                return false;
            if (original.Length != cmp.Length)
                return false;
            for (int x = 0; x < original.Length; x++) {
                if (original[x] != cmp[x])
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Collects the certificates of every signer in this CMS, then those of each ancestor
        /// through backreference, so a time-stamp child also sees its parents' certificates;
        /// duplicates are kept.
        /// </summary>
        internal List<X509Certificate> getAllInternalX509Recursive()
        {
            List<X509Certificate> resultListX509 = new List<X509Certificate>();
            foreach (SignerInformation _si in originalCMS.GetSignerInfos().GetSigners())
            {
                var tmpX509 = CryptoUtils.getAllInternalX509(originalCMS, _si);
                if(tmpX509 != null && tmpX509.Count > 0 )
                    resultListX509.AddRange(tmpX509);
            }
            if (backreference != null)
            {
                resultListX509.AddRange(backreference.getAllInternalX509Recursive());
            }
            return resultListX509;
        }
    }
}
