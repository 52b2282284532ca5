/*
 * Checks ManageCert's chain building and its reading of revocation data, and MyBackgroundWorker2's
 * notifications, using TestData's self-signed certificate. The tests that make a TestData delete
 * its temporary folder themselves, and the changes to the certificate store and to the
 * synchronization context are undone in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Windows.Forms;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Ess;
using Org.BouncyCastle.Asn1.Nist;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Security;
using Org.Melrotor.MisaTo;
using Org.Melrotor.MisaTo.NortaRio;
using Security.Tests.Verificador;
using Xunit;
using CmsAttribute = Org.BouncyCastle.Asn1.Cms.Attribute;
using CmsAttributeTable = Org.BouncyCastle.Asn1.Cms.AttributeTable;

namespace Security.Tests.NortaRio
{
    /// <summary>NortaRio's certificate chain and its worker's notifications, as the verifier and the plug-ins use them.</summary>
    public class NortaRioTests
    {
        [Fact]
        public void ChainBuiltAgainAfterItsRootIsTrusted_KeepsNoFlagOfTheFirstBuild()
        {
            var data = new TestData();
            // The BouncyCastle certificate is re-encoded as an X509Certificate2 so it can go into
            // the .NET certificate store.
            var cert = new X509Certificate2(data.cert.GetEncoded());
            var mc = new ManageCert();
            mc.SetCertificate(cert);
            mc.BuildChain();
            // The certificate is self-signed and in no trusted store yet, so the first build flags
            // an untrusted root.
            Assert.True(mc.chainFlags.checkFlag(ManageCert._ChainFlagsEnum.UNTRUSTED_ROOT));
            var root = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
            root.Open(OpenFlags.ReadWrite);
            // Adding it to the current user's Root store makes the same root trusted for the
            // second build.
            root.Add(cert);
            try
            {
                mc.BuildChain();
                // The flag has to be gone, so flags from the first build are not carried into the
                // second.
                Assert.False(mc.chainFlags.checkFlag(ManageCert._ChainFlagsEnum.UNTRUSTED_ROOT));
            }
            finally
            {
                // Removed again so no trusted root is left behind.
                root.Remove(cert);
                root.Close();
                Directory.Delete(data.dir, true);
            }
        }

        [Fact]
        public void SignatureThatReferencesButHoldsNoRevocationOfItsSigner_IsNoRevocationEvidence()
        {
            var data = new TestData();
            var mc = new ManageCert();
            mc.SetCertificate(data.cert);
            mc.BuildChain();
            // As signed when no OCSP or CRL answer could be had: the signer's revocation is referenced, no value is held.
            var essCert = new EssCertIDv2(new AlgorithmIdentifier(NistObjectIdentifiers.IdSha256), DigestUtilities.CalculateDigest("SHA-256", data.cert.GetEncoded()));
            var signed = new CmsAttribute(PkcsObjectIdentifiers.IdAASigningCertificateV2, new DerSet(new SigningCertificateV2(new[] { essCert })));
            var gen = new CmsSignedDataGenerator();
            gen.AddSigner(data.key.Private, data.cert, CmsSignedGenerator.DigestSha256,
                new CmsAttributeTable(new Asn1EncodableVector(signed)), new CmsAttributeTable(new Asn1EncodableVector(mc.GetRevocationRefs())));
            // false leaves the content out of the CMS; the one-byte content is enough because only
            // the signer information is examined.
            byte[] signature = gen.Generate(new CmsProcessableByteArray(new byte[] { 1 }), false).GetEncoded();
            SignerInformation si = new CmsSignedData(signature).GetSignerInfos().GetSigners().Cast<SignerInformation>().Single();
            // The folder can go now; everything below works on objects in memory.
            Directory.Delete(data.dir, true);

            // References with no values held are not revocation evidence, so the answer must be
            // false.
            Assert.False(mc.GetRevocation4Signer(si));
        }

        [Fact]
        public void TwoNotificationsSentBeforeTheFirstIsHandled_EachRunWithItsOwnValues()
        {
            SynchronizationContext before = SynchronizationContext.Current;
            // With a Windows Forms context, the worker's notifications are posted to this thread's
            // message queue and run only when it is pumped.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            try
            {
                var shown = new List<int>();
                var sent = new ManualResetEvent(false);
                bool ended = false;
                Action<int> show = n => shown.Add(n);
                // The work callback sends both notifications before any message is pumped; the
                // completion callback sets ended.
                new MyBackgroundWorker2(w => { w.Notify(show, 1); w.Notify(show, 2); sent.Set(); }, w => ended = true).Run();
                // Waits up to 10 seconds for both notifications to have been sent.
                Assert.True(sent.WaitOne(10000));
                // Pumps messages up to 500 times with 10 ms sleeps, about five seconds, stopping
                // early once the completion callback has run.
                for (int i = 0; i < 500 && !ended; i++)
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                }
                // Each notification ran once, in order, with its own value: 1 then 2, not the
                // later value twice.
                Assert.Equal(new[] { 1, 2 }, shown);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(before);
            }
        }
    }
}
