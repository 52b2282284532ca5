/*
 * Tests the signing plug-in against the FirmaFixture PKI and its TSA/OCSP server. It covers
 * detached PKCS7 signatures with time-stamps and revocation values, PDF signatures, time-stamp
 * replies, and refusals for revoked signers and bad replies. It also covers the background-worker
 * plumbing the panel's dialogs depend on. Most tests sign through fx.sign, which goes through a
 * MainSign panel into the work folder's out directory, with names such as doc_signed.txt.p7b. The
 * fixture and Settings.Default are shared by every test in the collection, so changed settings are
 * restored in finally. Tests that open windows use pump, which runs the message loop on the test
 * thread and answers each window that appears.
 */
extern alias BC2;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Text;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;
using iTextSharp.text;
using Point = System.Drawing.Point;
using iTextSharp.text.pdf;
using Org.BouncyCastle.Asn1.Nist;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Tsp;
using Org.Melrotor.MisaTo.Firma;
using Org.Melrotor.MisaTo.Firma.Properties;
using Org.Melrotor.MisaTo.PluginBase;
using Xunit;

namespace Security.Tests.Firma
{
    [Collection("Firma")]
    public class FirmaTests
    {
        private readonly FirmaFixture fx;
        public FirmaTests(FirmaFixture fx) { this.fx = fx; }

        private string outPath(string name) { return Path.Combine(fx.work, "out", name); }

        /// <summary>
        /// Builds a one-page "Hello" PDF in memory. With userPass it uses 128-bit standard
        /// encryption, with owner password "owner" and printing allowed. Null leaves the PDF
        /// unencrypted.
        /// </summary>
        internal static byte[] pdf(string userPass)
        {
            MemoryStream ms = new MemoryStream();
            Document doc = new Document();
            PdfWriter w = PdfWriter.GetInstance(doc, ms);
            if (userPass != null) w.SetEncryption(Encoding.ASCII.GetBytes(userPass), Encoding.ASCII.GetBytes("owner"), PdfWriter.AllowPrinting, PdfWriter.STANDARD_ENCRYPTION_128);
            doc.Open();
            doc.Add(new Paragraph("Hello"));
            doc.Close();
            return ms.ToArray();
        }

        [Fact]
        public void SignPluginGivesButtonPanelMenuAndTakesV1Settings()
        {
            Form host = new Form();
            Org.Melrotor.MisaTo.PluginBase.PluginConnect p = Org.Melrotor.MisaTo.Firma.PluginConnect.getInstance();
            Assert.Equal("sign", p.getPluginName());
            Assert.NotNull(p.getButton().button);
            p.initializePlugin(host);
            Assert.Equal("Sign", p.getTitle());
            Assert.IsType<Panel>(p.getMainForm(host));
            Assert.Equal(3, ((MenuStrip)p.getMenu()).Items.Count);
            Delegate v1 = (Delegate)p.getProperty("migrateV1");
            // Each call passes a key and a value as the center does in its V1 migration. The last
            // call, with no key and no value, matches the center's final call seen in the start-up
            // tests.
            v1.DynamicInvoke("locatPDF", "Madrid");
            v1.DynamicInvoke("onLog", true);
            v1.DynamicInvoke(null, null);
            Assert.Equal("Madrid", Settings.Default.locatPDF);
        }

        [Fact]
        public void ConfiguratorShowsAndAcceptSavesSettings()
        {
            Settings.Default.motivPDF = "Review";
            Configurator c = new Configurator();
            c.Show();
            // Searches all child controls. Indexing [0] throws if the control is missing.
            TextBox reason = (TextBox)c.Controls.Find("mPDF", true)[0];
            Assert.Equal("Review", reason.Text);
            reason.Text = "Approval";
            ((Button)c.Controls.Find("aceptaBut", true)[0]).PerformClick();
            Assert.Equal("Approval", Settings.Default.motivPDF);
        }

