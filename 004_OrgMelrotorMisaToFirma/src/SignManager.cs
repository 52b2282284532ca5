/*
 * Signs documents and time-stamps data streams. SignManager holds the public state a caller fills
 * in before calling firmar: the input and output streams, the crypto and application
 * configuration, and a background worker. PDFManager opens a PDF, trying several passwords if
 * needed, and rejects certified or usage-rights documents. It can also place a visible stamp,
 * reserve space for the signature, hash the byte ranges with SHA256 and embed a CMS signature
 * built by PKCS7, optionally time-stamped and extended. CMSManager signs the input stream and
 * writes the encoded CMS to dataDest, and TSTManager gets an RFC 3161 time stamp over the stream's
 * digest. PDFManager and CMSManager also hand a TSTManager to PKCS7.incrustTS.
 */
extern alias BC2; using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Crypto.Tls;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.X509;
using Org.Melrotor.MisaTo.PluginBase;
using Org.Melrotor.MisaTo.NortaRio;
using Attribute = Org.BouncyCastle.Asn1.Cms.Attribute;
using Org.BouncyCastle.X509.Store;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Utilities;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Utilities.Collections;
using Org.BouncyCastle.Utilities.Date;
using Org.BouncyCastle.Asn1.Ocsp;

namespace Org.Melrotor.MisaTo.Firma
{
    /// <summary>
    /// Base type for one signing run: public fields set by the caller, and a firmar that reports OK
    /// or FAIL through ResultDetailed, with a localized message when there is one.
    /// </summary>
    abstract class SignManager
    {
        public enum Result { OK, FAIL };
        public String nameOrig = "";
        /// <summary>
        /// PDFManager seeks dataOrig back to the start before each password retry, so it must be
        /// seekable; CMSManager and TSTManager cast dataDest to FileStream and close it after
        /// writing.
        /// </summary>
        public Stream dataOrig, dataDest, dataCopy;
        /// <summary>
        /// PDFManager calls NotifyLock on this worker to show the password dialog when the stored
        /// and default passwords both fail.
        /// </summary>
        public MyBackgroundWorker bw;
        public CryptoConfig config;
        public AppConfig appconfig;
        public abstract ResultDetailed firmar();
        /// <summary>
        /// Pairs a Result with an info text. The two implicit conversions let methods return a bare
        /// Result.FAIL and let callers compare a ResultDetailed with Result.OK directly.
        /// </summary>
        public class ResultDetailed
        {
            private Result data;
            private String _info;

            public String info
            {
                get
                {
                    return _info;
                }
            }

            /// <summary>
            /// Unwraps the Result; converting a null ResultDetailed throws NullReferenceException.
            /// </summary>
            public static implicit operator Result(ResultDetailed rd)
            {
                return rd.data;
            }

            /// <summary>
            /// A Result wrapped this way carries an empty info string.
            /// </summary>
            public static implicit operator ResultDetailed(Result result)
            {
                return new ResultDetailed(result);
            }

            public ResultDetailed(Result result)
            {
                this._info = "";
                this.data = result;
            }

            public ResultDetailed(Result result, String information)
            {
                this._info = information;
                this.data = result;
            }
        }
        /// <summary>
        /// Message is overridden to return msg, and the firmar methods catch this type and return
        /// msg as the failure info.
        /// </summary>
        public class SignManagerException : Exception
        {
            public String msg;
            public SignManagerException(String msg)
            {
                this.msg = msg;
            }

            public override string Message
            {
                get { return msg; }
            }
        }
    }

    class PDFManager : SignManager
    {
        private PdfReader reader;
        private PdfStamper stp;
        private PdfSignature dic;
        /// <summary>
        /// Holds the password typed into the dialog by ask4pass; it is only used after the
        /// remembered and default passwords fail.
        /// </summary>
        private String pass = "";
        
