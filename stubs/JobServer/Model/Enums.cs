// Stand-in for the job server's model: the enums of job definitions, sessions and the log.
using System;
using System.ComponentModel;

namespace OBREZA.JobServer.Model
{
    [Flags]
    public enum NotifyOutcome
    {
        None = 0,
        Success = 1,
        Warning = 2,
        Failure = 4
    }

    /// <summary>What the server does when a session runs longer than the job allows.</summary>
    public enum DefinitionActionOnRunTimeExceed
    {
        [Description("Log a warning")] Warn,
        [Description("Abort the job")] Abort
    }

    public enum LogEntryLevel
    {
        Information,
        Warning,
        Error
    }

    /// <summary>Who wrote the entry: the session, one of its steps, or the step's module.</summary>
    public enum LogEntryType
    {
        Job,
        Step,
        Module
    }

    public enum ExecutionStatus
    {
        Queued = 0,
        Waiting = 1,
        InProgress = 2,
        Finished = 3,
        Dead = 4,
        Stopping = 5
    }

    /// <summary>Status and outcome of a session in one value, as the monitor shows it.</summary>
    public enum JobStatusAndOutcome
    {
        [Description("Not started")] NotStarted_Undetermined,
        [Description("Waiting")] Waiting_Undetermined,
        [Description("Running")] Running_Undetermined,
        [Description("Stopping")] Stopping_Undetermined,
        [Description("Finished: success")] Finished_Success,
        [Description("Finished: warning")] Finished_Warning,
        [Description("Finished: failure")] Finished_Failure,
        [Description("Dead")] Dead_Undetermined
    }

    public enum TriggerType
    {
        Manual,
        ApplicationScheduled
    }
}