        [Fact]
        public void SignsTextAsDetachedCadesTWithLogLine()
        {
            Settings.Default.useTimeStamp = true;
            try
            {
                string f = fx.file("doc.txt", Encoding.ASCII.GetBytes("text to sign"));
                SignManager.ResultDetailed r = fx.sign(f, FileDataIO.SignType.PKCS7, "signer");
                Assert.True(r == SignManager.Result.OK, r.info);
                // The signature is detached, so the parser needs both the original content and the
                // .p7b.
                CmsSignedData sd = new CmsSignedData(new CmsProcessableByteArray(File.ReadAllBytes(f)), File.ReadAllBytes(outPath("doc_signed.txt.p7b")));
                foreach (SignerInformation si in sd.GetSignerInfos().GetSigners())
                {
                    // Verifies with the first certificate of the signer's chain, then checks for a
                    // SHA-256 digest and a signature time-stamp among the unsigned attributes.
                    Assert.True(si.Verify(new List<Org.BouncyCastle.X509.X509Certificate>(fx.cert("signer").GetSimpleChain())[0]));
                    Assert.Equal(NistObjectIdentifiers.IdSha256.Id, si.DigestAlgOid);
                    Assert.NotNull(si.UnsignedAttributes[Org.BouncyCastle.Asn1.Pkcs.PkcsObjectIdentifiers.IdAASignatureTimeStampToken]);
                }
                Assert.Contains("doc.txt", File.ReadAllText(Path.Combine(fx.work, "log.csv")));
                string line = File.ReadAllLines(Path.Combine(fx.work, "log.csv")).Last(l => l.Contains("doc.txt"));
                // The log line holds the file's SHA-256 in quotes as uppercase hex. BitConverter
                // gives "AB-CD-…" and Replace drops the dashes.
                Assert.Contains("\"" + BitConverter.ToString(System.Security.Cryptography.SHA256.Create().ComputeHash(File.ReadAllBytes(f))).Replace("-", "") + "\"", line);
            }
            finally { Settings.Default.useTimeStamp = false; }
        }

        [Fact]
        public void ExtendedSignatureEmbedsRevocationValues()
        {
            Settings.Default.extendedSignature = true;
            try
            {
                string f = fx.file("ext.txt", Encoding.ASCII.GetBytes("extended"));
                Assert.True(fx.sign(f, FileDataIO.SignType.PKCS7, "signer") == SignManager.Result.OK);
                // Read without the content, because only the signers' unsigned attributes are
                // checked here.
                CmsSignedData sd = new CmsSignedData(File.ReadAllBytes(outPath("ext_signed.txt.p7b")));
                foreach (SignerInformation si in sd.GetSignerInfos().GetSigners())
                {
                    Org.BouncyCastle.Asn1.Cms.Attribute a = si.UnsignedAttributes[Org.BouncyCastle.Asn1.Pkcs.PkcsObjectIdentifiers.IdAAEtsRevocationValues];
                    // The first value of the revocation-values attribute must contain at least one
                    // OCSP response.
                    Org.BouncyCastle.Asn1.Esf.RevocationValues rv = Org.BouncyCastle.Asn1.Esf.RevocationValues.GetInstance(a.AttrValues[0]);
                    Assert.NotEmpty(rv.GetOcspVals());
                }
            }
            finally { Settings.Default.extendedSignature = false; }
        }

        // A certificate found OK and checked again after it expired is expired, no longer OK.
        [Fact]
        public void ValidityCheckedAgainAfterExpiryIsNotOk()
        {
            CertificateInfo c = new CertificateInfo(new Org.BouncyCastle.X509.X509CertificateParser().ReadCertificate(File.ReadAllBytes(Path.Combine(fx.pki, "signer.pem"))), null);
            c.RefreshValidity(DateTime.Now);
            Assert.Equal(CertificateInfo._CertValidity.OK, c.certValidity.enumValue);
            // The same certificate, checked one day after its NotAfter date, changes from OK to
            // CERT_EXPIRED.
            c.RefreshValidity(c.certificate.NotAfter.AddDays(1));
            Assert.Equal(CertificateInfo._CertValidity.CERT_EXPIRED, c.certValidity.enumValue);
        }

        [Fact]
        public void RevokedCertificateIsRefused()
        {
            string f = fx.file("rev.txt", Encoding.ASCII.GetBytes("revoked"));
            SignManager.ResultDetailed r = fx.sign(f, FileDataIO.SignType.PKCS7, "revoked");
            Assert.True(r == SignManager.Result.FAIL);
            // The failure carries the resource text for a revoked status, and no output file is
            // written.
            Assert.Equal(Principal.resmgr.GetString("RevStat"), r.info);
            Assert.False(File.Exists(outPath("rev_signed.txt.p7b")));
        }

