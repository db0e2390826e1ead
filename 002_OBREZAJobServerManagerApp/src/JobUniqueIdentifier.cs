namespace OBREZA.JobServer.Manager.App
{
    /// <summary>
    /// Identifies a job across servers: job ids are unique only within one server. Two
    /// identifiers are equal for the same server instance and the same id, which is how
    /// LaunchMDI finds a window already open for the job.
    /// </summary>
    public class JobUniqueIdentifier
    {
        public JobUniqueIdentifier(OBREZA.JobServer.Api.JobServer jobServer, long jobId)
        {
            JobServer = jobServer;
            JobId = jobId;
        }

        public OBREZA.JobServer.Api.JobServer JobServer { get; }

        public long JobId { get; }

        public override bool Equals(object obj)
        {
            return obj is JobUniqueIdentifier other && ReferenceEquals(other.JobServer, JobServer) && other.JobId == JobId;
        }

        public override int GetHashCode()
        {
            return (JobServer?.GetHashCode() ?? 0) ^ JobId.GetHashCode();
        }
    }
}