        public PDFConfig pdfconfig;
        /// <summary>
        /// Reset at the start of each firmar and set when the remembered or the default password
        /// cannot open the document.
        /// </summary>
        private bool prevPassFail, defPassFail;
        /// <summary>
        /// Runs through bw.NotifyLock from firmar and shows a modal dialog titled with nameOrig;
        /// whatever is entered, including an empty string, becomes pass.
        /// </summary>
        private void ask4pass(MyBackgroundWorker my, object o) {
            FormPassword fp = new FormPassword();
            fp.password = "";
            fp.setFileName(nameOrig);
            fp.ShowDialog();
            pass = fp.password;
        }
        /// <summary>
        /// Returns the largest argument, e.g. Max(3, 10, 7) gives 10; calling it with no arguments
        /// throws IndexOutOfRangeException at obj[0].
        /// </summary>
        private int Max(params int[] obj)
        {
            int i;
            int actMax = obj[0];
            for (i = 1; i < obj.Length; i++)
                actMax = Math.Max(obj[i], actMax);
            return actMax;
        }
        /// <summary>
        /// Opens the PDF, builds the appearance and the signature dictionary, reserves csize bytes
        /// for the signature, and closes the appearance with the CMS bytes. Each failure becomes a
        /// ResultDetailed.
        /// </summary>
        public override ResultDetailed firmar()
        { 
            try
            {
            	// Stops before reading the file when the configuration cancels on missing
            	// revocation data and the chain flags report a certificate or other failure,
            	// permanent or temporary.
            	if (appconfig.cancNoRevoc && config.manageCert.chainFlags.checkFlag(ManageCert._ChainFlagsEnum.CERT_PERM_FAIL|ManageCert._ChainFlagsEnum.CERT_TEMP_FAIL|ManageCert._ChainFlagsEnum.OTHER_PERM_FAIL|ManageCert._ChainFlagsEnum.OTHER_TEMP_FAIL, true))
						return new ResultDetailed(Result.FAIL, Principal.resmgr.GetString("noRevocObt"));
                // These certificates are re-parsed for iText at the SetCrypto call and their count
                // and size feed the csize estimate.
                Org.BouncyCastle.X509.X509Certificate[] chainBC = config.manageCert.GetSimpleChain();

                if (dataDest == null || dataOrig == null)
                    return Result.FAIL;
                if (Principal.manageCert == null)
                    return Result.FAIL;
                // Starts the reserved signature size from configuration; chain, time stamp and
                // revocation data enlarge it below.
                int csize = pdfconfig.csizeConf;
                prevPassFail = false; 
                defPassFail = false;

                try //Try and catch exceptions making pdfignore with active owner pass
                {
                    // No password first; CreateSignature with append true writes an incremental
                    // update, keeping the original bytes and any earlier signatures.
                    reader = new PdfReader(dataOrig);
                    stp = PdfStamper.CreateSignature(reader, dataDest, '\0', null, true);
                }
                catch (Exception pe) when (pe is ArgumentException || pe is BadPasswordException)
                {
                    // Password order: the one remembered from a previous file, then the configured
                    // default, then the user. Passwords go through Encoding.ASCII, so non-ASCII
                    // characters become '?'.
                    if (!Utils.isEmpty(pdfconfig.prevpass4PDF))
                    {
                        try
                        {
                            // The failed reader has consumed part of the stream, so it is rewound
                            // before each new attempt.
                            dataOrig.Seek(0, SeekOrigin.Begin);
                            reader = new PdfReader(dataOrig, System.Text.Encoding.ASCII.GetBytes(pdfconfig.prevpass4PDF));
                            stp = PdfStamper.CreateSignature(reader, dataDest, '\0', null, true);
                        }
                        catch (Exception)
                        {
                            prevPassFail = true;
                        }
                    }
                    else
                        prevPassFail = true;

                    if (prevPassFail)
                    {
                        dataOrig.Seek(0, SeekOrigin.Begin);
                        if (!Utils.isEmpty(pdfconfig.pass4PDF))
                        {
                            try
                            {
                                reader = new PdfReader(dataOrig, System.Text.Encoding.ASCII.GetBytes(pdfconfig.pass4PDF));
                                stp = PdfStamper.CreateSignature(reader, dataDest, '\0', null, true);
                            }
                            catch (Exception)
                            {
                                defPassFail = true;
                            }
                        }
                        else
                            defPassFail = true;

                        if (defPassFail)
                        {
                            dataOrig.Seek(0, SeekOrigin.Begin);
                            // The user's password is tried with no catch here. A wrong one reaches
                            // the outer handlers, where the "Bad user Password" message is turned
                            // into invalidPDFPass.
                            bw.NotifyLock(ask4pass, null);
                            reader = new PdfReader(dataOrig, System.Text.Encoding.ASCII.GetBytes(this.pass));
                            stp = PdfStamper.CreateSignature(reader, dataDest, '\0', null, true);
                            // Remembered only after the open succeeds, so the next file in the run
                            // tries this password first.
                            pdfconfig.prevpass4PDF = this.pass;
                        }
                    }
                }

                PdfSignatureAppearance sap = stp.SignatureAppearance;
                // Documents carrying any certification level are refused with certifiedPDF; only
                // NOT_CERTIFIED documents continue.
                int certificationLevel = reader.GetCertificationLevel();
                if (certificationLevel == PdfSignatureAppearance.CERTIFIED_FORM_FILLING || certificationLevel == PdfSignatureAppearance.CERTIFIED_FORM_FILLING_AND_ANNOTATIONS ||
                    certificationLevel == PdfSignatureAppearance.CERTIFIED_NO_CHANGES_ALLOWED)
                    return new ResultDetailed(Result.FAIL, Principal.resmgr.GetString("certifiedPDF")); //Certified Doc
                // A Perms dictionary holding UR or UR3 usage-rights entries also ends the run with
                // userRightsPDF.
                PdfDictionary perms = (PdfDictionary)PdfReader.GetPdfObject(reader.Catalog.Get(PdfName.Perms));
                if(perms != null)
                {
                    if(perms.Get(PdfName.Ur3)!=null||perms.Get(PdfName.Ur)!=null)
                        return new ResultDetailed(Result.FAIL, Principal.resmgr.GetString("userRightsPDF"));
                }

                // This date is also used for the signature dictionary and the visible date line,
                // so all three agree.
                sap.SignDate = pdfconfig.getDate();
                if (pdfconfig.showStampSign)
                {
                    //Analisis
                    String blockSignature = CryptoUtils.getSimpleName(config.signerBC.SubjectDN.ToString());
                    int reasonLength = Utils.isEmpty(pdfconfig.reason) ? 0 : pdfconfig.reason.Length;
                    int locationLength = Utils.isEmpty(pdfconfig.location) ? 0 : pdfconfig.location.Length;
                    bool centrar = false;
                    // SPECIFIC pages past the end are clamped; for example, pageSpecific 12 on a
                    // 5-page file signs page 5.
                    int paginaf = 1; //First Page
                    switch (pdfconfig.position)
                    {
                        case PDFConfig.sigPage.Position.FIRST: //Primera
                            paginaf = 1;
                            break;
                        case PDFConfig.sigPage.Position.LAST: //Última
                            paginaf = reader.NumberOfPages;
                            break;
                        case PDFConfig.sigPage.Position.SPECIFIC: //Especifica
                            paginaf = pdfconfig.pageSpecific;
                            if (paginaf > reader.NumberOfPages)
                                paginaf = reader.NumberOfPages;
                            break;
                    }
                    // The crop box is turned 90 degrees per step of page rotation so its width and
                    // height match the page as displayed. For example, a 500 by 700 crop box on a
                    // 600 by 800 page gives scaleX 0.833 and scaleY 0.875.
                    Rectangle cropbox = reader.GetCropBox(paginaf);
                    int pagerot = reader.GetPageRotation(paginaf);
                    for (; pagerot > 0; pagerot -= 90)
                        cropbox = cropbox.Rotate();
                    Rectangle pagesize = reader.GetPageSizeWithRotation(paginaf);
                    float scaleX = (cropbox.Width / pagesize.Width);
                    float scaleY = (cropbox.Height / pagesize.Height);
                    reader.GetPageNRelease(paginaf);
                    Max(blockSignature.Length, 10, reasonLength, locationLength);
                    // Default box: coordx1 and coordy1 are offsets from the crop origin, while
                    // coordx2 and coordy2 act as width and height, since the rectangle below adds
                    // them to the offsets. At scale 1 this is a 300 by 60 box at 50, 30.
                    int coordx1 = (int)(50 * scaleX);
                    int coordy1 = (int)(30 * scaleY);
                    int coordx2 = (int)(300 * scaleX);
                    int coordy2 = (int)(60 * scaleY);
                    // With an unscaled 595 by 842 crop box, RIGHT_DOWN gives width 200 at x
                    // 595-50-200=345. The UP cases move y to 842-30-60=752, and the CENTER cases
                    // span from 50 to 545 and join the text fields on one line.
                    switch (pdfconfig.Position)
                    {
                        case PDFConfig.sigPosition.LEFT_DOWN: //Left Down & Left Up
                            coordx1 = (int)(50 * scaleX);
                            coordx2 = (int)(200 * scaleX);
                            break;
                        case PDFConfig.sigPosition.CENTER_DOWN: //Center Down & Center Up
                            coordx1 = (int)(50 * scaleX);
                            coordx2 = (int)(cropbox.Width - coordx1 * 2);
                            centrar = true;
                            break;
                        case PDFConfig.sigPosition.RIGHT_DOWN: //Right Down & Right Up
                            coordx2 = (int)(200 * scaleX);
                            coordx1 = (int)(cropbox.Width - 50 * scaleX - coordx2);
                            break;
                        case PDFConfig.sigPosition.LEFT_UP: //Left Down & Left Up
                            coordx1 = (int)(50 * scaleX);
                            coordx2 = (int)(200 * scaleX);
                            coordy1 = (int)cropbox.Height - coordy1 - coordy2;
                            break;
                        case PDFConfig.sigPosition.CENTER_UP: //Center Down & Center Up
                            coordx1 = (int)(50 * scaleX);
                            coordx2 = (int)(cropbox.Width - coordx1 * 2);
                            coordy1 = (int)cropbox.Height - coordy1 - coordy2;
                            centrar = true;
                            break;
                        case PDFConfig.sigPosition.RIGHT_UP: //Right Down & Right Up
                            coordx2 = (int)(200 * scaleX);
                            coordx1 = (int)(cropbox.Width - 50 * scaleX - coordx2);
                            coordy1 = (int)cropbox.Height - coordy1 - coordy2;
                            break;
                        // Percentages of the crop box come from application settings; for example,
                        // a 600-wide box with PDF_relx 10 gives x offset 60.
                        case PDFConfig.sigPosition.ADVANCED: //Advanced
                            coordx2 = (int)Math.Round((cropbox.Width * Properties.Settings.Default.PDF_relw) / 100.0);
                            coordy2 = (int)Math.Round((cropbox.Height * Properties.Settings.Default.PDF_relh) / 100.0);
                            coordx1 = (int)Math.Round((cropbox.Width * Properties.Settings.Default.PDF_relx) / 100.0);
                            coordy1 = (int)Math.Round((cropbox.Height * Properties.Settings.Default.PDF_rely) / 100.0);
                            break;
                    }
                    // A missing or unreadable image is ignored, and the signature continues
                    // without one.
                    if (pdfconfig.hasImage())
                    {
                        try
                        {
                            Image im = Image.GetInstance(pdfconfig.imagePath);
                            sap.ImageScale = -1f;
                            sap.Image = im;
                        }
                        catch (Exception) { }
                    }
                    // Finds where the visible crop box's lower-left corner lies in rotated page
                    // space so the stamp offsets count from it. Rotations other than 0, 90, 180
                    // and 270 leave the origin at 0, 0.
                    Rectangle unrotbox = reader.GetCropBox(paginaf);
                    Rectangle pgdims = reader.GetPageSize(paginaf);
                    Rectangle origin = new Rectangle(0, 0, 0, 0);

                    switch (reader.GetPageRotation(paginaf))
                    {
                        case 0:
                            origin.Left = unrotbox.Left;
                            origin.Bottom = unrotbox.Bottom;
                            break;
                        case 90:
                            origin.Left = unrotbox.Bottom;
                            origin.Bottom = pgdims.Right - unrotbox.Right;
                            break;
                        case 180:
                            origin.Left = pgdims.Right - unrotbox.Right;
                            origin.Bottom = pgdims.Top - unrotbox.Top;
                            break;
                        case 270:
                            origin.Left = pgdims.Top - unrotbox.Top;
                            origin.Bottom = unrotbox.Left;
                            break;
                    }

                    // Offsets are added to the origin and the width and height to the offsets,
                    // giving lower-left and upper-right corners.
                    Rectangle mediabox = new Rectangle(origin.Left + coordx1, origin.Bottom + coordy1,
                        origin.Left + coordx2 + coordx1, origin.Bottom + coordy2 + coordy1);
                    sap.SetVisibleSignature(mediabox, paginaf, null);

                    // When only the image is wanted, the layer-2 text is set empty.
                    bool onlyImg = pdfconfig.hasImage() && pdfconfig.onlyImage;
                    String disp = "";

                    if (!onlyImg)
                    {
                        StringBuilder stb = new StringBuilder();
                        stb.Append(Principal.resmgr.GetString("autorSig")+": ").Append(blockSignature);
                        if (!Utils.isEmpty(pdfconfig.reason))
                        {
                            // Centered stamps keep the fields on one line separated by spaces;
                            // other positions put each field on its own line.
                            if (centrar)
                                stb.Append("       ");
                            else
                                stb.Append('\n');
                            stb.Append(Principal.resmgr.GetString("reasonPDF")+": ").Append(pdfconfig.reason);
                        }
                        if (!Utils.isEmpty(pdfconfig.location))
                        {
                            if (centrar)
                                stb.Append("       ");
                            else
                                stb.Append('\n');
                            stb.Append(Principal.resmgr.GetString("locationPDF")+": ").Append(pdfconfig.location);
                        }
                        stb.Append('\n');

                        // Spanish cultures get a day-first date without offset; all other cultures
                        // get year-first with the UTC offset.
                        if (Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName.Equals("es"))
                            stb.Append(Principal.resmgr.GetString("datePDF") + ": ").Append(pdfconfig.getDate().ToString("dd.MM.yyyy HH:mm:ss"));
                        else
                            stb.Append(Principal.resmgr.GetString("datePDF")+": ").Append(pdfconfig.getDate().ToString("yyyy.MM.dd HH:mm:ss zzz"));
                        disp = stb.ToString();
                        sap.Layer2Text = disp;
                    }
                    else
                        sap.Layer2Text = "";
                }

                // No private key is given to iText because the CMS is built by PKCS7. The chain is
                // re-encoded and parsed by the BC2-aliased BouncyCastle that iText references,
                // since the two BouncyCastle types differ.
                sap.SetCrypto(null, Array.ConvertAll(chainBC, c => new BC2::Org.BouncyCastle.X509.X509CertificateParser().ReadCertificate(c.GetEncoded())), null, null);

                if (pdfconfig.reason != null)
                    sap.Reason = pdfconfig.reason;
                if (pdfconfig.location != null)
                    sap.Location = pdfconfig.location;

                // Text-only rendering on the Acrobat 6 layer layout; an image set earlier is
                // handed to iText through sap.Image.
                sap.Acro6Layers = true;
                sap.Render = PdfSignatureAppearance.SignatureRender.Description;

                // A detached PKCS#7 dictionary. Name takes the first CN of the signer; a subject
                // with no CN fails the index and ends in the catch handlers with FAIL.
                dic = new PdfSignature(PdfName.AdobePpkms, PdfName.AdbePkcs7Detached);
                dic.Date = new PdfDate(sap.SignDate);
                dic.Name = config.signerBC.SubjectDN.GetValueList(X509Name.CN)[0].ToString();
                if (sap.Reason != null)
                    dic.Reason = sap.Reason;
                if (sap.Location != null)
                    dic.Location = sap.Location;
                	
                sap.CryptoDictionary = dic;

                // Worked size example: configured 8192 plus a 3000-byte chain gives 11392, and a
                // time stamp doubles it to 22784. Extended mode adds twice the revocation size
                // plus 600, and the chain plus 200 again; reference-only mode adds 2000.
                byte[] signedContent = null;
                byte[] sigbuff = null;
                bool Extended = appconfig.extendedSign && !appconfig.onlyRefSign;

                csize += config.manageCert.GetChainLength() + 200;

                if (appconfig.addTS)
                    csize *= 2;
                
                // Maps the Contents key to the number of placeholder characters PreClose must
                // reserve.
                var exc = new System.util.NullValueDictionary<PdfName, int>();
                                
                if (appconfig.extendedSign || appconfig.onlyRefSign)
                {
                	// Revocation data for the chain is fetched before sizing so
                	// GetTotalRevocationSize has something to report.
                	config.manageCert.GetRevocation4Chain(false);
                }
                
                if (Extended)
                {
                	csize += config.manageCert.GetTotalRevocationSize()*2 + 600;
                	csize += config.manageCert.GetChainLength() + 200;
                }
                
                if(appconfig.onlyRefSign)
                	csize += 2000;
                
                // Doubled because Contents is written as hex, two characters per byte, and the
                // extra 2 is for the angle brackets; 22784 bytes reserve 45570 characters.
                exc[PdfName.Contents] = csize * 2 + 2;
                // Writes the document with the placeholder, after which RangeStream covers every
                // byte except the Contents value.
                sap.PreClose(exc);
                
                // The SHA256 of those ranges is what gets signed, and its hex form is logged.
                digest d = new digest(sap.RangeStream, "SHA256");
                LogSign.hashFile = Utils.ToHex(d.hash);
                CmsSignedData signMesg = PKCS7.SignMsg(d.hash, false, "SHA256", config.manageCert, true, Extended, appconfig.addTS, appconfig.cancNoRevoc, appconfig.cancRevCert, appconfig.cancExpCert, appconfig.useOnlyDSPurpose);
                // failPDFRevocAttr is a static flag set by SignMsg; with cancellation on missing
                // revocation it aborts before anything is embedded.
                if (appconfig.extendedSign && appconfig.cancNoRevoc && PKCS7.failPDFRevocAttr)
                    return new ResultDetailed(Result.FAIL, Principal.resmgr.GetString("noRevocObt"));

                // incrustTS returns the unchanged encoding when no token could be added, which the
                // byte comparison detects; cancNoTime turns that into a failure.
                if (appconfig.addTS)
                {
                    TSTManager tstManager = new TSTManager();
                    tstManager.appconfig = appconfig;
                    signedContent = PKCS7.incrustTS(signMesg, tstManager);
                    if (Arrays.AreEqual(signedContent, signMesg.GetEncoded()) && appconfig.cancNoTime)
                        return new ResultDetailed(Result.FAIL, Principal.resmgr.GetString("noTimeStamp"));
                }
                else
                    signedContent = signMesg.GetEncoded();

                // Unsigned attributes are added by addUnsignedCadesC, with Extended passed as its
                // flag so reference-only mode and full extension differ.
                if (appconfig.onlyRefSign || appconfig.extendedSign)
                {
                    signedContent = PKCS7.addUnsignedCadesC(new CmsSignedData(signedContent), config.manageCert, Extended);
                }

                // The buffer is exactly the reserved size; the signature fills its start and the
                // rest stays zero as padding.
                sigbuff = new byte[csize];
                PdfDictionary dic2 = new PdfDictionary();

                if (signedContent.Length > csize)
                    return new ResultDetailed(Result.FAIL, Principal.resmgr.GetString("buffFail"));

                Array.Copy(signedContent, 0, sigbuff, 0, signedContent.Length);

                dic2.Put(PdfName.Contents, new PdfString(sigbuff).SetHexWriting(true));
                // Close writes the hex buffer into the placeholder and finishes the incremental
                // update.
                sap.Close(dic2);

                return Result.OK;
            }
            catch (SignManagerException se)
            {
                PluginConnect.Log(se.Message);
                return new ResultDetailed(Result.FAIL, se.Message);
            }
            catch (Exception te) when (te is ArgumentException || te.Message.Equals("PdfReader not opened with owner password"))
            {
                PluginConnect.Log(te);
                if (te.Message.Equals("PdfReader not opened with owner password"))
                    return new ResultDetailed(Result.FAIL, Principal.resmgr.GetString("protectedPDF"));
            }
            catch (System.Security.Cryptography.CryptographicException cte)
            {
                PluginConnect.Log(cte.Message);
                return new ResultDetailed(Result.FAIL, Principal.resmgr.GetString("cryptoFailure"));
            }
            catch (Exception e)
            {
                PluginConnect.Log(e);
                // A wrong password typed into the dialog arrives here and becomes invalidPDFPass;
                // anything else returns FAIL without info.
                if (e.Message.Equals("Bad user Password", StringComparison.OrdinalIgnoreCase))
                    return new ResultDetailed(Result.FAIL, Principal.resmgr.GetString("invalidPDFPass"));

            }
            return Result.FAIL;
        }
    }

