/*
 * Tests the separate updater program: how it parses the arguments the center passes, and full runs
 * of its Main against an UpdateStandIn server or a FixedReply. Product writes a data file for
 * product p1 that names a shell installer and a payload file. RunUpdater runs Main on the test
 * thread while a Windows Forms timer closes every window other than InfoForm and collects its
 * caption, so each test sees which messages appeared. The updater downloads into the shared temp
 * folder, so file names carry a per-test tag and Dispose deletes them by name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using Actualizador;
using Xunit;

namespace Security.Tests.Actualizador
{
    [Collection("MisatoServer")]
    public class ActualizadorTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "actualizador-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Eight hex characters that make the downloaded file names unique in the shared temp
        /// folder.
        /// </summary>
        private readonly string tag = Guid.NewGuid().ToString("N").Substring(0, 8);

        public ActualizadorTests()
        {
            Directory.CreateDirectory(Path.Combine(dir, "files", "p1"));
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
            File.Delete(Path.GetTempPath() + "inst-" + tag + ".sh");
            File.Delete(Path.GetTempPath() + "data-" + tag + ".txt");
        }

        // The stand-in's data file for product p1: an installer script that writes its arguments to ran.txt.
        private string Product(string wrongSha1 = null)
        {
            // The installer writes the arguments it received into ran.txt, so a test can read the
            // parameters the updater passed.
            File.WriteAllText(Path.Combine(dir, "files", "p1", "inst-" + tag + ".sh"), "#!/bin/sh\necho \"$@\" > \"" + dir + "/ran.txt\"\n");
            File.WriteAllText(Path.Combine(dir, "files", "p1", "data-" + tag + ".txt"), "payload " + tag);
            // A SHA1 field is written only when one is given. Without it the payload entry carries
            // no checksum.
            string sha = wrongSha1 == null ? "" : ", \"SHA1\": \"" + wrongSha1 + "\"";
            // With -code=p1 and -lang=en the test expects "p1 en end": code and lang are filled
            // in, and the unknown placeholder becomes empty, leaving "end".
            string data = "{\"products\": {\"p1\": {\"files\": [{\"name\": \"inst-" + tag + ".sh\"}, {\"name\": \"data-" + tag + ".txt\"" + sha + "}]," +
                " \"command\": \"inst-" + tag + ".sh\", \"params\": \"${code} ${lang} ${unknown}end\"}}}";
            File.WriteAllText(Path.Combine(dir, "data.json"), data);
            return Path.Combine(dir, "data.json");
        }

        // Runs the updater's Main until Program.Close ends it; message boxes are closed and their captions returned.
        private static List<string> RunUpdater(string server, bool cancelAfterMessage, params string[] args)
        {
            var captions = new List<string>();
            DateTime deadline = DateTime.Now.AddSeconds(60);
            // InfoForm keeps these in static fields, so a value left from an earlier run would
            // show in this one.
            InfoForm.exceptionMsg = null;
            InfoForm.downloadUrl = null;
            InfoForm.name = null;
            Environment.SetEnvironmentVariable("MISATO_SERVER", server);
            // A Windows Forms timer, so its Tick runs on this thread while Main's message loop
            // pumps.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (!(f is InfoForm)) { captions.Add(f.Text); f.Close(); }
                    else if (cancelAfterMessage && captions.Count > 0) f.Controls.OfType<Button>().Single().PerformClick();
                }
                // After 60 seconds "timeout" is added to the captions, so the test's assertion
                // fails visibly, and Exit ends the message loop.
                if (DateTime.Now > deadline) { captions.Add("timeout"); Application.Exit(); }
            };
            timer.Start();
            try { Program.Main(args); }
            finally { timer.Dispose(); Environment.SetEnvironmentVariable("MISATO_SERVER", null); }
            return captions;
        }

        [Fact]
        public void Start_ReadsTheArgumentsTheCenterPasses()
        {
            Program.parseArgs(new[] { "-lang=en", "-code=X1", "-proxy=proxy=localhost:3128;auto=false", "-delete", "-rerun=\"/opt/a b/ACenter.exe\"" });

            Assert.Equal("en", Program.language);
            Assert.Equal("X1", Program.code);
            Assert.Equal("true", Program.ht["delete"]);
            Assert.Equal("/opt/a b/ACenter.exe", Program.ht["rerun"]);
            Assert.Equal(new Uri("http://localhost:3128"), ((WebProxy)Connection.defaultConnectionConfig.getWebProxy()).Address);
        }

        [Fact]
        public void Update_DownloadsChecksAndStartsTheInstallerWithResolvedParameters()
        {
            using (var server = new UpdateStandIn(Product()))
            {
                // "proxy=;auto=false" sets no proxy, so the updater connects straight to the
                // loopback server.
                var captions = RunUpdater(server.Url, false, "-lang=en", "-code=p1", "-proxy=proxy=;auto=false");

                Assert.Empty(captions);
                Assert.Equal("payload " + tag, File.ReadAllText(Path.GetTempPath() + "data-" + tag + ".txt"));
                string ran = Path.Combine(dir, "ran.txt");
                // The installer runs as a separate process, so the test waits up to 5 s (50 × 100
                // ms) for it to write ran.txt.
                for (int i = 0; i < 50 && !File.Exists(ran); i++) System.Threading.Thread.Sleep(100);
                Assert.Equal("p1 en end", File.ReadAllText(ran).Trim());
            }
        }

        [Fact]
        public void Update_WrongSha1IsRefused()
        {
            // Forty zeros is a well-formed SHA1 length that cannot match the payload.
            using (var server = new UpdateStandIn(Product(new string('0', 40))))
            {
                var captions = RunUpdater(server.Url, false, "-lang=en", "-code=p1", "-proxy=proxy=;auto=false");

                Assert.Equal(new[] { "Operation failed" }, captions);
                // Gives any installer that was started time to write before the test checks that
                // nothing ran.
                System.Threading.Thread.Sleep(500);
                Assert.False(File.Exists(Path.Combine(dir, "ran.txt")));
            }
        }

        [Fact]
        public void FailedDownload_ShowsItsMessageAndCancelEnds()
        {
            using (var server = new UpdateStandIn(Product()))
            {
                // A product code that is missing from the data file makes the download fail. The
                // message caption comes in Spanish because of -lang=es.
                var captions = RunUpdater(server.Url, true, "-lang=es", "-code=unknown", "-proxy=proxy=;auto=false");

                Assert.Equal(new[] { "Operación fallida" }, captions);
                Assert.False(File.Exists(Path.Combine(dir, "ran.txt")));
            }
            // A reply without a file list fails the same way.
            using (var server = new FixedReply("{\"command\": \"inst-" + tag + ".sh\", \"params\": \"\"}"))
                Assert.Equal(new[] { "Operation failed" }, RunUpdater(server.Url, true, "-lang=en", "-code=p1", "-proxy=proxy=;auto=false"));
        }
    }
}
