using System.Collections.Generic;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Security;
using Org.Melrotor.MisaTo.NortaRio;
using Org.Melrotor.MisaTo.Verificador;
using Org.Melrotor.MisaTo.API_verificacion.CAdES;
using Org.Melrotor.MisaTo.API_verificacion.Common;
using Org.Melrotor.MisaTo.API_verificacion.Interfaces;

// The verification model that DocumentoResumen, Utilities and GlobalDigestsSearch are written
// against. The local classes join it: MyCms is a Cms, MySigner a CmsSigner, FileData a FileData2.
namespace Org.Melrotor.MisaTo.API_verificacion
{
    /// <summary>
    /// Results of one verification run: the ratings of every file, keyed by its path.
    /// </summary>
    public class VerificationResult
    {
        public enum mode { AUTO, CUSTOM }
        public Dictionary<string, VerificationResultFile> fileResults = new Dictionary<string, VerificationResultFile>();
        public Verification v = new Verification();
        public mode modeVerification = mode.CUSTOM;
    }

    public class Verification
    {
        public Dictionary<string, FileData2> filesDic = new Dictionary<string, FileData2>();
    }

    public class VerificationResultFile
    {
        public List<DatosVerificacion> data = new List<DatosVerificacion>();
    }
}

namespace Org.Melrotor.MisaTo.API_verificacion.Interfaces
{
    public interface ICms { }

    public interface ICmsSigner
    {
        ICms getICms();
        string getSignerSubjectDN();
        ManageCert getMGCert();
    }
}

namespace Org.Melrotor.MisaTo.API_verificacion.CAdES
{
    public class Cms : ICms
    {
        public bool isTs = false;
        public bool isPDF = true;
        public MyCms.PDF_data pdfData;
    }

    public abstract class CmsSigner : ICmsSigner
    {
        /// <summary>Time-stamp tokens nested in the signer's unsigned attributes.</summary>
        public List<Cms> cmsChilds = new List<Cms>();
        public abstract ICms getICms();
        public abstract string getSignerSubjectDN();
        public abstract ManageCert getMGCert();
    }
}

namespace Org.Melrotor.MisaTo.API_verificacion.XAdES
{
    public abstract class XAdESSigner : CmsSigner
    {
        public Cms ts;
    }
}

namespace Org.Melrotor.MisaTo.API_verificacion.Common
{
    /// <summary>A digest algorithm by its OID.</summary>
    public class DigestAlgorithm
    {
        public string oid;
        public DigestAlgorithm(string oid) { this.oid = oid; }
        public override bool Equals(object o) { return o is DigestAlgorithm && ((DigestAlgorithm)o).oid == oid; }
        public override int GetHashCode() { return oid.GetHashCode(); }
    }

    /// <summary>
    /// Several digests fed with the same data in one pass; each is read back by its key.
    /// </summary>
    public class DigestsGroup<T>
    {
        private Dictionary<T, IDigest> digests = new Dictionary<T, IDigest>();
        private Dictionary<T, byte[]> values = new Dictionary<T, byte[]>();

        public void addDigest(T key, DigestAlgorithm alg)
        {
            if (!digests.ContainsKey(key))
                digests.Add(key, DigestUtilities.GetDigest(new Org.BouncyCastle.Asn1.DerObjectIdentifier(alg.oid)));
        }

        public void updateBlock(byte[] buf, int off, int len)
        {
            foreach (IDigest d in digests.Values)
                d.BlockUpdate(buf, off, len);
        }

        public byte[] this[T key]
        {
            get
            {
                if (!values.ContainsKey(key))
                {
                    byte[] r = new byte[digests[key].GetDigestSize()];
                    digests[key].DoFinal(r, 0);
                    values.Add(key, r);
                }
                return values[key];
            }
        }
    }

    /// <summary>
    /// The digests a detached signature or time-stamp holds for a document not found yet. When a
    /// file with one of them turns up, the signature is pointed at it and its signers are matched.
    /// </summary>
    public class FileDigestReference
    {
        public class Digest
        {
            public DigestAlgorithm digestAlg;
        }
        public class DigestReference
        {
            public Digest digest = new Digest();
            public byte[] value;
        }
        public List<DigestReference> listDigest = new List<DigestReference>();
        public bool found = false;
        public MyCms cms;

        public FileDigestReference(MyCms cms, string oid)
        {
            this.cms = cms;
            DigestReference dr = new DigestReference();
            dr.digest.digestAlg = new DigestAlgorithm(oid);
            listDigest.Add(dr);
        }

        public void tryCmsDigest(byte[] digest, string filePath)
        {
            if (found) return;
            found = cms.matchFound(digest, listDigest[0].digest.digestAlg.oid, filePath);
        }
    }

    /// <summary>A file chosen for verification, with the signature it holds or is.</summary>
    public class FileData2
    {
        public enum status { nStale, procesando, HASHING, correcto, advertencia, ERROR }
        public virtual string filePath { get; set; }
        public firma firmaAsociada;
        public bool fromOutside = false;
        public FileRef reference = new FileRef();
    }

    /// <summary>Keeps one rating per signer, so every view shows the same one.</summary>
    public class FileRef
    {
        private Dictionary<ICmsSigner, DatosVerificacion> datos = new Dictionary<ICmsSigner, DatosVerificacion>();

        public DatosVerificacion GetDatosVerificacion(ICmsSigner signer)
        {
            if (!datos.ContainsKey(signer))
                datos.Add(signer, new DatosVerificacion((MySigner)signer));
            return datos[signer];
        }
    }
}
