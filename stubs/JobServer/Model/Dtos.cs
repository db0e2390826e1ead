// Stand-in for the job server's model: the objects the server hands to its clients.
using System;
using System.Collections.Generic;
using OBREZA.JobServer.Abstract;

namespace OBREZA.JobServer.Model
{
    public class ServerInfo
    {
        public string Version { get; set; }
        public string MachineName { get; set; }
        public string RootName { get; set; }
        /// <summary>Minutes east of UTC, e.g. 60 for UTC+01:00.</summary>
        public int TimeZoneOffset { get; set; }
        /// <summary>The licence's limit of enabled jobs; null when there is none.</summary>
        public int? MaxActiveJobDefinitions { get; set; }
    }

    /// <summary>Where the server would send its notification mails; the stand-in keeps it and sends none.</summary>
    public class NotificationSettingsDto
    {
        public string SmtpServer { get; set; }
        public int SmtpPort { get; set; } = 25;
        public bool UseSsl { get; set; }
        public string FromAddress { get; set; }
        public string ToAddresses { get; set; }
    }

    public class GroupDtoForView
    {
        public long Id { get; set; }
        public string Caption { get; set; }
    }

    /// <summary>One parameter that a module, a trigger or a job's start defines.</summary>
    public class ParameterDef
    {
        public string Name { get; set; }
        public string Caption { get; set; }
        public string Description { get; set; }
        public string DefaultValue { get; set; }
        /// <summary>Name of the connection type whose connections the value names, or null.</summary>
        public string ConnectionType { get; set; }
        /// <summary>The values the parameter can take, or null for any.</summary>
        public List<string> Choices { get; set; }
        public bool IsInput { get; set; } = true;
        public bool IsOutput { get; set; }
        public bool IsRequired { get; set; }
        public bool IsPassword { get; set; }
        public bool AllowLineBreak { get; set; }
        public bool AllowWrap { get; set; }
    }

    /// <summary>An execution module or a trigger.</summary>
    public class ModuleDtoForView : IModule
    {
        public long Id { get; set; }
        public Guid Guid { get; set; }
        public string Name { get; set; }
        public string Caption { get; set; }
        public string Category { get; set; }
        public string Description { get; set; }
        public string InfoURL { get; set; }
        public List<ParameterDef> ParameterDefs { get; set; } = new List<ParameterDef>();

        public string FormatCaption() => $"[{Category}] {Caption}";
    }

    public class GlobalDtoForView : IGlobal
    {
        public long Id { get; set; }
        public string Symbol { get; set; }
        public string Value { get; set; }
        public string Description { get; set; }
    }

    public class ConnectionTypeDto
    {
        public long Id { get; set; }
        /// <summary>The name a module's parameter gives as its connection type.</summary>
        public string Name { get; set; }
        public string Caption { get; set; }
        /// <summary>The connection string with its keys and empty values.</summary>
        public string Template { get; set; }

        public ConnectionTypeDto() { }

        public ConnectionTypeDto(ConnectionTypeDto other)
        {
            Id = other.Id;
            Name = other.Name;
            Caption = other.Caption;
            Template = other.Template;
        }
    }

    public class ConnectionDtoForView : IConnection
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public long ConnectionTypeId { get; set; }
        public string ConnectionTypeCaption { get; set; }
        /// <summary>The connection string handed to the module.</summary>
        public string Value { get; set; }

        public ConnectionDtoForView() { }

        public ConnectionDtoForView(ConnectionDtoForView other)
        {
            Id = other.Id;
            Name = other.Name;
            Description = other.Description;
            ConnectionTypeId = other.ConnectionTypeId;
            ConnectionTypeCaption = other.ConnectionTypeCaption;
            Value = other.Value;
        }
    }

    /// <summary>A macro that a parameter value can hold as {{#Name}}.</summary>
    public class MacroDescriptionDtoForView
    {
        public string Group { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }

    public class JobStatsDto
    {
        public double? AverageRunTimeInSeconds { get; set; }
        public double? MaxRunTimeInSeconds { get; set; }
    }

    public class LogDtoForView
    {
        public long Id { get; set; }
        public Guid? SessionGuid { get; set; }
        public DateTime EntryDate { get; set; }
        public long? ElapsedTimeInSeconds { get; set; }
        public LogEntryLevel Level { get; set; }
        public LogEntryType EntryType { get; set; }
        public long? DefinitionId { get; set; }
        public string DefinitionName { get; set; }
        public long? StepId { get; set; }
        public string StepName { get; set; }
        public long? ModuleId { get; set; }
        public string ModuleName { get; set; }
        public string Message { get; set; }
        public bool HasDetails { get; set; }
    }

    /// <summary>One run of a job or of a single module, as the monitor lists it.</summary>
    public class SessionDto
    {
        public string SessionGuid { get; set; }
        public long? DefinitionId { get; set; }
        public string JobName { get; set; }
        public ExecutionStatus Status { get; set; }
        public ExecutionOutcome Outcome { get; set; }
        public TriggerType TriggerType { get; set; }
        public int Step { get; set; }
        public int TotalSteps { get; set; }
        public string StepName { get; set; }
        public string ModuleName { get; set; }
        public string Message { get; set; }
        public DateTime? QueuedDate { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public TimeSpan? ElapsedTime { get; set; }

        public JobStatusAndOutcome JobStatusAndOutcome
        {
            get
            {
                switch (Status)
                {
                    case ExecutionStatus.Queued: return JobStatusAndOutcome.NotStarted_Undetermined;
                    case ExecutionStatus.Waiting: return JobStatusAndOutcome.Waiting_Undetermined;
                    case ExecutionStatus.InProgress: return JobStatusAndOutcome.Running_Undetermined;
                    case ExecutionStatus.Stopping: return JobStatusAndOutcome.Stopping_Undetermined;
                    case ExecutionStatus.Finished:
                        return Outcome == ExecutionOutcome.Failed ? JobStatusAndOutcome.Finished_Failure
                            : Outcome == ExecutionOutcome.CompletedWithWarnings ? JobStatusAndOutcome.Finished_Warning
                            : JobStatusAndOutcome.Finished_Success;
                    default: return JobStatusAndOutcome.Dead_Undetermined;
                }
            }
        }
    }

    /// <summary>One finished or running session of a job, as its execution history lists it.</summary>
    public class ExecuteHistoryDtoForView
    {
        public Guid SessionGuid { get; set; }
        public TriggerType TriggerType { get; set; }
        public DateTime? SubmitDate { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public ExecutionStatus Status { get; set; }
        public ExecutionOutcome Outcome { get; set; }
        public string StartedBy { get; set; }
        public string IPAddress { get; set; }
    }
}
