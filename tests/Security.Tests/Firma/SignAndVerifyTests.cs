/*
 * Signs documents through the shared signer fixture and reads the outputs back with the verifier,
 * so both sides are exercised end to end. signAndVerify is the common path: it writes a small
 * ASCII document, signs it as PKCS7 under a named test identity, expects the signature at
 * work/out/<name>_signed.txt.p7b, then verifies document and signature together and returns the
 * signature's first rating. The tests change process-wide state, Settings.Default and the thread's
 * UI culture, and put it back in finally blocks, since tests of the "Firma" collection share one
 * fixture and xUnit does not run them in parallel with each other.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Org.Melrotor.MisaTo.Firma;
using Org.Melrotor.MisaTo.Firma.Properties;
using Org.Melrotor.MisaTo.API_verificacion;
using Xunit;
using Est = Org.Melrotor.MisaTo.Verificador.DatosVerificacion.Estado;
using VFileData = Org.Melrotor.MisaTo.Verificador.FileData;

namespace Security.Tests.Firma
{
    /// <summary>
    /// The signer's outputs read by the verifier, with the test PKI's chain and its OCSP/CRL
    /// stand-in: the two parts agree, and revocation is rated.
    /// </summary>
    [Collection("Firma")]
    public class SignAndVerifyTests
    {
        private readonly FirmaFixture fx;
        /// <summary>
        /// xUnit builds a new instance for every test, so the verifier's start-up runs before each
        /// test here.
        /// </summary>
        public SignAndVerifyTests(FirmaFixture fx) { this.fx = fx; Org.Melrotor.MisaTo.Verificador.Program.start(); }

        /// <summary>
        /// Both entries point matchFilePath at the document, so the signature is paired with it
        /// directly instead of being searched for. The result is looked up by the signature's path
        /// and only its first rating is returned.
        /// </summary>
        private Org.Melrotor.MisaTo.Verificador.DatosVerificacion signAndVerify(string name, string signer)
        {
            // The content names the signer, so each document's bytes differ.
            string doc = fx.file(name + ".txt", Encoding.ASCII.GetBytes("signed by " + signer));
            Assert.True(fx.sign(doc, FileDataIO.SignType.PKCS7, signer) == SignManager.Result.OK);
            // The path follows the signer's output naming: "good" gives out/good_signed.txt.p7b.
            string sig = Path.Combine(fx.work, "out", name + "_signed.txt.p7b");
            var files = new List<VFileData>();
            foreach (string f in new[] { doc, sig })
            {
                VFileData d = new VFileData();
                d.Nombre = Path.GetFileName(f);
                d.IO.setFileIn(f);
                d.matchFilePath = doc;
                // Only the document is processed as a file; the signature entry is read as
                // signature data.
                d.processAsFile = f == doc;
                d.strict = true;
                files.Add(d);
            }
            VerificationResult vr = Org.Melrotor.MisaTo.Verificador.MainVerify.verifica(files);
            return vr.fileResults[sig].data[0];
        }

        [Fact]
        public void GoodSignatureIsCorrectAndRevokedOneIsRatedRevoked()
        {
            var good = signAndVerify("good", "signer");
            Assert.Equal("Test Signer", good.textName);
            Assert.Equal(Est.correcto, good.gradoConfianza.estado);
            Assert.Equal(Est.correcto, good.gradoRevocacion.estado);
            Assert.Equal(Est.correcto, good.gradoGeneral.estado);

            // With cancRevCert left true, signing with the revoked identity gives an error message
            // instead of OK, as the culture test shows; it is turned off so the signature is made
            // and its revocation can be rated.
            Settings.Default.cancRevCert = false;
            // The finally block sets cancRevCert back to true, since Settings.Default is shared by
            // every later test.
            try
            {
                var revoked = signAndVerify("revoked", "revoked");
                // A revoked signer makes both the revocation rating and the overall rating
                // invalid.
                Assert.Equal(Est.invalido, revoked.gradoRevocacion.estado);
                Assert.Equal(Est.invalido, revoked.gradoGeneral.estado);
            }
            finally { Settings.Default.cancRevCert = true; }
        }

        [Fact]
        public void VerifierGivenOnlyTheSignatureFindsTheDocumentCopiedBesideIt()
        {
            string doc = fx.file("copied.txt", Encoding.ASCII.GetBytes("copied beside its signature"));
            Assert.True(fx.sign(doc, FileDataIO.SignType.PKCS7, "signer") == SignManager.Result.OK);
            string sig = Path.Combine(fx.work, "out", "copied_signed.txt.p7b");
            // No matchFilePath or processAsFile is set, so the verifier has to find the signed
            // document on its own.
            VFileData d = new VFileData();
            d.Nombre = Path.GetFileName(sig);
            d.IO.setFileIn(sig);
            VerificationResult vr = Org.Melrotor.MisaTo.Verificador.MainVerify.verifica(new List<VFileData> { d });
            // The signer left a copy named copied_signed.txt beside the signature, and the
            // verifier records that copy as the signed file.
            Assert.Equal(Path.Combine(fx.work, "out", "copied_signed.txt"), d.firmaAsociada.fileSignedPath);
            Assert.Equal(Est.correcto, vr.fileResults[sig].data[0].gradoGeneral.estado);
        }

        // The SHA-256 PDF signature and time-stamp of the signer are read and matched by the verifier.
        [Fact]
        public void SignedPdfAndTimeStampMatchInTheVerifier()
        {
            var files = new List<VFileData>();
            // Two jobs: a PDF whose signature sits inside the signed PDF, and a text file stamped
            // as TST, whose output is a .tsr time-stamp response.
            foreach (var job in new[] { new { name = "agree.pdf", type = FileDataIO.SignType.PDF, output = "agree_signed.pdf" }, new { name = "agree.txt", type = FileDataIO.SignType.TST, output = "agree_signed.txt.tsr" } })
            {
                string doc = fx.file(job.name, job.type == FileDataIO.SignType.PDF ? FirmaTests.pdf(null) : Encoding.ASCII.GetBytes("stamped"));
                Assert.True(fx.sign(doc, job.type, "signer") == SignManager.Result.OK);
                VFileData d = new VFileData();
                d.IO.setFileIn(Path.Combine(fx.work, "out", job.output));
                d.Nombre = job.output;
                // Only the signed PDF is processed as a file, since it carries its own signature;
                // the .tsr entry gets no document path.
                d.processAsFile = job.type == FileDataIO.SignType.PDF;
                files.Add(d);
            }
            VerificationResult vr = Org.Melrotor.MisaTo.Verificador.MainVerify.verifica(files);
            foreach (VFileData d in files)
                Assert.Equal(Est.correcto, vr.fileResults[d.IO.fileIn].data[0].gradoIntegridad.estado);
        }

        // In the UI culture the center sets, the sign panel (grid headers, menu), the
        // verify panel, a signing error, a verification summary and its report line are Spanish;
        // in English no Spanish header is left. English first: the output names stay "_signed".
        [Fact]
        public void PanelsMessagesAndRatingsFollowTheUiCulture()
        {
            // Saved so the finally block can put the thread's UI culture back.
            CultureInfo ui = Thread.CurrentThread.CurrentUICulture;
            // Gives the header texts of the first grid in the sign window's work panel, followed
            // by the text of its first menu item.
            string[] texts(MainSign s) => s.panelWork.Controls.OfType<DataGridView>().First().Columns.Cast<DataGridViewColumn>()
                .Select(c => c.HeaderText).Concat(new[] { s.menuStrip1.Items[0].Text }).ToArray();
            try
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("en");
                // A new window is built after each culture change, so its texts come from that
                // culture.
                Assert.Equal(new[] { "Name", "Status", "Result", "Options" }, texts(new MainSign()));
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("es");
                Assert.Equal(new[] { "Nombre", "Estado", "Resultado", "Opciones" }, texts(new MainSign()));
                using (var m = new Org.Melrotor.MisaTo.Verificador.MainVerify()) Assert.Equal("Verificar", m.iniOper.Text);
                string rev = fx.file("revocado.txt", Encoding.ASCII.GetBytes("revocado"));
                // Here cancRevCert has its default value, so signing with the revoked identity
                // returns the Spanish message in info.
                Assert.Equal("El certificado del firmante está revocado.", fx.sign(rev, FileDataIO.SignType.PKCS7, "revoked").info);
                var good = signAndVerify("bueno", "signer");
                Assert.Equal("De confianza", good.gradoConfianza.textShort);
                // lineas gives the report lines of a rating as key/value pairs; the second line's
                // key is the result heading.
                Assert.Equal("Resultado", Org.Melrotor.MisaTo.Verificador.VerificaInfo.lineas(good, "bueno.txt")[1].Key);
            }
            finally { Thread.CurrentThread.CurrentUICulture = ui; }
        }
    }
}