        [Fact]
        public void RevokedSignerChosenInOptionsIsRefusedBeforeSigning()
        {
            MainSign panel = new MainSign();
            panel.cert = fx.cert("revoked");
            ManageCert got = panel.cert;
            bool asked = false;
            // getCert runs inside the first done() call, so pump's timer is already running and
            // closes whatever window it opens. got ends up null.
            List<string> opened = pump(() => { if (!asked) { asked = true; got = panel.getCert(); } return asked; }, f => f.Close());
            Assert.NotEmpty(opened);
            Assert.Null(got);
        }

        [Fact]
        public void SigningAgainAsksAndNoKeepsTheEarlierOutput()
        {
            string f = fx.file("twice.txt", Encoding.ASCII.GetBytes("twice"));
            Assert.True(fx.sign(f, FileDataIO.SignType.PKCS7, "signer") == SignManager.Result.OK);
            byte[] first = File.ReadAllBytes(outPath("twice_signed.txt.p7b"));
            // A re-sign that fails (revoked signer): it used to delete the earlier output unasked.
            List<string> opened;
            // The revoked signer fails. The single window, the overwrite question, is answered No,
            // and the earlier output must stay byte for byte.
            SignManager.ResultDetailed r = signOnWorker(f, "revoked", FileDataIO.SignType.PKCS7, form => form.DialogResult = DialogResult.No, out opened);
            Assert.Single(opened);
            Assert.True(r == SignManager.Result.FAIL);
            Assert.Equal(first, File.ReadAllBytes(outPath("twice_signed.txt.p7b")));
        }

        [Fact]
        public void SignsPdfWithVisibleSignatureCoveringWholeDocument()
        {
            Settings.Default.showSign = true;
            try
            {
                string f = fx.file("doc.pdf", pdf(null));
                SignManager.ResultDetailed r = fx.sign(f, FileDataIO.SignType.PDF, "signer");
                Assert.True(r == SignManager.Result.OK, r.info);
                AcroFields af = new PdfReader(outPath("doc_signed.pdf")).AcroFields;
                IList<string> names = af.GetSignatureNames();
                Assert.Single(names);
                // The one signature must cover the whole file, verify, and use SHA-256.
                Assert.True(af.SignatureCoversWholeDocument(names[0]));
                Assert.True(af.VerifySignature(names[0]).Verify());
                Assert.Equal("SHA256", af.VerifySignature(names[0]).GetHashAlgorithm());
            }
            finally { Settings.Default.showSign = false; }
        }

        [Fact]
        public void SignsProtectedPdfWithStoredPassword()
        {
            // The PDF's user password is "secret", and the stored owner password "owner" opens it.
            Settings.Default.passPDF = "owner";
            try
            {
                string f = fx.file("prot.pdf", pdf("secret"));
                SignManager.ResultDetailed r = fx.sign(f, FileDataIO.SignType.PDF, "signer");
                Assert.True(r == SignManager.Result.OK, r.info);
            }
            finally { Settings.Default.passPDF = ""; }
        }

        // A PDF opens no copy of its original, whose path would be the signed file's.
        [Fact]
        public void PdfOpensNoCopyOverItsSignedFile()
        {
            FileDataIO io = new FileDataIO(fx.file("copy.pdf", pdf(null)));
            io.type = FileDataIO.SignType.PDF;
            FileDataIO.setOutputFolder(Path.Combine(fx.work, "out"));
            io.openSourceFile();
            io.openSignedFile().WriteByte(1);
            io.openCopyFile();
            io.copySource();
            io.closeAllFiles();
            // If copySource had written the source into copy_signed.pdf, the file would hold the
            // whole PDF instead of the single byte 1.
            Assert.Equal(new byte[] { 1 }, File.ReadAllBytes(outPath("copy_signed.pdf")));
        }

