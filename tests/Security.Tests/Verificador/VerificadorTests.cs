/*
 * Drives the verifier through MainVerify.verifica and through its windows, reports and plug-in
 * entry, with inputs made by TestData. Doc and Sig build the entries: a document processed as a
 * file and matched to itself, and a signature matched to a given document path; Read parses a
 * single file through a firma without running a verification. Results are keyed by file path and
 * each holds a list of ratings, of which the tests read the first. Some tests also build forms,
 * set static state such as FileDataIO.outputFolder, or answer modal dialogs from a timer.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using iTextSharp.text.pdf;
using Org.Melrotor.MisaTo.API_verificacion;
using Org.Melrotor.MisaTo.API_verificacion.Common;
using Org.Melrotor.MisaTo.NortaRio;
using Org.Melrotor.MisaTo.Verificador;
using Xunit;
using Est = Org.Melrotor.MisaTo.Verificador.DatosVerificacion.Estado;

namespace Security.Tests.Verificador
{
    public class VerificadorTests
    {
        /// <summary>
        /// Runs the verifier's start-up once for the class, before its first test.
        /// </summary>
        static VerificadorTests() { Program.start(); }

        /// <summary>
        /// Processing as a file lets the verifier read the file itself, so a signed PDF can be
        /// rated with no separate signature.
        /// </summary>
        private static FileData Doc(string path)
        {
            FileData f = new FileData();
            f.Nombre = Path.GetFileName(path);
            f.IO.setFileIn(path);
            f.matchFilePath = path;
            f.processAsFile = true;
            f.strict = true;
            return f;
        }

        /// <summary>
        /// Not processed as a file; matchFilePath names the document to compare against, and may be
        /// null so the verifier pairs it itself.
        /// </summary>
        private static FileData Sig(string path, string doc)
        {
            FileData f = new FileData();
            f.Nombre = Path.GetFileName(path);
            f.IO.setFileIn(path);
            f.matchFilePath = doc;
            f.strict = true;
            return f;
        }

        /// <summary>
        /// Takes the firma of a new FileData and parses the file with the other two arguments null,
        /// to check format detection alone.
        /// </summary>
        private static firma Read(string path)
        {
            firma f = new FileData().firmaAsociada;
            f.start(path, null, null);
            return f;
        }

        // The standalone window is built with its work panel, menu and start action.
        [Fact]
        public void StandaloneWindowHasPanelMenuAndStartAction()
        {
            using (MainVerify m = new MainVerify())
            {
                Assert.Contains(m.panelWork, m.Controls.Cast<Control>());
                Assert.Contains(m.iniOper, m.menuStrip1.Items.Cast<ToolStripItem>());
                // The start action begins disabled in a fresh window.
                Assert.False(m.iniOper.Enabled);
            }
        }

        // As the "verify" plug-in, the center gets the button, panel and menu.
        [Fact]
        public void PluginGivesButtonPanelAndMenu()
        {
            // The plug-in instance is fetched from getInstance, and every property below is set on
            // it.
            var p = Org.Melrotor.MisaTo.Verificador.PluginConnect.getInstance();
            // The language is set before the button is asked for, and the main path before
            // initializePlugin.
            p.setProperty("setLang", new Language("Verificador"));
            Assert.NotNull(p.getButton().button);
            p.setProperty("setMainPath", Path.GetTempPath());
            p.initializePlugin(null);
            Assert.Equal("verify", p.getPluginName());
            Assert.IsType<Panel>(p.getMainForm(new Form()));
            Assert.IsType<MenuStrip>(p.getMenu());
            Assert.NotNull(p.getProperty("upgradeConfig"));
        }

        // A document with its detached signature is verified, each row gets its status and the
        // summary view is built.
        [Fact]
        public void DocumentAndDetachedSignatureAreRatedAndSummarised()
        {
            TestData t = new TestData();
            byte[] content = TestData.Ascii("contract text");
            string doc = t.Write("contract.txt", content);
            string sig = t.Write("contract.txt.p7b", t.Detached(content));
            // Both entries carry the document path, so no search is needed to pair them.
            List<FileData> files = new List<FileData> { Doc(doc), Sig(sig, doc) };
            VerificationResult vr = MainVerify.verifica(files);

            DatosVerificacion d = vr.fileResults[sig].data[0];
            Assert.Equal("Verifier Test Signer", d.textName);
            Assert.Equal("CMS", d.textFormat);
            Assert.Equal(Est.correcto, d.gradoIntegridad.estado);
            Assert.Equal(Est.correcto, d.gradoCorrespondencia.estado);
            // The document's rating is the very object rated for the signature, not a copy.
            Assert.Same(d, vr.fileResults[doc].data[0]);
            // After verification the signature's row is not marked stale.
            Assert.NotEqual(FileData2.status.nStale, files[1]._status);
            var dic = new Dictionary<string, FileData> { { doc, files[0] }, { sig, files[1] } };
            // The summary view is built and disposed at once; building it from the result and the
            // row map must not throw.
            using (new DocumentoResumen(doc, vr, dic, Program.informesManager)) { }
        }

        // The same signature against a changed document does not match.
        [Fact]
        public void ChangedDocumentFails()
        {
            TestData t = new TestData();
            // The signature covers "original" while the document holds "changed!", so the digests
            // differ.
            string sig = t.Write("a.txt.p7b", t.Detached(TestData.Ascii("original")));
            string doc = t.Write("a.txt", TestData.Ascii("changed!"));
            VerificationResult vr = MainVerify.verifica(new List<FileData> { Doc(doc), Sig(sig, doc) });
            DatosVerificacion d = vr.fileResults[sig].data[0];
            Assert.Equal(Est.invalido, d.gradoCorrespondencia.estado);
            // A failed match makes the overall rating invalid too.
            Assert.Equal(Est.invalido, d.gradoGeneral.estado);
        }

        // The format of each kind of signature file is told apart.
        [Fact]
        public void FormatsAreDetected()
        {
            TestData t = new TestData();
            byte[] content = TestData.Ascii("data");
            byte[] p7 = t.Detached(content);
            // The same CMS is written three ways: raw DER, bare Base64 text, and PEM with header
            // and footer.
            Assert.Equal(firma.Tipo.PKCS7_BINARY, Read(t.Write("d.p7b", p7)).tipo);
            Assert.Equal(firma.Tipo.PKCS7_B64, Read(t.Write("b.p7b", TestData.Ascii(System.Convert.ToBase64String(p7)))).tipo);
            Assert.Equal(firma.Tipo.PKCS7_PEM, Read(t.Write("p.pem", TestData.Ascii(TestData.Pem(p7)))).tipo);
            firma tsr = Read(t.Write("d.tsr", t.Tsr(content)));
            Assert.Equal(firma.Tipo.TSR_BINARY, tsr.tipo);
            // A time-stamp response is binary as well; its first CMS is flagged as a time-stamp
            // token.
            Assert.True(tsr.myCms[0].isTs);
            Assert.Equal(firma.Tipo.PDF_SIGNED, Read(t.Write("s.pdf", t.SignedPdf())).tipo);
        }

        // A PEM signature written with Windows line ends is read as PEM.
        [Fact]
        public void PemWithCrLfIsRead()
        {
            TestData t = new TestData();
            // Every LF becomes CRLF; the file must still be taken as PEM and give exactly one CMS.
            string pem = TestData.Pem(t.Detached(TestData.Ascii("data"))).Replace("\n", "\r\n");
            firma f = Read(t.Write("w.pem", TestData.Ascii(pem)));
            Assert.Equal(firma.Tipo.PKCS7_PEM, f.tipo);
            Assert.Single(f.myCms);
        }

        // A binary or Base64 signature, tried first as a time-stamp response, is not marked as one.
        [Fact]
        public void PlainSignatureIsNotTakenForTimeStamp()
        {
            TestData t = new TestData();
            byte[] p7 = t.Detached(TestData.Ascii("data"));
            // Neither the binary nor the Base64 form may be left marked as a time-stamp.
            Assert.False(Read(t.Write("d.p7b", p7)).shouldBeTimestamp);
            Assert.False(Read(t.Write("b.p7b", TestData.Ascii(System.Convert.ToBase64String(p7)))).shouldBeTimestamp);
        }

        // A certificate neither trusted nor known (self-signed), expired after its time-stamp was
        // made: the expiry seen only now does not make the chain trusted.
        [Fact]
        public void UntrustedChainExpiredSinceStaysInvalid()
        {
            // The certificate expired an hour ago.
            TestData t = new TestData(System.DateTime.UtcNow.AddHours(-1));
            byte[] content = TestData.Ascii("stamped");
            string doc = t.Write("s.txt", content);
            // The stamp is dated two hours ago, when the certificate was still valid.
            string tsr = t.Write("s.txt.tsr", t.Tsr(content, System.DateTime.UtcNow.AddHours(-2)));
            VerificationResult vr = MainVerify.verifica(new List<FileData> { Doc(doc), Sig(tsr, doc) });
            // Valid at stamp time or not, a self-signed certificate in no store keeps the trust
            // rating invalid.
            Assert.Equal(Est.invalido, vr.fileResults[tsr].data[0].gradoConfianza.estado);
        }

        // Signing a PDF with the copy of the original asked for: the copy does not take, and
        // overwrite, the signed file's path.
        [Fact]
        public void PdfCopyLeavesSignedOutput()
        {
            TestData t = new TestData();
            // Only a PDF header is written; the test is about which file each stream writes to.
            FileDataIO io = new FileDataIO(t.Write("c.pdf", TestData.Ascii("%PDF-1.4")));
            io.type = FileDataIO.SignType.PDF;
            // A static field, so any later user of FileDataIO sees this folder.
            FileDataIO.outputFolder = Path.Combine(t.dir, "out");
            io.openSourceFile();
            io.openSignedFile().WriteByte(1);
            io.openCopyFile();
            io.copySource();
            io.closeAllFiles();
            // Exactly one file may be in the output folder, and it must still hold the single byte
            // written to the signed file.
            Assert.Equal(new byte[] { 1 }, File.ReadAllBytes(Directory.GetFiles(FileDataIO.outputFolder).Single()));
        }

        // A signed PDF and a changed copy of it are told apart.
        [Fact]
        public void SignedPdfAndChangedCopy()
        {
            TestData t = new TestData();
            byte[] pdf = t.SignedPdf();
            string good = t.Write("good.pdf", pdf);
            byte[] bad = (byte[])pdf.Clone();
            // Finds the page text in the raw bytes; if it is not there as plain ASCII, for example
            // inside a compressed stream, offset 20 is used instead.
            int i = System.Text.Encoding.ASCII.GetString(bad).IndexOf("Signed test");
            if (i < 0) i = 20;
            // Flips the lowest bit two bytes further on: the 'g' of "Signed" (0x67) becomes 'f'
            // (0x66).
            bad[i + 2] ^= 1;
            string changed = t.Write("changed.pdf", bad);
            // Both are given as documents with no separate signature, so each PDF's own signature
            // is checked.
            VerificationResult vr = MainVerify.verifica(new List<FileData> { Doc(good), Doc(changed) });
            Assert.Equal(Est.correcto, vr.fileResults[good].data[0].gradoIntegridad.estado);
            Assert.Equal("PDF", vr.fileResults[good].data[0].textFormat);
            Assert.Equal(Est.invalido, vr.fileResults[changed].data[0].gradoIntegridad.estado);
        }

        // A detached signature finds its document in its folder by name and digest, and a
        // time-stamp is paired with a selected document by digest.
        [Fact]
        public void DetachedSignatureAndTimeStampFindTheirDocument()
        {
            TestData t = new TestData();
            byte[] content = TestData.Ascii("invoice");
            string doc = t.Write("invoice.txt", content);
            string sig = t.Write("invoice.txt.p7b", t.Detached(content));
            firma f = Read(sig);
            // Looks in the signature's folder: invoice.txt.p7b leads to invoice.txt, whose digest
            // matches.
            f.myCms[0].searchFileSigned(false);
            Assert.Equal(doc, f.fileSignedPath);

            // The same bytes under an unrelated name, so only the digest can pair it with the
            // stamp.
            string other = t.Write("renamed.bin", content);
            string tsr = t.Write("stamp.tsr", t.Tsr(content));
            FileData ts = Sig(tsr, null);
            // With no document path and strict off, the verifier pairs the stamp with a selected
            // document by digest.
            ts.strict = false;
            VerificationResult vr = MainVerify.verifica(new List<FileData> { Doc(other), ts });
            Assert.Equal(other, ts.firmaAsociada.fileSignedPath);
            Assert.True(ts.firmaAsociada.myCms[0].globalMatch);
            // The document is rated under the time-stamp's format.
            Assert.Equal("Time-stamp", vr.fileResults[other].data[0].textFormat);
        }

        // The detailed report and the PDF report of a file.
        [Fact]
        public void ReportsAreWritten()
        {
            TestData t = new TestData();
            byte[] content = TestData.Ascii("report me");
            string doc = t.Write("r.txt", content);
            string sig = t.Write("r.txt.p7b", t.Detached(content));
            VerificationResult vr = MainVerify.verifica(new List<FileData> { Doc(doc), Sig(sig, doc) });
            DatosVerificacion d = vr.fileResults[doc].data[0];
            using (InformeWindow w = new InformeWindow())
            {
                // Writes the extended report into the window's text box; the three null arguments
                // are left unset.
                new VerificaInfo(d, doc, vr, w, null, null, null, vr.modeVerification).DoInformeExtendido();
                Assert.Contains("Verifier Test Signer", w.texto.Text);
            }
            // The PDF report for one rating is written to the test folder and its path returned.
            string pdf = Program.informesManager.obtenerInforme(new List<DatosVerificacion> { d }, typeResult.PDF, "r.txt", t.dir);
            Assert.True(File.Exists(pdf));
            Assert.Equal(1, new PdfReader(pdf).NumberOfPages);
        }

        // "View File" opens the signed document, or the signed revision of a PDF updated after
        // signing, and the PDF report is opened after "Yes", all through xdg-open.
        [Fact]
        public void ViewFileAndReportAreOpenedWithXdgOpen()
        {
            TestData t = new TestData();
            byte[] content = TestData.Ascii("open me");
            string doc = t.Write("open me.txt", content);
            string sig = t.Write("open me.txt.p7b", t.Detached(content));
            byte[] signedPdf = t.SignedPdf();
            MemoryStream updated = new MemoryStream();
            // Opened in append mode, so the change goes in as an incremental update after the
            // signed revision.
            PdfStamper stp = new PdfStamper(new PdfReader(signedPdf), updated, '\0', true);
            // Drawing over page 1 adds a revision that the signature does not cover.
            stp.GetOverContent(1).Rectangle(0, 0, 10, 10);
            stp.Close();
            // Named after the temporary folder, which gives a unique file name.
            string pdf = t.Write(Path.GetFileName(t.dir) + ".pdf", updated.ToArray());
            List<FileData> files = new List<FileData> { Doc(doc), Sig(sig, doc), Doc(pdf) };
            VerificationResult vr = MainVerify.verifica(files);
            var dic = new Dictionary<string, FileData> { { doc, files[0] }, { sig, files[1] }, { pdf, files[2] } };
            using (var timer = new Timer { Interval = 150 })
            using (var xdgOpen = new Security.Tests.ACenter.FakeXdgOpen())
            using (DocumentoResumen docView = new DocumentoResumen(doc, vr, dic, Program.informesManager))
            using (DocumentoResumen pdfView = new DocumentoResumen(pdf, vr, dic, Program.informesManager))
            {
                // Answers the revision question with "Signed revision" and the report's question with "Yes".
                timer.Tick += (s, e) =>
                {
                    // Answers every modal form open at each tick: the revision question with OK,
                    // any other with Yes.
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(w => w.Modal).ToList())
                        f.DialogResult = f is FormPDFRevisionAsk ? DialogResult.OK : DialogResult.Yes;
                };
                timer.Start();
                // Each button handler is reached through Center.Click by its name, and
                // FakeXdgOpen's Next gives the next path sent to be opened.
                Security.Tests.ACenter.Center.Click(docView, "accessFileBut_Click");
                Assert.Equal(doc, xdgOpen.Next());
                Security.Tests.ACenter.Center.Click(pdfView, "accessFileBut_Click");
                // For the updated PDF, the opened file holds exactly the signed revision's bytes,
                // without the later update.
                Assert.Equal(signedPdf, File.ReadAllBytes(xdgOpen.Next()));
                Security.Tests.ACenter.Center.Click(docView, "reportPDF_img_Click");
                string report = xdgOpen.Next();
                // The report goes to the temporary folder, named after the document without its
                // extension followed by "_".
                Assert.StartsWith(Path.Combine(Path.GetTempPath(), "open me_"), report);
                Assert.Equal(1, new PdfReader(report).NumberOfPages);
            }
        }

        // The licence dialog shows the licence text.
        [Fact]
        public void LicenceDialogShowsText()
        {
            using (License l = new License())
            {
                // The licence text is expected in the dialog's first RichTextBox.
                RichTextBox box = l.Controls.OfType<RichTextBox>().First();
                Assert.Contains("MisaTo", box.Text);
            }
        }
    }
}
