using OBREZA.JobServer.Model;

namespace OBREZA.JobServer.Manager.App
{
    /// <summary>
    /// A server's info as the console keeps it, with the name the user typed to connect.
    /// </summary>
    public class ServerInfoEx
    {
        public ServerInfoEx(ServerInfo info, string serverNameEnteredByUser)
        {
            ServerNameEnteredByUser = serverNameEnteredByUser;
            Version = info.Version;
            MachineName = info.MachineName;
            RootName = string.IsNullOrWhiteSpace(info.RootName) ? serverNameEnteredByUser : info.RootName;
            TimeZoneOffset = info.TimeZoneOffset;
            MaxActiveJobDefinitions = info.MaxActiveJobDefinitions;
        }

        public string ServerNameEnteredByUser { get; }

        public string Version { get; }

        /// <summary>
        /// The same for every name the server is reached by, so a second connection is found.
        /// </summary>
        public string MachineName { get; }

        /// <summary>
        /// The name the console shows for the server.
        /// </summary>
        public string RootName { get; }

        /// <summary>
        /// Minutes east of UTC.
        /// </summary>
        public int TimeZoneOffset { get; }

        /// <summary>
        /// The licence's limit of enabled jobs; null when there is none.
        /// </summary>
        public int? MaxActiveJobDefinitions { get; }
    }
}
