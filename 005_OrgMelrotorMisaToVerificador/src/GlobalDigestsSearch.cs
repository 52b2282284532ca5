/*
 * Collects signature digest references and referenced files, reads each file once while feeding
 * every needed digest algorithm in a single pass, then offers each computed digest to every
 * reference. References are registered with addSigners and files with addFile before processHashes
 * runs. processHashes hashes each file and then calls searchMatches, which reads the per-file
 * results from hashes4File. hashPendingMatches reports whether any reference is still unmatched.
 * clean empties all four collections so a new run starts fresh.
 */
using System;
using System.Collections.Generic;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509.Store;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Math;
using Org.Melrotor.MisaTo.API_verificacion.Common;
using Org.Melrotor.MisaTo.NortaRio;
using System.IO;

namespace Org.Melrotor.MisaTo.Verificador
{
    /// <summary>
    /// Se encarga de procesar solamente una vez la lista de documentos que aparecen apuntados por ficheros de firma
    /// </summary>
	public class GlobalDigestsSearch
	{
		/// <summary>
		/// Cache of digest groups by path; processHash4File returns early for a cached path, so a
		/// file is read only once until clean is called, even if processHashes runs again.
		/// </summary>
		public Dictionary<string, DigestsGroup<DigestAlgorithm>> hashes4File = new Dictionary<string, DigestsGroup<DigestAlgorithm>>();
		public List<FileDigestReference> lfdr = new List<FileDigestReference>();
		/// <summary>
		/// Keeps insertion order and has the same keys as fileData4files.
		/// </summary>
		public List<string> files = new List<string>();
		public Dictionary<string, FileData> fileData4files = new Dictionary<string, FileData>();

        public void clean()
        {
            files.Clear();
            fileData4files.Clear();
            lfdr.Clear();
            hashes4File.Clear();
        }

        public void addSigners(FileDigestReference fdr)
        {
            lfdr.Add(fdr);
        }

        public void addFile(string path, FileData f)
        {
            // A repeated path is ignored and the first FileData is kept; without this check
            // Dictionary.Add would throw on the duplicate key.
            if (!files.Contains(path))
            {
                files.Add(path);
                fileData4files.Add(path, f);
            }
        }

        public bool hashPendingMatches()
        {
            foreach (FileDigestReference fdr in lfdr)
            {
                // Returns true at the first reference not found; an empty list gives false.
                if (fdr.found == false) return true;
            }
            return false;
        }

		public class HashFilterGlobal
		{
			public IDigest filter;
			public byte[] value;
			public bool processed;
			public string document;

			public HashFilterGlobal(DerObjectIdentifier doi)
			{
				filter = DigestUtilities.GetDigest(doi);
			}
			public HashFilterGlobal(string id) : this(DigestUtilities.GetObjectIdentifier(id)) { }
		}

        /// <summary>
        /// Calcula los hashes de cada fichero y busca coincidencias
        /// </summary>
        public void processHashes()
        {
            foreach (string fname in files)
            {
                // The status is touched only when the FileData is not null; the previous status is
                // put back after hashing, so the file shows as processing only while it is read.
                FileData2.status savedStatus = FileData2.status.procesando;
                if (fileData4files[fname] != null)
                {
                    savedStatus = fileData4files[fname]._status;
                    fileData4files[fname].change_status(FileData2.status.procesando);
                }
                processHash4File(fname);
                if (fileData4files[fname] != null) fileData4files[fname].change_status(savedStatus);
            }
            searchMatches();
        }

        /// <summary>
        /// Se calculan todos los hashes necesarios 
        /// </summary>
        /// <param name="fName"></param>
        private void processHash4File(string fName)
        {
            if (hashes4File.ContainsKey(fName)) return;
            Stream stream;
            DigestsGroup<DigestAlgorithm> digestsGroup = new DigestsGroup<DigestAlgorithm>();
            // The group takes its algorithms from every registered reference, so references must
            // be added before processHashes; a reference added later is not covered for files
            // already cached.
            foreach (FileDigestReference fdr in lfdr)
            {
                foreach (FileDigestReference.DigestReference dr in fdr.listDigest)
                {
                    digestsGroup.addDigest(dr.digest.digestAlg, dr.digest.digestAlg);
                }
            }
            // If the file cannot be opened, an empty stream is used, so the group holds digests of
            // zero bytes instead of the method throwing.
            try
            {
                stream = new FileStream(fName, FileMode.Open, FileAccess.Read);
            }
            catch
            {
                stream = new MemoryStream(0);
            }
            int rbytes;
            int pasos_info = 0;
            long readed = 0;
            long size_file = 0;
            if (stream.CanSeek) size_file = stream.Length;
            FileData fd = null;
            if (fileData4files.ContainsKey(fName)) fd = fileData4files[fName];
            byte[] buffer = new byte[8192];
            do
            {
                pasos_info++;
                // Progress is reported every 100 passes and only for files over 1,000,000 bytes
                // that have a FileData; after 99 reads of 8192 bytes readed is 811,008, so a
                // 4,000,000 byte file shows "(20%)". A non-seekable stream leaves size_file at 0,
                // which skips reporting and avoids dividing by zero.
                if (pasos_info >= 100)
                {
                    if (fd != null && size_file > 1000000)
                    {
                        fd.change_status(FileData2.status.procesando, String.Format("({0:0}%)", readed * 100d / size_file));
                    }
                    pasos_info = 0;
                }
                rbytes = stream.Read(buffer, 0, buffer.Length);
                if (rbytes <= 0) break;
                readed += rbytes;
                digestsGroup.updateBlock(buffer, 0, rbytes);
            } while (true);
            Utilities.tryClose(stream);
            hashes4File.Add(fName, digestsGroup);
        }

        /// <summary>
        /// Funcion auxiliar para buscar entre los hashes calculados
        /// </summary>
        private void searchMatches()
        {
            // Recorro todos los files, y pillo los Grupos de signs de cada file
            // opero con todos ellos
            foreach (string str in files)
            {
                // processHashes fills an entry for every path in files before this runs, so the
                // lookup finds one for each path.
                DigestsGroup<DigestAlgorithm> dg = hashes4File[str];
                foreach (FileDigestReference fdr in lfdr)
                {
                    foreach (FileDigestReference.DigestReference dr in fdr.listDigest)
                    {
                        // Every file's digest is tried against every reference, not only the one
                        // that named it, using the digest of the reference's own algorithm.
                        fdr.tryCmsDigest(dg[dr.digest.digestAlg], str);
                    }
                }
            }
        }
	}
}
