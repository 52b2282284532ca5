/*
 * Works out the format of a signature file by trying readers in turn, and turns every signature
 * found into a MyCms entry while reporting progress through onChangeStatus. A public start stores
 * the paths, then runs the private start either on a MyBackgroundWorker2 that locks the given
 * form, or synchronously when no form is given. The private start tries, in order: signed PDF,
 * binary timestamp response, binary PKCS#7, base64 timestamp response, base64 PKCS#7 and PEM
 * PKCS#7. It stops at the first attempt that sets flagToOut, and it logs and skips any attempt
 * that throws. The PKCS#7 paths first drain the signed content with tryDrain, which sets attach,
 * hasAttach and overflow_data, and then rebuild the CMS with parserToCms. The run ends with FINISH
 * when a format matched and PROCESSING_FINISHED otherwise.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.IO;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.X509.Store;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security.Certificates;
using iTextSharp.text.xml;
using iTextSharp.text.pdf;
using iTextSharp.text;


namespace Org.Melrotor.MisaTo.Verificador
{
    public partial class firma
    {

        /// <summary>
        /// Sent to listeners. RESET starts a drain, mainStatus carries percent updates,
        /// PROCESSING_FINISHED ends a drain or a run where no format matched, and FINISH ends a run
        /// that matched.
        /// </summary>
        public enum Status
        {
            RESET = 0,
            SEARCHING_FILE,
            READING_DATA,
            FINISH,
            READING_HASH,
            PROCESSING_FINISHED
        };

        /// <summary>
        /// Holds the format currently being tried. After a run it is the matched format, or NONE
        /// when every attempt failed.
        /// </summary>
        public enum Tipo
        {
            NONE = 0,
            PKCS7_BINARY,
            PKCS7_B64,
            PKCS7_PEM,
            TSR_BINARY,
            TSR_B64,
            PDF_SIGNED
        };

        /// <summary>
        /// Largest amount of signed content, in bytes, that tryDrain keeps in memory. Beyond it the
        /// buffer is dropped and overflow_data is set.
        /// </summary>
        private const int MAX_INTERNAL_DATA = 500000;
        /// <summary>
        /// Files larger than this many bytes are not tried as timestamp responses.
        /// </summary>
        private const int MAX_TSR_SIZE = 300000;

        public class StatusData
        {
            /// <summary>
            /// Only updateProgress fills this in. Every other notification leaves it at 0.
            /// </summary>
            public int percentPosition;
            public firma reference;
            public StatusData(firma f)
            {
                this.reference = f;
            }
        }

        public delegate void changedStatusEvent(Status status, StatusData statusData);

        private delegate void firmaBack();

        private firma.GlobalMatches gm;

        public GlobalMatches globalMatches
        {
            get
            {
                return gm;
            }
        }

        /// <summary>
        /// The three-argument start stores its worker in this object's backwork.
        /// </summary>
        internal FileData reference = null;
        public bool unaccesible_file = false;

        /// <summary>
        /// Total bytes of signed content counted by tryDrain. It stays -1 until a drain completes.
        /// </summary>
        public long sizeContent = -1;

        /// <summary>
        /// updateProgress computes the percentage from this stream's position and length.
        /// </summary>
        internal Stream streamOnRead = null;
        internal Stream streamSigned = null;

        public String fileSignedPath;

        public String filePath;

        /// <summary>
        /// True when the signature carries its content. attach holds those bytes only while they
        /// fit under MAX_INTERNAL_DATA.
        /// </summary>
        public bool hasAttach;
        private byte[] attach;

        public bool overflow_data;
        public bool shouldBeTimestamp;

        public List<MyCms> myCms = new List<MyCms>();

        public Tipo tipo = Tipo.NONE;

        public PdfReader pdf;

        internal firma(GlobalMatches gm, FileData reference)
        {
            this.gm = gm;
            this.reference = reference;
        }

        /// <summary>
        /// These predicates consult only the first MyCms. Before any signature is parsed they
        /// return false.
        /// </summary>
        public bool isDirectTS()
        {
            if (myCms != null && myCms.Count > 0)
                return myCms[0].isDirectTS();
            else return false;
        }

        public bool isNormalSignDetach()
        {
            if (myCms != null && myCms.Count > 0)
                return myCms[0].isNormalSignDetach();
            else return false;
        }

        public bool isSignDetach()
        {
            if (myCms != null && myCms.Count > 0)
                return myCms[0].isSignDetach();
            return false;
        }

        public bool hasFileReference()
        {
            if (myCms != null && myCms.Count > 0)
                return myCms[0].hasFileReference();
            return false;
        }

        public bool hasPossibleFileReference()
        {
            if (myCms != null && myCms.Count > 0)
                return myCms[0].hasPossibleFileReference();
            return false;
        }


        public bool needFile
        {
            get
            {
                // True when there is neither embedded content nor a separate signed stream, so the
                // signed data must come from another file.
                return !hasAttach && streamSigned == null;
            }
        }

        /// <summary>
        /// Rebuilds an in-memory CmsSignedData from the streaming parser. Certificates, attribute
        /// certificates, CRLs and signers are copied into a generator. A missing store is skipped,
        /// but a signer failure propagates, so the caller's format attempt fails.
        /// </summary>
        private void parserToCms(CmsSignedDataParser parser) {
            if (parser == null) return;
            CmsSignedDataGenerator gen = new CmsSignedDataGenerator(new Org.BouncyCastle.Security.SecureRandom(new byte[16]));           

            // Can be null
            try
            {
                IX509Store certs = parser.GetCertificates("COLLECTION");
                if (certs != null)
                {
                    gen.AddCertificates(certs);
                }
            }
            catch (Exception)
            {
            }

            // Can be null
            try
            {
                IX509Store attrCerts = parser.GetAttributeCertificates("COLLECTION");

                if (attrCerts != null)
                {
                    gen.AddAttributeCertificates(attrCerts);
                }
            }
            catch (Exception)
            {

            }


            // Can be null
            try
            {

                IX509Store crls = parser.GetCrls("COLLECTION");

                if (crls != null)
                {
                    gen.AddCrls(crls);
                }
            }
            catch (Exception)
            {

            }

            // Can be null
            try
            {
                SignerInformationStore signerInfos = parser.GetSignerInfos();

                if (signerInfos != null)
                {
                    gen.AddSigners(signerInfos);
                }
            }
            catch (Exception)
            {
                // Unreadable signer infos fail this format: no CMS without its signers is built.
                throw;
            }

            CmsProcessableByteArray cba;

            // The drained content is passed on only when it was kept in memory. Otherwise cba is
            // null.
            if (hasAttach && !overflow_data && attach != null)
            {
                cba = new CmsProcessableByteArray(attach);
            }
            else
            {
                cba = null;
            }

            CmsSignedData signedData = gen.Generate(cba, false);


            try
            {
                // The data is already copied into signedData, so a failure while closing is
                // ignored.
                parser.Close();
            }
            catch
            {

            }
            
            myCms.Add(new MyCms(signedData,this)); 
        
        }

        private changedStatusEvent statusChanged;

        /// <summary>
        /// Handlers are added and removed under a lock on this instance.
        /// </summary>
        public event changedStatusEvent onChangeStatus
        {
            add
            {
                lock (this)
                {
                    statusChanged += value;
                }
            }
            remove
            {
                lock (this)
                {
                    statusChanged -= value;
                }
            }
        }


        /// <summary>
        /// Replaces, rather than adds to, this instance's listeners with those of f, so both
        /// objects report to the same handlers.
        /// </summary>
        public void cloneOnChangeStatus(firma f)
        {
            this.statusChanged = f.statusChanged;
        }


        private MyBackgroundWorker2 bw = null;


        /// <summary>
        /// When a worker is set, the handler call is wrapped in a delegate and handed to
        /// bw.NotifyLock. Otherwise listeners run directly on the calling thread.
        /// </summary>
        internal void notifyChangeStatus(Status status, StatusData statusData)
        {
            if (bw != null)
            {
                bw.NotifyLock(new firmaBack(delegate()
                {
                    if (statusChanged != null)
                    {
                        statusChanged(status, statusData);
                    }
                }), new object[0]);
            }
            else
            {
                if (statusChanged != null)
                {
                    statusChanged(status, statusData);
                }
            }
        }

        private void start(MyBackgroundWorker2 mw)
        {
            Stream fst = null;

            CmsSignedDataParser parser;

            int index = 0;
            // Set by the attempt that recognised the file. It ends the loop.
            bool flagToOut = false;

            streamOnRead = null;
            do
            {

                try
                {
                    mainStatus = Status.READING_DATA;
                    switch (index)
                    {

                        // A file that cannot be opened sets unaccesible_file. The later cases open
                        // it again, and their failures are logged.
                        case 0:
                            tipo = Tipo.PDF_SIGNED;
                            try
                            {
                                fst = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                            }
                            catch (Exception)
                            {
                                unaccesible_file = true;
                                break;
                            }

                            streamOnRead = fst;

                            try
                            {
                                // checkIfPdf rewinds the stream, so PdfReader reads from byte 0.
                                if (!checkIfPdf(fst))
                                {
                                    break;
                                }
                                else
                                {
                                    pdf = new PdfReader(fst);
                                    
                                }
                            }
                            catch {
                                throw new Exception("PDF error");
                            }

                            pdfToMyCMS(pdf);

                            // A PDF without signatures leaves myCms empty, so the loop goes on to
                            // the other formats.
                            if (myCms.Count != 0)
                            {
                                flagToOut = true;
                                fileSignedPath = filePath;
                            }
                            break;
                        case 1:
                            tipo = Tipo.TSR_BINARY;
                            fst = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                            streamOnRead = fst;

                            // Example: a 400,000-byte file skips this attempt without an error and
                            // moves on to binary PKCS#7.
                            if (new FileInfo(filePath).Length <= MAX_TSR_SIZE)
                            {
                                TimeStampResponse tsr = new TimeStampResponse(fst);
                                shouldBeTimestamp = true;
                                hasAttach = true;
                                Utilities.tryClose(fst);
                                tsrToCms(tsr);
                                flagToOut = true;

                                index = 6;
                            }

                            break;
                        case 2:
                            tipo = Tipo.PKCS7_BINARY;
                            fst = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                            streamOnRead = fst;
                            parser = new CmsSignedDataParser(fst);
                            // Must run before parserToCms, because it sets attach and hasAttach,
                            // which the rebuild reads.
                            tryDrain(parser);
                            parserToCms(parser);
                            flagToOut = true;
                            break;
                        case 3:
                            tipo = Tipo.TSR_B64;
                            fst = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                            if (new FileInfo(filePath).Length <= MAX_TSR_SIZE)
                            {
                                streamOnRead = fst;
                                TimeStampResponse tsr = new TimeStampResponse(new Base64StreamReader(fst));
                                shouldBeTimestamp = true;
                                hasAttach = true;
                                Utilities.tryClose(fst);
                                tsrToCms(tsr);
                                flagToOut = true;
                            }
                            break;
                        case 4:
                            tipo = Tipo.PKCS7_B64;
                            fst = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                            streamOnRead = fst;
                            parser = new CmsSignedDataParser(new Base64StreamReader(fst));
                            tryDrain(parser);
                            parserToCms(parser);
                            flagToOut = true;
                            break;
                        case 5:
                            tipo = Tipo.PKCS7_PEM;
                            fst = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                            streamOnRead = fst;
                            parser = new CmsSignedDataParser(new Base64StreamReader(new PemStreamReader(fst, "PKCS7")));
                            tryDrain(parser);
                            parserToCms(parser);
                            flagToOut = true;
                            break;


                        // Reached only when no earlier attempt matched. It leaves tipo at NONE.
                        case 6:

                            tipo = Tipo.NONE;
                            fst = null;
                            streamOnRead = null;
                            break;
                    }
                }
                catch (Exception e)
                {
                    // Any failing attempt is only logged, and the loop then moves to the next
                    // index.
                    LogReg.Log(e.Message);
                    LogReg.Log(e.StackTrace);
                }

                Utilities.tryClose(fst);

                index++;
            } while (index <= 6 && !flagToOut);


            if (!flagToOut)
            {
                notifyChangeStatus(Status.PROCESSING_FINISHED, new StatusData(this));
            }
            else
            {
                notifyChangeStatus(Status.FINISH, new StatusData(this));
            }
        }


        /// <summary>
        /// Looks for "%PDF-" anywhere in the first 1024 bytes, not only at offset 0, and then
        /// rewinds the stream.
        /// </summary>
        private bool checkIfPdf(Stream f)
        {
            byte[] buf = new byte[1024];
            int read = f.Read(buf, 0, buf.Length);
            f.Seek(0, SeekOrigin.Begin);
          

            return ArrayContains(buf, "%PDF-");
        }


        /// <summary>
        /// Walks the buffer once, counting how many bytes of foundString in a row have matched.
        /// Example with "%%PDF-": the first '%' matches, the second '%' breaks the match but
        /// restarts the count at 1, and "PDF-" then completes it.
        /// </summary>
        private Boolean ArrayContains(Byte[] buffer, String foundString)
        {
            Byte[] foundBytes = Encoding.UTF8.GetBytes(foundString);
            Int32 i = 0;
            for (Int32 j = 0; j < buffer.Length; j++)
            {
                // se l'elemento i è uguale a quello j passo a quello dopo, altrimenti ripartiamo da capo
                if (buffer[j] == foundBytes[i])
                {
                    i++;
                    // trovati tutti, usciamo
                    if (i == foundBytes.Length)
                    {
                        return true;
                    }
                }
                else
                {
                    // The byte that broke the match may start a new one ("%%PDF-").
                    i = buffer[j] == foundBytes[0] ? 1 : 0;
                }
            }
            return false;
        }

        /// <summary>
        /// Re-parses the certificate's TBS part to take its issuer and serial number, and wraps
        /// them as an IssuerAndSerialNumber signer id. A parse failure becomes an
        /// ArgumentException.
        /// </summary>
        public static SignerIdentifier GetSignerIdentifier(X509Certificate cert)
        {
            TbsCertificateStructure tbsCert;
            try
            {
                tbsCert = TbsCertificateStructure.GetInstance(Asn1Object.FromByteArray(cert.GetTbsCertificate()));
            }
            catch (Exception e)
            {
                throw new ArgumentException("can't extract TBS structure from this cert");
            }

            IssuerAndSerialNumber encSid = new IssuerAndSerialNumber(tbsCert.Issuer, tbsCert.SerialNumber.Value);
            return new SignerIdentifier(encSid);
        }

        /// <summary>
        /// Each signature field becomes one MyCms that records the field name and whether the
        /// signature covers the whole document. Any exception ends the loop silently, and entries
        /// already added are kept.
        /// </summary>
        private void pdfToMyCMS(PdfReader pdf)
        {
            try
            {
                AcroFields af = pdf.AcroFields;
                IList<string> names = af.GetSignatureNames();
                if (names.Count == 0)
                {
                    return;
                }


                CmsSignedData signedData = null;

               

                foreach (string name in names)
                {
                    PdfDictionary pdfDictionary = af.GetSignatureDictionary(name);

                    try { af.VerifySignature(name); } catch { } // throws for ECDSA; /Contents is checked below with BouncyCastle
                    PdfName sub = (PdfName)PdfReader.GetPdfObject(pdfDictionary.Get(PdfName.Subfilter));
                    PdfString contents = (PdfString)PdfReader.GetPdfObject(pdfDictionary.Get(PdfName.Contents));
                    // For this subfilter, Contents holds a bare RSA signature, not a CMS. It is
                    // wrapped into a SHA-1 signer built from the first certificate in the Cert
                    // entry. A dictionary without SubFilter has sub null.
                    if (PdfName.AdbeX509RsaSha1.Equals(sub))
                    {
                        PdfString cert = (PdfString)PdfReader.GetPdfObject(pdfDictionary.Get(PdfName.Cert));
                        X509CertificateParser cp = new X509CertificateParser();
                        ArrayList x509certs = new ArrayList();
                        foreach (X509Certificate x in cp.ReadCertificates(cert.GetBytes()))
                        {
                            x509certs.Add(x);
                        }


                        // The first certificate in the Cert entry is taken to be the signer.
                        SignerIdentifier sid = GetSignerIdentifier((X509Certificate)x509certs[0]);
                        AlgorithmIdentifier alg_sha1 = new AlgorithmIdentifier(Org.BouncyCastle.Asn1.Oiw.OiwObjectIdentifiers.IdSha1);
                        AlgorithmIdentifier alg_sign = new AlgorithmIdentifier(Org.BouncyCastle.Asn1.Oiw.OiwObjectIdentifiers.Sha1WithRsa);
                        Asn1OctetString as1os = (Asn1OctetString)Org.BouncyCastle.Asn1.Asn1OctetString.FromByteArray(contents.GetBytes());
                        Org.BouncyCastle.Asn1.Cms.SignerInfo si = new Org.BouncyCastle.Asn1.Cms.SignerInfo(sid, alg_sha1, (Asn1Set)null, alg_sign, as1os, (Asn1Set)null);
                        /* SignerInformation ctor is internal: build SignedData directly */


                        Asn1EncodableVector certv = new Asn1EncodableVector(); foreach (X509Certificate xc in x509certs) certv.Add(xc.CertificateStructure);

                        ArrayList xsigners = new ArrayList();

                        // Holds a SHA-1 digest set, a Data content type with no content, every
                        // certificate from Cert, no CRLs and one signer.
                        SignedData sdat = new SignedData(new DerSet(alg_sha1), new ContentInfo(CmsObjectIdentifiers.Data, null), new DerSet(certv), null, new DerSet(si));






                        signedData = new CmsSignedData(new ContentInfo(CmsObjectIdentifiers.SignedData, sdat));

                    }
                    else
                    {

                        // For every other subfilter, the raw Contents bytes are parsed as a
                        // complete CMS structure.
                        byte[] cont = contents.GetOriginalBytes();

                        signedData = new CmsSignedData(cont);
                    }

                    // Overwritten for each field, so it ends up describing the last signature.
                    hasAttach = signedData.SignedContent != null;

                    myCms.Add(new MyCms(signedData, this, pdfDictionary, this.pdf));
                    myCms[myCms.Count - 1].pdfData.nameSignature = name;
                    myCms[myCms.Count - 1].pdfData.wholeDocument = af.SignatureCoversWholeDocument(name);
                }
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// No-op used as the worker's completion delegate.
        /// </summary>
        private void end(MyBackgroundWorker2 mw)
        {

        }

        /// <summary>
        /// A null fileSigned keeps the existing fileSignedPath. With a form, the work runs on a new
        /// worker that is recorded in reference and locks the form. Without one, the private start
        /// and end run synchronously on the caller's thread.
        /// </summary>
        public void start(String filePath, String fileSigned, System.Windows.Forms.Form f)
        {
            this.filePath = filePath;

            if (fileSigned != null)
                this.fileSignedPath = fileSigned;


            if (f != null)
            {


                bw = new MyBackgroundWorker2(new MyBackgroundWorker2.MyBackStartDelegate(start), new MyBackgroundWorker2.MyBackEndDelegate(end));


                if (reference != null)
                    reference.backwork = bw;


                bw.RunAndLockForm(f);
            }
            else
            {
                start(null);
                end(null);
            }
        }

        /// <summary>
        /// Sets the worker through which notifyChangeStatus routes handler calls.
        /// </summary>
        public void setupBw(MyBackgroundWorker2 bw)
        {
            this.bw = bw;
        }

        /// <summary>
        /// Like the three-argument start, but it clears fileSignedPath and does not record the
        /// worker in reference.
        /// </summary>
        public void start(String filePath, System.Windows.Forms.Form f)
        {
            this.filePath = filePath;
            this.fileSignedPath = null;
            if (f != null)
            {
                bw = new MyBackgroundWorker2(new MyBackgroundWorker2.MyBackStartDelegate(start), new MyBackgroundWorker2.MyBackEndDelegate(end));
                bw.RunAndLockForm(f);
            }
            else
            {
                start(null);
                end(null);
            }
        }



        /// <summary>
        /// Wraps each CmsSignedData in a MyCms, in list order.
        /// </summary>
        private void parseCms(List<CmsSignedData> listCms)
        {
            foreach (CmsSignedData cms in listCms)
            {
                MyCms myCms = new MyCms(cms,this);
                this.myCms.Add(myCms);
            }
        }
        private void tsrToCms(TimeStampResponse tsr)
        {
            // A null result adds nothing, and the caller still treats the file as matched.
            CmsSignedData sign = tsr.TimeStampToken.ToCmsSignedData();

            if (sign != null)
                myCms.Add(new MyCms(sign,this));
        }


        /// <summary>
        /// Reads the parser's signed content in 40,960-byte chunks. Example with 1,200,000 bytes of
        /// content: the first 12 chunks (491,520 bytes) are buffered, and the 13th raises the total
        /// to 532,480, which exceeds the cap, so the buffer is dropped and overflow_data is set.
        /// Reading still continues, so sizeContent ends at 1,200,000 while attach is not assigned.
        /// </summary>
        private void tryDrain(CmsSignedDataParser parser)
        {
            resetProgress();
            CmsTypedStream cts = parser.GetSignedContent();
            if (cts != null)
            {
                MemoryStream m = new MemoryStream();
                Stream or = cts.ContentStream;
                byte[] buffer = new byte[40960];
                Int32 readed;

                Int64 sizeToPush = 0;
                do
                {
                    readed = or.Read(buffer, 0, buffer.Length);

                    sizeToPush = sizeToPush + readed;

                    // Progress is checked after every chunk, including the final read that returns
                    // zero bytes.
                    updateProgress();

                    if (m != null && readed > 0)
                    {
                        if (sizeToPush > MAX_INTERNAL_DATA)
                        {
                            if (m != null)
                            {
                                m.Close();
                                m.Dispose();
                                m = null;
                                overflow_data = true;
                            }
                        }
                        else
                        {
                            m.Write(buffer, 0, readed);

                        }
                    }
                } while (readed > 0);

                finishProgress();
                or.Close();

                if (m != null)
                {
                    attach = m.ToArray();
                    m.Dispose();
                }
                this.sizeContent = sizeToPush;

                this.hasAttach = true;

            }
            else
            {
                // No encapsulated content means the signature is detached.
                this.hasAttach = false;
            }

        }

        /// <summary>
        /// The last percentage reported. It only ever rises between resets.
        /// </summary>
        int percentPosition = 0;

        public Status mainStatus = Status.RESET;

        internal void resetProgress()
        {
            percentPosition = 0;
            StatusData statusData = new StatusData(this);
            notifyChangeStatus(Status.RESET, statusData);
        }
        internal void updateProgress()
        {
            // Percent is position times 100 over length. For example, 250,000 of 1,000,000 bytes
            // gives 25, which is sent only if it exceeds the last value. A stream that cannot seek
            // never reports progress.
            if (streamOnRead.CanSeek)
            {

          

                int newPos = (int)(streamOnRead.Position * 100 / streamOnRead.Length);
                if (newPos > percentPosition)
                {
                    percentPosition = newPos;
                    StatusData statusData = new StatusData(this);
                    statusData.percentPosition = percentPosition;
                    notifyChangeStatus(mainStatus, statusData);
                }
            }
        }


        /// <summary>
        /// Sends the same status that the private start uses when no format matched.
        /// </summary>
        internal void finishProgress()
        {
            StatusData statusData = new StatusData(this);
            notifyChangeStatus(Status.PROCESSING_FINISHED, statusData);
        }
    }
}
