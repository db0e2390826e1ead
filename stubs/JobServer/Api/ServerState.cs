// Stand-in for the job server: the data of one server, kept in memory for the life of the
// process and shared by every JobServer object connected to it. No network, no files.
using System;
using System.Collections.Generic;
using System.Linq;
using OBREZA.JobServer.Abstract;
using OBREZA.JobServer.Model;
using OBREZA.JobServer.Plugin;

namespace OBREZA.JobServer.Api
{
    internal class ServerState
    {
        internal const int MaxActiveJobDefinitions = 5;
        private const long SchedulerId = JobDtoBase.SchedulerTriggerId;

        private static readonly ServerState Local = new ServerState();

        internal readonly object Sync = new object();
        internal readonly List<JobDtoForView> Jobs = new List<JobDtoForView>();
        internal readonly List<GroupDtoForView> Groups = new List<GroupDtoForView>();
        internal readonly List<ConnectionDtoForView> Connections = new List<ConnectionDtoForView>();
        internal readonly List<GlobalDtoForView> Globals = new List<GlobalDtoForView>();
        internal readonly List<LogRecord> Log = new List<LogRecord>();
        internal readonly List<Session> Sessions = new List<Session>();
        internal readonly Dictionary<long, EditLock> Locks = new Dictionary<long, EditLock>();
        internal NotificationSettingsDto Notifications = new NotificationSettingsDto();
        internal readonly List<ConnectionTypeDto> ConnectionTypes = new List<ConnectionTypeDto>
        {
            new ConnectionTypeDto { Id = 1, Name = "sysAWS", Caption = "AWS S3", Template = "AccessKey=;SecretKey=;Region=" },
            new ConnectionTypeDto { Id = 2, Name = "sysAD", Caption = "Active Directory", Template = "Domain=;UserName=;Password=" },
        };
        /// <summary>The built-in scheduler: stored and described with the job, never fired.</summary>
        internal readonly ModuleDtoForView Scheduler = new ModuleDtoForView
        {
            Id = SchedulerId,
            Guid = new Guid("5c1e0b7a-3d52-4d8e-9a51-0d1f6b2c7e01"),
            Name = "Scheduler",
            Caption = "Scheduler",
            Category = "Triggers",
            Description = "Starts the job on the days and at the times of its recurrence.",
        };

        private readonly Dictionary<string, long> _lastIds = new Dictionary<string, long>();
        private List<ModuleDtoForView> _modules;

        private ServerState() { }

        /// <summary>
        /// The server of this machine, by any of its names; any other name fails as a server
        /// that cannot be reached.
        /// </summary>
        internal static ServerState Connect(string serverName)
        {
            var name = (serverName ?? "").Trim();
            if (!name.Equals("localhost", StringComparison.OrdinalIgnoreCase) && name != "127.0.0.1"
                && !name.Equals(Environment.MachineName, StringComparison.OrdinalIgnoreCase))
            {
                throw Unreachable(name);
            }
            return Local;
        }

        internal static ApiConnectionException Unreachable(string serverName)
            => new ApiConnectionException($"Unable to connect to the job server \"{serverName}\".");

        /// <summary>Ids count from 1 for each kind of record.</summary>
        internal long NextId(string kind)
        {
            _lastIds.TryGetValue(kind, out var id);
            return _lastIds[kind] = id + 1;
        }

        /// <summary>The execution modules of the module assemblies beside the program; read once.</summary>
        internal List<ModuleDtoForView> Modules => _modules ?? (_modules = ModuleHost.Modules.OrderBy(m => m.Name)
            .Select((m, i) => new ModuleDtoForView
            {
                Id = SchedulerId + 1 + i,
                Guid = m.Id,
                Name = m.Name,
                Caption = m.DisplayName,
                Category = m.Category,
                Description = m.Description,
                InfoURL = m.InfoURL,
                ParameterDefs = m.Parameters.Select(p => new ParameterDef
                {
                    Name = p.Name,
                    Caption = p.Label ?? p.Name,
                    Description = p.Description,
                    DefaultValue = p.DefaultValue,
                    ConnectionType = p.ConnectionType,
                    Choices = p.Choices?.ToList(),
                    IsInput = p.IsInput,
                    IsOutput = p.IsOutput,
                    IsRequired = p.Required && p.IsInput,
                    IsPassword = p.Name.EndsWith("Password", StringComparison.OrdinalIgnoreCase),
                    AllowLineBreak = p.PropertyType == typeof(List<string>),
                    AllowWrap = p.PropertyType == typeof(string),
                }).ToList(),
            }).ToList());

        internal List<IModule> ModulesAndTriggers => Modules.Concat(new[] { Scheduler }).Cast<IModule>().ToList();

        /// <summary>A checked copy of the job: its errors, and the current Guids and names of its trigger and modules.</summary>
        internal JobDtoForAddOrUpdate Checked(JobDtoBase job)
        {
            var dto = new JobDtoForAddOrUpdate(job);
            dto.Check(ModulesAndTriggers, Globals.Cast<IGlobal>().ToList(), Connections.Cast<IConnection>().ToList());
            return dto;
        }

        /// <summary>A checked copy of a job that is to be saved, enabled or run; it must have no errors.</summary>
        internal JobDtoForAddOrUpdate CheckedOrThrow(JobDtoBase job)
        {
            var dto = Checked(job);
            if (dto.HasErrors) throw new SyntaxCheckFailed(string.Join(Environment.NewLine, dto.Errors));
            return dto;
        }

        /// <summary>A copy for a client, with its errors against what the server holds now.</summary>
        internal JobDtoForView View(JobDtoForView stored) => new JobDtoForView(stored) { HasErrors = Checked(stored).HasErrors };

        internal JobDtoForView Job(long id) => Jobs.FirstOrDefault(j => j.Id == id) ?? throw new ApiNotFoundException($"Job id \"{id}\" not found");

        internal void AddLog(Session session, LogEntryLevel level, LogEntryType type, string message, string details = null)
        {
            Log.Add(new LogRecord
            {
                Details = details,
                Dto = new LogDtoForView
                {
                    Id = NextId("log"),
                    SessionGuid = session.Guid,
                    EntryDate = DateTime.Now,
                    ElapsedTimeInSeconds = session.StartDate.HasValue ? (long)(DateTime.Now - session.StartDate.Value).TotalSeconds : (long?)null,
                    Level = level,
                    EntryType = type,
                    DefinitionId = session.DefinitionId,
                    DefinitionName = session.JobName,
                    StepId = type == LogEntryType.Job ? null : session.CurrentStep?.Id,
                    StepName = type == LogEntryType.Job ? null : session.CurrentStep?.Name,
                    ModuleId = type == LogEntryType.Job ? null : session.CurrentStep?.ExecutionModuleId,
                    ModuleName = type == LogEntryType.Job ? null : session.ModuleName,
                    Message = message,
                    HasDetails = !string.IsNullOrWhiteSpace(details),
                }
            });
        }
    }

    internal class LogRecord
    {
        internal LogDtoForView Dto;
        internal string Details;
    }

    internal class EditLock
    {
        internal Guid Token;
        internal DateTime Since;
        internal JobServer Holder;
    }
}
