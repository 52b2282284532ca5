using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using Org.Melrotor.MisaTo.Firma;
using Org.Melrotor.MisaTo.Firma.Properties;
using Xunit;

namespace Security.Tests.Firma
{
    /// <summary>
    /// Test PKI of stubs/pki (imported into Mono's store of $HOME, which must be a temporary
    /// folder) and its TSA/OCSP/CRL server on a loopback port of its own; the plug-in initialized.
    /// </summary>
    public class FirmaFixture : IDisposable
    {
        public readonly string pki, work;
        public readonly int port = 20000 + Process.GetCurrentProcess().Id % 20000;
        private readonly Process server;

        public FirmaFixture()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "Security.sln"))) root = Path.GetDirectoryName(root);
            work = Path.Combine(Path.GetTempPath(), "firma-tests-" + port);
            pki = Path.Combine(work, "pki");
            Directory.CreateDirectory(work);
            // The signer asks before overwriting an output, so none is left from an earlier run.
            if (Directory.Exists(Path.Combine(work, "out"))) Directory.Delete(Path.Combine(work, "out"), true);
            // Mono keeps the CurrentUser store folder it found first (XDG_CONFIG_HOME, which other
            // tests set, or $HOME/.config): the certificates go into both.
            string make = "\"" + Path.Combine(root, "stubs/pki/make-test-pki.sh") + "\" \"" + pki + "\" " + port + " --import";
            // Now and then Mono's certmgr stores a signer without its key: make the PKI again then.
            for (int i = 0; i < 5 && !keysImported(); i++)
            {
                if (Directory.Exists(pki)) Directory.Delete(pki, true);
                run("bash", make, false).WaitForExit();
                if (Environment.GetEnvironmentVariable("XDG_CONFIG_HOME") != null) run("bash", make, true).WaitForExit();
            }
            server = run("python3", "\"" + Path.Combine(root, "stubs/pki/pki-server.py") + "\" \"" + pki + "\" " + port, false);
            for (int i = 0; i < 100; i++)
            {
                try { new TcpClient("127.0.0.1", port).Close(); break; }
                catch (SocketException) { Thread.Sleep(100); }
            }
            new PluginConnect().initializePlugin(null);
            Settings.Default.servURL = "http://127.0.0.1:" + port + "/tsa";
            Settings.Default.requiresUserPass = false;
            Settings.Default.logSignPath = Path.Combine(work, "log.csv");
        }

        private bool keysImported()
        {
            if (!Directory.Exists(pki)) return false;
            X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.OpenExistingOnly);
            int found = 0;
            foreach (string n in new string[] { "signer", "revoked" })
                foreach (X509Certificate2 c in store.Certificates.Find(X509FindType.FindBySerialNumber, new X509Certificate2(Path.Combine(pki, n + ".pem")).SerialNumber, false))
                    if (c.HasPrivateKey) found++;
            store.Close();
            return found == 2;
        }

        private static Process run(string file, string args, bool homeConfig)
        {
            ProcessStartInfo psi = new ProcessStartInfo(file, args);
            psi.UseShellExecute = false;
            if (homeConfig) psi.EnvironmentVariables.Remove("XDG_CONFIG_HOME");
            return Process.Start(psi);
        }

        /// <summary>The signer chosen again from the store as a remembered certificate (StoreManager.selCert).</summary>
        internal ManageCert cert(string name)
        {
            X509Certificate2 c = new X509Certificate2(Path.Combine(pki, name + ".pem"));
            StoreManager sm = new StoreManager();
            Assert.Equal(StoreManager.SelResult.OK, sm.selCert(null, new StoreManager.preloadInfo(c.SerialNumber, c.SubjectName.Name, c.GetHashCode().ToString(), c.GetPublicKeyString()), false));
            return sm.certChain;
        }

        /// <summary>Signs one file as the panel does; returns the result.</summary>
        internal SignManager.ResultDetailed sign(string file, FileDataIO.SignType type, string signer)
        {
            MainSign panel = new MainSign();
            panel.cert = signer == null ? null : cert(signer);
            panel.prepare(Path.Combine(work, "out"));
            FileData fd = new FileData();
            fd.IO = new FileDataIO(file);
            return panel.signFile(fd, type, null);
        }

        internal string file(string name, byte[] data)
        {
            string p = Path.Combine(work, name);
            File.WriteAllBytes(p, data);
            return p;
        }

        public void Dispose()
        {
            try { server.Kill(); } catch (Exception) { }
        }
    }

    [CollectionDefinition("Firma")]
    public class FirmaCollection : ICollectionFixture<FirmaFixture> { }
}
