// Stand-in for the job server's SDK: the outcome of a module run, of a job step and of a session.
namespace OBREZA.JobServer.Abstract
{
    /// <summary>
    /// One type for the modules and the console. The modules report Success, Failure/Fail/Failed,
    /// Aborted, Cancelled, PartialSuccess or NoResult; a session reports NotApplicable while it
    /// runs, then Succeeded, CompletedWithWarnings or Failed.
    /// </summary>
    public enum ExecutionOutcome
    {
        NotApplicable,
        Succeeded,
        Failed,
        CompletedWithWarnings,
        Success,
        Failure,
        Fail,
        Aborted,
        Cancelled,
        PartialSuccess,
        NoResult
    }
}
