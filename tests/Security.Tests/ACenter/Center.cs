using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using Org.Melrotor.MisaTo.ACenter;

namespace Security.Tests.ACenter
{
    /// <summary>
    /// What the center's tests share: a temporary home for the center's settings, set before their first use
    /// (Mono reads HOME once at start and fixes the settings folder at the first use; XDG_DATA_HOME and
    /// XDG_CONFIG_HOME it reads when asked), the text resources Program.Main would load, calls of private
    /// members, and a timer that notes and closes the windows an action opens.
    /// </summary>
    internal static class Center
    {
        internal static readonly string Home = Path.Combine(Path.GetTempPath(), "acenter-home-" + Guid.NewGuid().ToString("N"));

        static Center()
        {
            Directory.CreateDirectory(Home);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Home, ".local", "share"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Home, ".config"));
            Org.Melrotor.MisaTo.NortaRio.LogReg.path = Path.Combine(Home, "MisaTo.log");
            Program.resmgrCenter = new ResourceManager("Org.Melrotor.MisaTo.ACenter.Resources.info", typeof(Program).Assembly);
        }

        internal static string Text(string key)
        {
            return Program.resmgrCenter.GetString(key);
        }

        internal static object Call(Type type, object target, string method, params object[] args)
        {
            BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;
            return type.GetMethod(method, all).Invoke(target, args);
        }

        internal static void Click(object target, string handler)
        {
            Call(target.GetType(), target, handler, target, EventArgs.Empty);
        }

        internal static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        /// <summary>All texts of a control and its children.</summary>
        internal static string Texts(Control c)
        {
            return c.Text + " " + string.Join(" ", c.Controls.Cast<Control>().Select(Texts));
        }

        /// <summary>
        /// Runs action, pumping messages until done() holds (30 s at most); every other window that opens is
        /// noted as "Type: texts" and closed. A MainSuite shown by Program.Main is closed once done() holds and
        /// nothing else is open.
        /// </summary>
        internal static List<string> Run(Action action, Func<bool> done)
        {
            var opened = new List<string>();
            var before = Application.OpenForms.Cast<Form>().ToList();
            DateTime deadline = DateTime.Now.AddSeconds(30);
            var timer = new Timer { Interval = 150 };
            timer.Tick += (s, e) =>
            {
                bool others = false;
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (before.Contains(f) || f is MainSuite || f is Org.Melrotor.MisaTo.CertWait || !f.Visible)
                        continue;
                    opened.Add(f.GetType().Name + ": " + Texts(f));
                    f.Close();
                    others = true;
                }
                if (!others && done() || DateTime.Now > deadline)
                    foreach (MainSuite m in Application.OpenForms.OfType<MainSuite>().Where(m => !before.Contains(m)).ToList())
                        m.Close();
            };
            timer.Start();
            try
            {
                action();
                while (!done() && DateTime.Now < deadline)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(20);
                }
                for (int i = 0; i < 10; i++)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(20);
                }
            }
            finally
            {
                timer.Dispose();
            }
            return opened;
        }

        /// <summary>The stand-in's data file: the center's product code with these versions, and the news given.</summary>
        internal static string DataFile(string dir, string minVersion, string lastVersion, string newsEn = "[]")
        {
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "data.json");
            File.WriteAllText(file, "{\"products\": {\"" + Program.misato_code + "\": {\"minVersion\": \"" + minVersion +
                "\", \"lastVersion\": \"" + lastVersion + "\", \"URLUpdate\": \"http://www.vendor.example/products/suite/\", \"forDelete\": 0}}," +
                " \"news\": {\"en\": " + newsEn + "}}");
            return file;
        }
    }

    /// <summary>
    /// A program named xdg-open, first on this process's PATH until disposed, that only writes the arguments
    /// it is started with into a file, one a line.
    /// </summary>
    internal sealed class FakeXdgOpen : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "xdg-open-" + Guid.NewGuid().ToString("N"));
        private readonly string path = Environment.GetEnvironmentVariable("PATH");
        private int read;

        internal FakeXdgOpen()
        {
            string script = Path.Combine(Directory.CreateDirectory(dir).FullName, "xdg-open");
            File.WriteAllText(script, "#!/bin/sh\nprintf '%s\\n' \"$@\" >> '" + dir + "/opened'\n");
            System.Diagnostics.Process.Start("chmod", "+x \"" + script + "\"").WaitForExit();
            Environment.SetEnvironmentVariable("PATH", dir + Path.PathSeparator + path);
        }

        /// <summary>The next argument written, waited for 30 s at most (null if none).</summary>
        internal string Next()
        {
            string file = Path.Combine(dir, "opened");
            for (int i = 0; i < 300; i++)
            {
                string[] lines = File.Exists(file) ? File.ReadAllLines(file) : new string[0];
                if (lines.Length > read)
                    return lines[read++];
                System.Threading.Thread.Sleep(100);
            }
            return null;
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("PATH", path);
            Directory.Delete(dir, true);
        }
    }
}
