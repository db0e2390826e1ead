// Stand-in for the job server's SDK: the errors the job server reports to its clients.
using System;

namespace OBREZA.JobServer.Abstract
{
    /// <summary>The id, Guid or session asked for does not exist on the server.</summary>
    public class ApiNotFoundException : Exception
    {
        public ApiNotFoundException(string message) : base(message) { }
    }

    /// <summary>The server cannot be reached, or the connection to it was closed.</summary>
    public class ApiConnectionException : Exception
    {
        public ApiConnectionException(string message) : base(message) { }
    }

    /// <summary>The job definition is held by another edit lock.</summary>
    public class ConflictException : Exception
    {
        public LockHolder InUseByUser { get; }

        public ConflictException(LockHolder inUseByUser)
            : base("Job " + inUseByUser.EntityName + " is currently locked for edit by " + inUseByUser.UserName + " on " + inUseByUser.MachineName + ".")
        {
            InUseByUser = inUseByUser;
        }
    }

    public class LockHolder
    {
        public string EntityName { get; set; }
        public string UserName { get; set; }
        public string MachineName { get; set; }
        public long? LockSeconds { get; set; }
        public bool CanOverride { get; set; }
    }

    /// <summary>Enabling the job would pass the licence's limit of enabled jobs.</summary>
    public class EnabledJobsAtMaximum : Exception
    {
        public EnabledJobsAtMaximum(int max)
            : base($"Your current license only allows for {max} enabled job" + (max == 1 ? "" : "s") + ". Disable another job first.") { }
    }

    /// <summary>The job definition has syntax errors, so the server does not store, enable or start it.</summary>
    public class SyntaxCheckFailed : Exception
    {
        public SyntaxCheckFailed(string message) : base(message) { }
    }

    /// <summary>The server did not accept the licence key.</summary>
    public class LicenseKeyRejected : Exception
    {
        public LicenseKeyRejected() : base("The license key is not valid for this server.") { }
    }
}
