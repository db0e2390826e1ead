// Stands in for the job server's plug-in SDK, which is not in this repository: the reading of connection
// strings ("key=value;key=value") that connection parameters such as "sysAWS" and "sysAD" hold.
using System;
using System.Collections.Generic;

// In OBREZA.JobServer rather than .Plugin: the namespace that holds the modules' namespaces comes before their
// using directives, so Amazon.S3.Model.ParameterCollection, which the S3 modules also import, does not clash.
namespace OBREZA.JobServer
{
    public class ParameterCollection
    {
        /// <summary>
        /// The key=value pairs of a connection string, keys compared without case. An empty string gives none.
        /// </summary>
        /// <param name="connectionName">Names the connection in the error for a piece that is no key=value pair.</param>
        public static Dictionary<string, string> ParseConnectionString(string connectionString, string connectionName)
        {
            var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (string.IsNullOrWhiteSpace(connectionString))
                return values;

            foreach (var piece in connectionString.Split(';'))
            {
                if (string.IsNullOrWhiteSpace(piece))
                    continue;
                int equals = piece.IndexOf('=');
                if (equals <= 0)
                    throw new FormatException($"The {connectionName} connection string is not a list of key=value pairs.");
                values[piece.Substring(0, equals).Trim()] = piece.Substring(equals + 1).Trim();
            }
            return values;
        }
    }
}
