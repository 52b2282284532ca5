using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Security.Tests.Actualizador
{
    /// <summary>
    /// Starts stubs/updateserver/server.py (python3) on 127.0.0.1 with a free port and a data file, and stops it.
    /// Tests that set MISATO_SERVER belong to the collection "MisatoServer", so they do not run together.
    /// </summary>
    public sealed class UpdateStandIn : IDisposable
    {
        public readonly string Url;
        private readonly Process process;

        public UpdateStandIn(string dataFile)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var info = new ProcessStartInfo("python3", "\"" + Script() + "\" " + port + " --data \"" + dataFile + "\"")
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
            };
            process = Process.Start(info);
            process.ErrorDataReceived += (s, e) => { };
            process.BeginErrorReadLine();
            process.StandardOutput.ReadLine(); // printed once the port is bound
            Url = "http://127.0.0.1:" + port;
        }

        private static string Script()
        {
            for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string path = Path.Combine(dir.FullName, "stubs", "updateserver", "server.py");
                if (File.Exists(path))
                    return path;
            }
            throw new FileNotFoundException("stubs/updateserver/server.py");
        }

        public void Dispose()
        {
            if (!process.HasExited)
                process.Kill();
            process.WaitForExit();
        }
    }

    /// <summary>
    /// A server on 127.0.0.1 that answers every request with one JSON text (or body), for replies the stand-ins do not give.
    /// </summary>
    public sealed class FixedReply : IDisposable
    {
        public readonly string Url;
        private readonly HttpListener listener = new HttpListener();

        public FixedReply(string json) : this(Encoding.UTF8.GetBytes(json)) { }

        public FixedReply(byte[] body)
        {
            var tcp = new TcpListener(IPAddress.Loopback, 0);
            tcp.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)tcp.LocalEndpoint).Port;
            tcp.Stop();
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        HttpListenerContext context = listener.GetContext();
                        context.Response.ContentType = "application/json";
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                }
                catch (Exception) { } // closed by Dispose
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