    /// <summary>
    /// Signs the whole input stream and writes the encoded CMS to dataDest, which must be a
    /// FileStream.
    /// </summary>
    class CMSManager : SignManager
    {
        public override ResultDetailed firmar()
        {
            try
            {
                Org.BouncyCastle.X509.X509Certificate[] chainBC = config.manageCert.GetSimpleChain();
                Org.BouncyCastle.X509.X509Certificate signBC = config.manageCert.GetCertificateBC();

                // Missing streams, chain or signer certificate return FAIL with no message.
                if (dataDest == null || dataOrig == null)
                    return Result.FAIL;
                if (chainBC == null)
                    return Result.FAIL;
                if (signBC == null)
                    return Result.FAIL;
                digest d = new digest(dataOrig, "SHA256");
                LogSign.hashFile = Utils.ToHex(d.hash);
                // Unlike the PDF path, this overload receives the digest object itself, and its
                // third argument is false where the PDF call passes true.
                CmsSignedData signMesg = PKCS7.SignMsg(d, config.manageCert, false, appconfig.extendedSign, appconfig.addTS, appconfig.cancNoRevoc, appconfig.cancRevCert, appconfig.cancExpCert, appconfig.useOnlyDSPurpose);
                byte[] signedContent = null;
                if (appconfig.addTS)
                {
                    TSTManager tstManager = new TSTManager();
                    tstManager.appconfig = appconfig;
                    signedContent = PKCS7.incrustTS(signMesg, tstManager);
                    if (Arrays.AreEqual(signedContent, signMesg.GetEncoded()) && appconfig.cancNoTime)
                        return new ResultDetailed(Result.FAIL, Principal.resmgr.GetString("noTimeStamp"));
                }
                else
                    signedContent = signMesg.GetEncoded();

                // onlyRefSign wins over extendedSign; the two branches differ only in the flag
                // given to addUnsignedCadesC. failRevocAttr is checked after the call, and only
                // when cancNoRevoc is on.
                if (appconfig.onlyRefSign)
                {
                    byte[] cadesContent = PKCS7.addUnsignedCadesC(new CmsSignedData(signedContent), config.manageCert, false);
                    if (appconfig.cancNoRevoc && PKCS7.failRevocAttr)
                        return new ResultDetailed(Result.FAIL, Principal.resmgr.GetString("noRevocObt"));
                    signedContent = cadesContent;
                }
                else if (appconfig.extendedSign)
                {
                    byte[] cadesContent = PKCS7.addUnsignedCadesC(new CmsSignedData(signedContent), config.manageCert, true);
                    if (appconfig.cancNoRevoc && PKCS7.failRevocAttr)
                        return new ResultDetailed(Result.FAIL, Principal.resmgr.GetString("noRevocObt"));
                    signedContent = cadesContent;
                }

                // The finally block closes and disposes dataDest after a successful write and
                // after a failed one.
                try
                {
                    ((FileStream)dataDest).Write(signedContent, 0, signedContent.Length);
                }
                catch (Exception e)
                {
                    PluginConnect.Log(e.Message);
                    return Result.FAIL;
                }
                finally
                {
                    ((FileStream)dataDest).Close();
                    ((FileStream)dataDest).Dispose();
                }
                return Result.OK;
            }
            catch (SignManagerException se)
            {
                PluginConnect.Log(se.Message);
                return new ResultDetailed(Result.FAIL, se.Message);
            }
            catch (System.Security.Cryptography.CryptographicException cte)
            {
                PluginConnect.Log(cte.Message);
                return new ResultDetailed(Result.FAIL, Principal.resmgr.GetString("cryptoFailure"));
            }
            catch (Exception e)
            {
                PluginConnect.Log(e.Message);
                return Result.FAIL;
            }
        }
    }