        [Fact]
        public void TimeStampsFileIntoTsr()
        {
            string f = fx.file("stamp.txt", Encoding.ASCII.GetBytes("stamp me"));
            Assert.True(fx.sign(f, FileDataIO.SignType.TST, null) == SignManager.Result.OK);
            TimeStampResponse resp = new TimeStampResponse(File.ReadAllBytes(outPath("stamp_signed.txt.tsr")));
            Assert.Equal(0, resp.Status);
            Assert.Equal(NistObjectIdentifiers.IdSha256.Id, resp.TimeStampToken.TimeStampInfo.MessageImprintAlgOid);

            // A server that answers with the reply above (to another request) or with a rejection gives no .tsr.
            string url = Settings.Default.servURL, g = fx.file("other.txt", Encoding.ASCII.GetBytes("another request"));
            // Each reply is served for a different file's request, and each must give FAIL and no
            // .tsr.
            foreach (byte[] reply in new[] { File.ReadAllBytes(outPath("stamp_signed.txt.tsr")), new byte[] { 0x30, 5, 0x30, 3, 2, 1, 2 } })
                using (var tsa = new Security.Tests.Actualizador.FixedReply(reply))
                    try
                    {
                        // The real TSA address is restored in finally, since the fixture shares it
                        // with later tests.
                        Settings.Default.servURL = tsa.Url + "/tsa";
                        Assert.True(fx.sign(g, FileDataIO.SignType.TST, null) == SignManager.Result.FAIL);
                        Assert.False(File.Exists(outPath("other_signed.txt.tsr")));
                    }
                    finally { Settings.Default.servURL = url; }
        }

        // A signature or time-stamp that can't be written out (a full disk: /dev/full) is a failure.
        [Fact]
        public void OutputThatCannotBeWrittenFails()
        {
            foreach (SignManager sm in new SignManager[] { new CMSManager(), new TSTManager() })
            {
                sm.config = new CryptoConfig();
                sm.config.manageCert = fx.cert("signer");
                sm.appconfig = AppConfig.fromSettings();
                sm.dataOrig = new MemoryStream(Encoding.ASCII.GetBytes("no room"));
                // A buffer size of 1 makes the writes reach /dev/full right away, so the failure
                // shows inside firmar.
                sm.dataDest = new FileStream("/dev/full", FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1);
                Assert.True(sm.firmar() == SignManager.Result.FAIL);
            }
        }

        /// <summary>
        /// Signs f through the panel on a MyBackgroundWorker, as its Sign button does, answering
        /// the dialogs it opens with answer.
        /// </summary>
        private SignManager.ResultDetailed signOnWorker(string f, string signer, FileDataIO.SignType type, Action<Form> answer, out List<string> opened)
        {
            MainSign panel = new MainSign();
            panel.cert = fx.cert(signer);
            panel.prepare(Path.Combine(fx.work, "out"));
            FileData fd = new FileData();
            fd.IO = new FileDataIO(f);
            SignManager.ResultDetailed r = null;
            // The worker's callbacks go through this context to the test thread, where pump runs
            // them.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            new MyBackgroundWorker(bw => r = panel.signFile(fd, type, bw), bw => { }).RunWorkerAsync(null);
            // Pumps until the worker has set r. Windows raised while signing are answered by
            // answer.
            opened = pump(() => r != null, answer);
            return r;
        }

        // A NotifyLock after a Notify waits for its own handler, which the panel's dialogs rest on.
        [Fact]
        public void NotifyLockAfterNotifyWaitsForItsHandler()
        {
            bool notified = false, ran = false;
            bool? seen = null;
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            new MyBackgroundWorker(bw =>
            {
                // The worker waits until the Notify handler, the third callback, has set notified.
                // It then calls NotifyLock with a handler that sleeps 300 ms. seen being true
                // proves NotifyLock returned only after that handler ran.
                bw.Notify();
                while (!notified) Thread.Sleep(10);
                bw.NotifyLock((m, o) => { Thread.Sleep(300); ran = true; }, null);
                seen = ran;
            }, bw => { }, bw => notified = true).RunWorkerAsync(null);
            pump(() => seen != null, f => f.Close());
            Assert.True(seen);
        }

        // A background job that throws hands its error, not a result, to the return callback.
        [Fact]
        public void BackgroundJobThatThrowsReturnsItsError()
        {
            object got = null;
            bool back = false;
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            // The work throws an IOException, and the return callback must receive that exception
            // object.
            new TratamientoBack(p => { throw new IOException("disk"); }, r => { got = r; back = true; }, null).Start();
            pump(() => back, f => f.Close());
            Assert.IsType<IOException>(got);
        }

