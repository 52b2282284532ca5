/*
 * Builds verifier inputs from one RSA key and one self-signed certificate per instance, kept in
 * fields so every artefact made by that instance is signed by the same identity. Files go into a
 * new temporary folder per instance, which callers delete themselves. Detached makes a detached
 * CMS over given bytes; SignedPdf reserves room in a PDF, signs its covered byte range through
 * Detached and writes the result back, while Tsr builds a time-stamp response with the same key
 * and certificate. Pem and Ascii are static helpers for turning bytes into text forms.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.X509.Store;

namespace Security.Tests.Verificador
{
    /// <summary>
    /// Inputs for the verifier tests, made with BouncyCastle and iTextSharp in a temporary folder:
    /// a self-made certificate, a document, its detached CMS, a time-stamp response and a signed PDF.
    /// </summary>
    internal class TestData
    {
        /// <summary>
        /// The "N" format gives 32 hex digits with no hyphens, so each instance's folder name is
        /// unique.
        /// </summary>
        public readonly string dir = Path.Combine(Path.GetTempPath(), "verif-" + Guid.NewGuid().ToString("N"));
        public AsymmetricCipherKeyPair key;
        public X509Certificate cert;

        /// <summary>
        /// By default the certificate stays valid for one more year.
        /// </summary>
        public TestData() : this(DateTime.UtcNow.AddYears(1)) { }

        /// <summary>With a certificate valid from a day ago until notAfter.</summary>
        public TestData(DateTime notAfter)
        {
            Directory.CreateDirectory(dir);
            RsaKeyPairGenerator g = new RsaKeyPairGenerator();
            g.Init(new KeyGenerationParameters(new SecureRandom(), 2048));
            key = g.GenerateKeyPair();
            X509V3CertificateGenerator cg = new X509V3CertificateGenerator();
            X509Name name = new X509Name("C=ES, O=Security Test, CN=Verifier Test Signer");
            // The serial comes from the clock's ticks, so instances made at different moments get
            // different serials.
            cg.SetSerialNumber(BigInteger.ValueOf(DateTime.Now.Ticks));
            cg.SetIssuerDN(name);
            // Issuer and subject are the same name: the certificate is self-signed, so its chain
            // is just itself and no store trusts it.
            cg.SetSubjectDN(name);
            // Starting a day back makes the certificate already valid when it is made.
            cg.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            cg.SetNotAfter(notAfter);
            cg.SetPublicKey(key.Public);
            // BouncyCastle's time-stamp token generator takes only a certificate whose extended
            // key usage is time stamping alone and marked critical, which lets this one
            // certificate sign time-stamps as well as CMS and PDF signatures.
            cg.AddExtension(X509Extensions.ExtendedKeyUsage, true, new ExtendedKeyUsage(KeyPurposeID.IdKPTimeStamping));
            // Signed with its own private key, SHA-256 with RSA.
            cert = cg.Generate(new Asn1SignatureFactory("SHA256WITHRSA", key.Private));
        }

        public string Write(string name, byte[] data)
        {
            // Overwrites any file of that name and returns the full path.
            string p = Path.Combine(dir, name);
            File.WriteAllBytes(p, data);
            return p;
        }

        public byte[] Detached(byte[] content)
        {
            CmsSignedDataGenerator gen = new CmsSignedDataGenerator();
            gen.AddSigner(key.Private, cert, CmsSignedGenerator.DigestSha256);
            // The certificate travels inside the CMS, so the signer can be read from the signature
            // itself.
            gen.AddCertificates(X509StoreFactory.Create("Certificate/Collection", new X509CollectionStoreParameters(new ArrayList { cert })));
            // false leaves the content out, so the verifier needs the document separately.
            return gen.Generate(new CmsProcessableByteArray(content), false).GetEncoded();
        }

        public byte[] Tsr(byte[] content, DateTime? genTime = null)
        {
            byte[] hash = DigestUtilities.CalculateDigest("SHA-256", content);
            TimeStampRequestGenerator rg = new TimeStampRequestGenerator();
            // Asks for the signing certificate to be included in the token.
            rg.SetCertReq(true);
            // The request carries only the SHA-256 digest, so the token is tied to the content
            // through that digest.
            TimeStampRequest req = rg.Generate(TspAlgorithms.Sha256, hash);
            TimeStampTokenGenerator tg = new TimeStampTokenGenerator(key.Private, cert, TspAlgorithms.Sha256, "1.2.3.4");
            tg.SetCertificates(X509StoreFactory.Create("Certificate/Collection", new X509CollectionStoreParameters(new ArrayList { cert })));
            // Every response gets serial number 1; genTime defaults to now, and a past time can
            // date the stamp, for example before the certificate expired.
            return new TimeStampResponseGenerator(tg, TspAlgorithms.Allowed).Generate(req, BigInteger.One, genTime ?? DateTime.UtcNow).GetEncoded();
        }

        /// <summary>A one-page PDF with an invisible adbe.pkcs7.detached signature.</summary>
        public byte[] SignedPdf()
        {
            MemoryStream plain = new MemoryStream();
            Document doc = new Document();
            // A plain one-page PDF is written to memory first; it is signed in a second pass.
            PdfWriter.GetInstance(doc, plain);
            doc.Open();
            doc.Add(new Paragraph("Signed test document"));
            doc.Close();
            PdfReader reader = new PdfReader(plain.ToArray());
            MemoryStream signedPdf = new MemoryStream();
            // The final true adds the signature as an incremental update after the original bytes;
            // '\0' keeps the PDF version.
            PdfStamper stp = PdfStamper.CreateSignature(reader, signedPdf, '\0', null, true);
            PdfSignatureAppearance sap = stp.SignatureAppearance;
            sap.SignDate = DateTime.Now;
            PdfSignature dic = new PdfSignature(PdfName.AdobePpkms, PdfName.AdbePkcs7Detached);
            dic.Date = new PdfDate(sap.SignDate);
            sap.CryptoDictionary = dic;
            var exc = new System.util.NullValueDictionary<PdfName, int>();
            // Room for the signature: 8192 bytes written as hex take two characters each, plus the
            // two delimiters, so 8192*2+2 = 16386.
            exc[PdfName.Contents] = 8192 * 2 + 2;
            sap.PreClose(exc);
            MemoryStream range = new MemoryStream();
            // The range stream yields every byte of the file except the reserved placeholder,
            // which is what the signature covers.
            Stream rs = sap.RangeStream;
            byte[] buf = new byte[8192];
            int n;
            while ((n = rs.Read(buf, 0, buf.Length)) > 0) range.Write(buf, 0, n);
            byte[] cms = Detached(range.ToArray());
            // Zero-filled to exactly 8192 bytes to match the reserved room; Array.Copy throws if
            // the CMS is longer.
            byte[] padded = new byte[8192];
            Array.Copy(cms, padded, cms.Length);
            PdfDictionary dic2 = new PdfDictionary();
            dic2.Put(PdfName.Contents, new PdfString(padded).SetHexWriting(true));
            // Writes the signature into the placeholder and finishes the file.
            sap.Close(dic2);
            return signedPdf.ToArray();
        }

        public static string Pem(byte[] der)
        {
            // InsertLineBreaks breaks the Base64 every 76 characters with CRLF, while the header
            // and footer lines end in LF.
            return "-----BEGIN PKCS7-----\n" + Convert.ToBase64String(der, Base64FormattingOptions.InsertLineBreaks) + "\n-----END PKCS7-----\n";
        }

        public static byte[] Ascii(string s)
        {
            // Characters outside ASCII come out as '?'.
            return Encoding.ASCII.GetBytes(s);
        }
    }
}