    /// <summary>
    /// Requests an RFC 3161 time stamp for dataOrig and writes the whole response to dataDest. The
    /// signing managers create one with only appconfig set and hand it to PKCS7.incrustTS.
    /// </summary>
    class TSTManager : SignManager
    {
        Connection conex = new Connection();
        /// <summary>
        /// The last response that passed validation and carries a token; grabData writes it out.
        /// </summary>
        public TimeStampResponse tsRESP;
        /// <summary>
        /// Hashes the input with SHA256 and posts a DER request to appconfig.url with the timestamp
        /// content types and the configured user and password. Any exception, including a missing
        /// URL or a failed validation, is logged and returned as noTimeStamp.
        /// </summary>
        public ResultDetailed sellar()
        {
            try
            {
                // Input stream
                if (dataDest == null || dataOrig == null)
                    return Result.FAIL;

                // URL Atsp
                if (appconfig.url == null || appconfig.url.Equals(""))
                    return Result.FAIL;

                // The digest supplies both the hash and its algorithm OID for the request.
                digest dig = new digest(dataOrig, "SHA256");

                // Analisis & Request
                LogSign.hashFile = Utils.ToHex(dig.hash);
                TimeStampRequestGenerator tsREQgen = new TimeStampRequestGenerator();
                // Asks the time-stamp authority to include its certificate in the token.
                tsREQgen.SetCertReq(true);
                TimeStampRequest tsREQ = tsREQgen.Generate(dig.getOID(), dig.hash);

                // Query
                byte[] tsRESP_array = conex.DoPost(appconfig.url, tsREQ.GetEncoded(),
                  "application/timestamp-query", "application/timestamp-reply", appconfig.user, appconfig.pass);
                tsRESP = new TimeStampResponse(tsRESP_array);
                // A reply for another request, or a rejection (no token), is no time stamp.
                tsRESP.Validate(tsREQ);
                // A rejected request has no token, so its status text is thrown and reported as
                // noTimeStamp by the catch below.
                if (tsRESP.TimeStampToken == null)
                    throw new TspException(tsRESP.GetStatusString());

                return Result.OK;
            }
            catch (Exception te)
            {
                PluginConnect.Log(te.Message);
                return new ResultDetailed(Result.FAIL, Principal.resmgr.GetString("noTimeStamp"));
            }
        }

        public override ResultDetailed firmar()
        {
            // The implicit conversion unwraps sellar's result; the output is written only after a
            // successful stamp, and a failure keeps its noTimeStamp info.
            ResultDetailed result = sellar();
            if (result == Result.OK)
                return grabData();
            else
                return result;
        }

        /// <summary>
        /// Writes the full encoded response, status included, rather than only the token. The
        /// stream is closed and disposed whether or not the write succeeds.
        /// </summary>
        Result grabData()
        {
            try
            {
                ((FileStream)dataDest).Write(tsRESP.GetEncoded(), 0, tsRESP.GetEncoded().Length);
            }
            catch (Exception e)
            {
                PluginConnect.Log(e.Message);
                return Result.FAIL;
            }
            finally
            {
                ((FileStream)dataDest).Close();
                ((FileStream)dataDest).Dispose();
            }
            return Result.OK;
        }
    }
}