        // Pumps messages until done() holds (30 s at most); each window that opens meanwhile is
        // noted by its type and answered by answer(), or closed.
        private static List<string> pump(Func<bool> done, Action<Form> answer)
        {
            var opened = new List<string>();
            // Windows already open are left out, so only those opened during the wait are noted
            // and answered.
            var before = Application.OpenForms.Cast<Form>().ToList();
            var timer = new Timer { Interval = 100 };
            timer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Visible && !before.Contains(f)).ToList())
                {
                    opened.Add(f.GetType().Name);
                    answer(f);
                }
            };
            timer.Start();
            // At most 1500 rounds of 20 ms, about 30 s, besides the time DoEvents takes.
            for (int i = 0; i < 1500 && !done(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            timer.Dispose();
            return opened;
        }

        [Fact]
        public void MenuOpensLicenceAndAnswersTheUpdateCheck()
        {
            Org.Melrotor.MisaTo.PluginBase.PluginConnect p = Org.Melrotor.MisaTo.Firma.PluginConnect.getInstance();
            MenuStrip menu = (MenuStrip)p.getMenu();
            var opened = new List<string>();
            // Items 1 and 2 are each clicked inside their own pump, so the window each opens is
            // noted and closed. The first must be License, and there are two in all.
            foreach (int item in new[] { 1, 2 })
            {
                bool clicked = false;
                opened.AddRange(pump(() => { if (!clicked) { clicked = true; menu.Items[item].PerformClick(); } return clicked; }, f => f.Close()));
            }
            Assert.Equal("License", opened[0]);
            Assert.Equal(2, opened.Count);
        }

        [Fact]
        public void PdfAreaDialogSetsTheSignaturePosition()
        {
            PDFConfig conf = Principal.helper.pdfconf;
            // rel_x and rel_h are cleared so the asserts below can only pass if the dialog wrote
            // them.
            conf.pageW = 210; conf.pageH = 297; conf.rel_x = 0; conf.rel_h = 0;
            PdfAdvConfig dialog = new PdfAdvConfig();
            dialog.Show();
            PDFVisor.PdfViewControl view = (PDFVisor.PdfViewControl)typeof(PdfAdvConfig).GetField("pdfViewControl", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
            Button accept = (Button)typeof(PdfAdvConfig).GetField("buttonAccept", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
            Assert.False(accept.Enabled);
            // Calls the view's protected mouse handlers directly to drag from its centre to 40 px
            // right and 30 px down. Since the drag starts at the middle of the width, rel_x lands
            // near 50.
            foreach (string ev in new[] { "OnMouseDown", "OnMouseMove", "OnMouseUp" })
            {
                Point at = ev == "OnMouseDown" ? new Point(view.Width / 2, view.Height / 2) : new Point(view.Width / 2 + 40, view.Height / 2 + 30);
                typeof(Control).GetMethod(ev, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view, new object[] { new MouseEventArgs(MouseButtons.Left, 1, at.X, at.Y, 0) });
            }
            Assert.True(accept.Enabled);
            accept.PerformClick();
            Assert.InRange(conf.rel_x, 45, 55);
            Assert.True(conf.rel_w > 0 && conf.rel_h > 0);
        }

        [Fact]
        public void WrongPdfPasswordAsksForIt()
        {
            Settings.Default.passPDF = "wrong";
            try
            {
                string f = fx.file("ask.pdf", pdf("secret"));
                List<string> opened;
                // The stored "wrong" password fails, so a FormPassword opens. It is given "owner"
                // and OK, and it must be the only window opened.
                SignManager.ResultDetailed r = signOnWorker(f, "signer", FileDataIO.SignType.PDF, form => { ((FormPassword)form).password = "owner"; form.DialogResult = DialogResult.OK; }, out opened);
                Assert.Equal(new[] { "FormPassword" }, opened);
                Assert.True(r == SignManager.Result.OK, r == null ? "no answer" : r.info);
            }
            finally { Settings.Default.passPDF = ""; }
        }
    }
}
