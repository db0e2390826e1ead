using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace OBREZA.Core.UI.WinForms
{
    /// <summary>
    /// Keeps a program to one running instance per user. The first instance listens on a
    /// loopback port that it writes to a file in the temp folder; a later instance finds it there,
    /// asks it to show itself and ends. Sockets and files work alike on Windows and under Mono.
    /// </summary>
    public sealed class SingleInstance : IDisposable
    {
        /// <summary>
        /// The window message (WM_APP + 1) by which the first instance's main window is asked to
        /// come to the front.
        /// </summary>
        public const int WM_SHOWFIRSTINSTANCE = 0x8001;

        private readonly string _portFile;

        private readonly byte[] _greeting;

        private TcpListener _listener;

        public SingleInstance(string name)
        {
            _portFile = Path.Combine(Path.GetTempPath(), name + "." + Environment.UserName + ".instance");
            _greeting = Encoding.UTF8.GetBytes(name + "\n");
            if (!NotifyFirstInstance())
            {
                _listener = new TcpListener(IPAddress.Loopback, 0);
                _listener.Start();
                File.WriteAllText(_portFile, ((IPEndPoint)_listener.LocalEndpoint).Port.ToString());
                new Thread(Listen) { IsBackground = true, Name = "SingleInstance" }.Start();
            }
        }

        /// <summary>
        /// False when another instance was running and has been asked to come to the front.
        /// </summary>
        public bool IsFirstInstance => _listener != null;

        /// <summary>
        /// Raised on a worker thread when a later instance starts.
        /// </summary>
        public event EventHandler ShowRequested;

        private bool NotifyFirstInstance()
        {
            try
            {
                if (!int.TryParse(File.Exists(_portFile) ? File.ReadAllText(_portFile) : "", out var port))
                {
                    return false;
                }
                using (var client = new TcpClient())
                {
                    client.Connect(IPAddress.Loopback, port);
                    var stream = client.GetStream();
                    stream.Write(_greeting, 0, _greeting.Length);
                    // The first instance answers with the same greeting, so a stale file that names
                    // some other program's port is not taken for a running instance.
                    return ReadsGreeting(stream);
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        private bool ReadsGreeting(NetworkStream stream)
        {
            var buffer = new byte[_greeting.Length];
            var read = 0;
            stream.ReadTimeout = 2000;
            while (read < buffer.Length)
            {
                var n = stream.Read(buffer, read, buffer.Length - read);
                if (n == 0) break;
                read += n;
            }
            return read == buffer.Length && Encoding.UTF8.GetString(buffer) == Encoding.UTF8.GetString(_greeting);
        }

        private void Listen()
        {
            while (true)
            {
                try
                {
                    using (var client = _listener.AcceptTcpClient())
                    {
                        var stream = client.GetStream();
                        if (ReadsGreeting(stream))
                        {
                            stream.Write(_greeting, 0, _greeting.Length);
                            ShowRequested?.Invoke(this, EventArgs.Empty);
                        }
                    }
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (SocketException)
                {
                    if (_listener == null) return;
                }
                catch (IOException)
                {
                    // A caller that hung up early; keep listening.
                }
            }
        }

        public void Dispose()
        {
            var listener = _listener;
            _listener = null;
            if (listener != null)
            {
                listener.Stop();
                try
                {
                    File.Delete(_portFile);
                }
                catch (IOException)
                {
                }
            }
        }
    }
}
