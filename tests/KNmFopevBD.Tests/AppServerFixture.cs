using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace KNmFopevBD.Tests
{
    /// <summary>
    /// Runs the app server stand-in from stubs/AppServer under mono on a free loopback port, and
    /// kills it when the tests end.
    /// </summary>
    public class AppServerFixture : IDisposable
    {
        public const string User = "ana";
        public const string Password = "clave";
        public string Port { get; private set; }
        private Process process;

        public AppServerFixture()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            listener.Stop();
            Start();
        }

        /// <summary>
        /// Starts the stand-in and waits for the line it prints once it is open.
        /// </summary>
        public void Start()
        {
            string root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "KNmFopevBD.slnx")))
            {
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            }
            ProcessStartInfo info = new ProcessStartInfo("mono", Path.Combine(root, "stubs/AppServer/bin/Debug/net48/AppServer.exe") + " " + Port + " " + User + " " + Password);
            info.RedirectStandardOutput = true;
            process = Process.Start(info);
            process.StandardOutput.ReadLine();
        }

        /// <summary>
        /// Stops the stand-in where it is, so that it takes requests but answers none.
        /// </summary>
        public void Freeze()
        {
            Process.Start("kill", "-STOP " + process.Id).WaitForExit();
        }

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
        }
    }
}
