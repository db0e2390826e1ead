// Stand-in for the job server's client API: a connection to the job server of this machine,
// which runs in process (see ServerState).
using System;
using System.Linq;
using OBREZA.JobServer.Abstract;
using OBREZA.JobServer.Model;

namespace OBREZA.JobServer.Api
{
    public class JobServer
    {
        private readonly ServerState _state;
        private readonly string _serverName;
        private bool _disconnected;

        /// <summary>
        /// Connects to the named server: "localhost", "127.0.0.1" or this machine's name. Any
        /// other name throws a WebException, as a server that cannot be reached does.
        /// </summary>
        public JobServer(string serverName)
        {
            _state = ServerState.Connect(serverName);
            _serverName = serverName;
            Jobs = new JobClient(this);
            Groups = new GroupClient(this);
            Triggers = new TriggerClient(this);
            Modules = new ModuleClient(this);
            Connections = new ConnectionClient(this);
            ConnectionTypes = new ConnectionTypeClient(this);
            Globals = new GlobalClient(this);
            Log = new LogClient(this);
            Sessions = new SessionClient(this);
            Macros = new MacroClient(this);
        }

        public JobClient Jobs { get; }
        public GroupClient Groups { get; }
        public TriggerClient Triggers { get; }
        public ModuleClient Modules { get; }
        public ConnectionClient Connections { get; }
        public ConnectionTypeClient ConnectionTypes { get; }
        public GlobalClient Globals { get; }
        public LogClient Log { get; }
        public SessionClient Sessions { get; }
        public MacroClient Macros { get; }

        /// <summary>The server's data; throws once this connection is closed.</summary>
        internal ServerState State => _disconnected ? throw ServerState.Unreachable(_serverName) : _state;

        public ServerInfo GetInfo()
        {
            var state = State;
            return new ServerInfo
            {
                Version = typeof(JobServer).Assembly.GetName().Version.ToString(),
                MachineName = Environment.MachineName,
                RootName = Environment.MachineName,
                TimeZoneOffset = (int)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalMinutes,
                MaxActiveJobDefinitions = ServerState.MaxActiveJobDefinitions,
            };
        }

        /// <summary>The server is unlicensed and accepts no key.</summary>
        public void SetLicenseKey(string licenseKey)
        {
            var state = State;
            throw new LicenseKeyRejected();
        }

        public NotificationSettingsDto GetNotificationSettings()
        {
            var s = State;
            lock (s.Sync) return Copy(s.Notifications);
        }

        public void SaveNotificationSettings(NotificationSettingsDto settings)
        {
            var s = State;
            lock (s.Sync) s.Notifications = Copy(settings);
        }

        private static NotificationSettingsDto Copy(NotificationSettingsDto n) => new NotificationSettingsDto
        {
            SmtpServer = n.SmtpServer, SmtpPort = n.SmtpPort, UseSsl = n.UseSsl, FromAddress = n.FromAddress, ToAddresses = n.ToAddresses,
        };

        /// <summary>Closes the connection and gives up the edit locks it holds.</summary>
        public void Disconnect()
        {
            lock (_state.Sync)
            {
                foreach (var id in _state.Locks.Where(l => l.Value.Holder == this).Select(l => l.Key).ToList())
                {
                    _state.Locks.Remove(id);
                }
            }
            _disconnected = true;
        }
    }

    /// <summary>A part of the server's API, reached through a connection.</summary>
    public abstract class ClientBase
    {
        internal readonly JobServer Server;

        internal ClientBase(JobServer server) { Server = server; }

        internal ServerState State => Server.State;
    }
}
