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
            var cert = new X509Certificate2(data.cert.GetEncoded());
            var mc = new ManageCert();
            mc.SetCertificate(cert);
            mc.BuildChain();
            Assert.True(mc.chainFlags.checkFlag(ManageCert._ChainFlagsEnum.UNTRUSTED_ROOT));
            var root = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
            root.Open(OpenFlags.ReadWrite);
            root.Add(cert);
            try
            {
                mc.BuildChain();
                Assert.False(mc.chainFlags.checkFlag(ManageCert._ChainFlagsEnum.UNTRUSTED_ROOT));
            }
            finally
            {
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
            byte[] signature = gen.Generate(new CmsProcessableByteArray(new byte[] { 1 }), false).GetEncoded();
            SignerInformation si = new CmsSignedData(signature).GetSignerInfos().GetSigners().Cast<SignerInformation>().Single();
            Directory.Delete(data.dir, true);

            Assert.False(mc.GetRevocation4Signer(si));
        }
    }
}
