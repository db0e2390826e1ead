// Stand-in for the job server's client API: groups, triggers, modules, connections, globals,
// the log, sessions and macros.
using System;
using System.Collections.Generic;
using System.Linq;
using OBREZA.JobServer.Abstract;
using OBREZA.JobServer.Model;

namespace OBREZA.JobServer.Api
{
    public class GroupClient : ClientBase
    {
        internal GroupClient(JobServer server) : base(server) { }

        public List<GroupDtoForView> ListAll()
        {
            var s = State;
            lock (s.Sync) return s.Groups.Select(Copy).ToList();
        }

        /// <summary>Null when there is no such group.</summary>
        public GroupDtoForView FindById(long id)
        {
            var s = State;
            lock (s.Sync)
            {
                var group = s.Groups.FirstOrDefault(g => g.Id == id);
                return group == null ? null : Copy(group);
            }
        }

        public long Add(string caption)
        {
            var s = State;
            lock (s.Sync)
            {
                var group = new GroupDtoForView { Caption = ValidCaption(s, caption, 0), Id = s.NextId("group") };
                s.Groups.Add(group);
                return group.Id;
            }
        }

        public void Rename(long id, string caption)
        {
            var s = State;
            lock (s.Sync)
            {
                var group = Find(s, id);
                group.Caption = ValidCaption(s, caption, id);
            }
        }

        /// <summary>Only an empty group can be deleted.</summary>
        public void Delete(long id)
        {
            var s = State;
            lock (s.Sync)
            {
                var group = Find(s, id);
                if (s.Jobs.Any(j => j.GroupId == id)) throw new InvalidOperationException($"Group \"{group.Caption}\" still holds jobs.");
                s.Groups.Remove(group);
            }
        }

        private static GroupDtoForView Find(ServerState s, long id)
            => s.Groups.FirstOrDefault(g => g.Id == id) ?? throw new ApiNotFoundException($"Group id \"{id}\" not found");

        private static string ValidCaption(ServerState s, string caption, long id)
        {
            caption = caption?.Trim();
            if (string.IsNullOrEmpty(caption)) throw new ArgumentException("A group needs a name.");
            if (s.Groups.Any(g => g.Id != id && string.Equals(g.Caption, caption, StringComparison.OrdinalIgnoreCase)))
            {
                throw new ArgumentException($"A group named \"{caption}\" already exists.");
            }
            return caption;
        }

        private static GroupDtoForView Copy(GroupDtoForView g) => new GroupDtoForView { Id = g.Id, Caption = g.Caption };
    }

    public class TriggerClient : ClientBase
    {
        internal TriggerClient(JobServer server) : base(server) { }

        /// <summary>The built-in scheduler; the module assemblies hold no trigger.</summary>
        public List<ModuleDtoForView> ListAll() => new List<ModuleDtoForView> { State.Scheduler };
    }

    public class ModuleClient : ClientBase
    {
        internal ModuleClient(JobServer server) : base(server) { }

        public List<ModuleDtoForView> ListAll()
        {
            var s = State;
            lock (s.Sync) return s.Modules.ToList();
        }

        /// <summary>Runs the module alone, as a session without a job.</summary>
        public void StartModule(long moduleId, List<Parameter> parameters)
        {
            var s = State;
            lock (s.Sync)
            {
                var module = s.Modules.FirstOrDefault(m => m.Id == moduleId) ?? throw new ApiNotFoundException($"Module id \"{moduleId}\" not found");
                var run = new JobDtoForView { Name = module.Caption };
                run.Steps.Add(new StepDto { StepNumber = 1, Name = module.Caption, IsEnabled = true, ExecutionModuleId = module.Id, Parameters = new Parameters(parameters) });
                var dto = s.CheckedOrThrow(run);
                Session.Start(Server, s, null, new JobDtoForView(dto));
            }
        }
    }

    public class ConnectionTypeClient : ClientBase
    {
        internal ConnectionTypeClient(JobServer server) : base(server) { }

        public List<ConnectionTypeDto> ListAll() => State.ConnectionTypes.Select(t => new ConnectionTypeDto(t)).ToList();
    }

    public class ConnectionClient : ClientBase
    {
        internal ConnectionClient(JobServer server) : base(server) { }

        public List<ConnectionDtoForView> ListAll()
        {
            var s = State;
            lock (s.Sync) return s.Connections.Select(c => new ConnectionDtoForView(c)).ToList();
        }

        public long Add(ConnectionDtoForView connection)
        {
            var s = State;
            lock (s.Sync)
            {
                var stored = Valid(s, connection, 0);
                stored.Id = s.NextId("connection");
                s.Connections.Add(stored);
                return stored.Id;
            }
        }

        public void Update(ConnectionDtoForView connection)
        {
            var s = State;
            lock (s.Sync)
            {
                var index = s.Connections.FindIndex(c => c.Id == connection.Id);
                if (index < 0) throw new ApiNotFoundException($"Connection id \"{connection.Id}\" not found");
                s.Connections[index] = Valid(s, connection, connection.Id);
            }
        }

        /// <summary>Jobs whose steps name the connection then have errors.</summary>
        public void Delete(long id)
        {
            var s = State;
            lock (s.Sync)
            {
                if (s.Connections.RemoveAll(c => c.Id == id) == 0) throw new ApiNotFoundException($"Connection id \"{id}\" not found");
            }
        }

        private static ConnectionDtoForView Valid(ServerState s, ConnectionDtoForView connection, long id)
        {
            var name = connection.Name?.Trim();
            if (string.IsNullOrEmpty(name) || name.Contains("{{")) throw new ArgumentException("A connection needs a name without \"{{\".");
            if (s.Connections.Any(c => c.Id != id && string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase)))
            {
                throw new ArgumentException($"A connection named \"{name}\" already exists.");
            }
            var type = s.ConnectionTypes.FirstOrDefault(t => t.Id == connection.ConnectionTypeId)
                ?? throw new ApiNotFoundException($"Connection type id \"{connection.ConnectionTypeId}\" not found");
            return new ConnectionDtoForView(connection) { Id = id, Name = name, ConnectionTypeCaption = type.Caption };
        }
    }

    public class GlobalClient : ClientBase
    {
        internal GlobalClient(JobServer server) : base(server) { }

        public List<GlobalDtoForView> ListAll()
        {
            var s = State;
            lock (s.Sync) return s.Globals.Select(Copy).ToList();
        }

        public long Add(GlobalDtoForView global)
        {
            var s = State;
            lock (s.Sync)
            {
                var stored = Valid(s, global, 0);
                stored.Id = s.NextId("global");
                s.Globals.Add(stored);
                return stored.Id;
            }
        }

        public void Update(GlobalDtoForView global)
        {
            var s = State;
            lock (s.Sync)
            {
                var index = s.Globals.FindIndex(g => g.Id == global.Id);
                if (index < 0) throw new ApiNotFoundException($"Global parameter id \"{global.Id}\" not found");
                s.Globals[index] = Valid(s, global, global.Id);
            }
        }

        /// <summary>Jobs that refer to the global then have errors.</summary>
        public void Delete(long id)
        {
            var s = State;
            lock (s.Sync)
            {
                if (s.Globals.RemoveAll(g => g.Id == id) == 0) throw new ApiNotFoundException($"Global parameter id \"{id}\" not found");
            }
        }

        private static GlobalDtoForView Valid(ServerState s, GlobalDtoForView global, long id)
        {
            var symbol = global.Symbol?.Trim();
            if (string.IsNullOrEmpty(symbol) || symbol.IndexOfAny(new[] { '{', '}', '#' }) >= 0)
            {
                throw new ArgumentException("A global parameter needs a name without '{', '}' or '#'.");
            }
            if (s.Globals.Any(g => g.Id != id && string.Equals(g.Symbol, symbol, StringComparison.OrdinalIgnoreCase)))
            {
                throw new ArgumentException($"A global parameter named \"{symbol}\" already exists.");
            }
            return new GlobalDtoForView { Id = id, Symbol = symbol, Value = global.Value, Description = global.Description };
        }

        private static GlobalDtoForView Copy(GlobalDtoForView g)
            => new GlobalDtoForView { Id = g.Id, Symbol = g.Symbol, Value = g.Value, Description = g.Description };
    }

    public class LogClient : ClientBase
    {
        internal LogClient(JobServer server) : base(server) { }

        /// <summary>
        /// One page of the entries that match the filter: a session's in the order written,
        /// otherwise newest first. The first page sets the anchor to the newest entry, and
        /// later pages leave out entries written after it, so pages do not shift while
        /// sessions write. totalRows counts all the matching entries up to the anchor.
        /// </summary>
        public List<LogDtoForView> ListByFilter(LogFilter filter, ref long totalRows, ref long? anchor, int skip, int? take)
        {
            var s = State;
            lock (s.Sync)
            {
                if (anchor == null) anchor = s.Log.Count == 0 ? 0 : s.Log[s.Log.Count - 1].Dto.Id;
                var last = anchor.Value;
                var rows = s.Log.Select(r => r.Dto).Where(d => d.Id <= last
                    && (filter.SessionGuid == null || d.SessionGuid == filter.SessionGuid)
                    && (filter.DateFrom == null || d.EntryDate >= filter.DateFrom)
                    && (filter.DateTo == null || d.EntryDate <= filter.DateTo)
                    && (filter.Levels.Count == 0 || filter.Levels.Contains(d.Level))
                    && (filter.Types.Count == 0 || filter.Types.Contains(d.EntryType))).ToList();
                if (filter.SessionGuid == null) rows.Reverse();
                totalRows = rows.Count;
                return rows.Skip(skip).Take(take ?? rows.Count).Select(Copy).ToList();
            }
        }

        /// <summary>The details text of an entry; null when it has none.</summary>
        public string GetDetails(long logId)
        {
            var s = State;
            lock (s.Sync)
            {
                return (s.Log.FirstOrDefault(r => r.Dto.Id == logId) ?? throw new ApiNotFoundException($"Log entry id \"{logId}\" not found")).Details;
            }
        }

        private static LogDtoForView Copy(LogDtoForView d) => new LogDtoForView
        {
            Id = d.Id, SessionGuid = d.SessionGuid, EntryDate = d.EntryDate, ElapsedTimeInSeconds = d.ElapsedTimeInSeconds,
            Level = d.Level, EntryType = d.EntryType, DefinitionId = d.DefinitionId, DefinitionName = d.DefinitionName,
            StepId = d.StepId, StepName = d.StepName, ModuleId = d.ModuleId, ModuleName = d.ModuleName,
            Message = d.Message, HasDetails = d.HasDetails,
        };
    }

    public class SessionClient : ClientBase
    {
        internal SessionClient(JobServer server) : base(server) { }

        /// <summary>Every session since the server started, running or finished.</summary>
        public List<SessionDto> ListAll()
        {
            var s = State;
            lock (s.Sync) return s.Sessions.Select(x => x.ToSessionDto()).ToList();
        }

        /// <summary>Stops a running session: its module is asked to stop, and the session ends as failed.</summary>
        public void Kill(Guid sessionGuid)
        {
            var s = State;
            lock (s.Sync)
            {
                (s.Sessions.FirstOrDefault(x => x.Guid == sessionGuid) ?? throw new ApiNotFoundException($"Session {sessionGuid} not found")).Kill();
            }
        }
    }

    public class MacroClient : ClientBase
    {
        internal MacroClient(JobServer server) : base(server) { }

        public List<MacroDescriptionDtoForView> ListAll()
        {
            var s = State;
            return JobMacros.All.Select(m => new MacroDescriptionDtoForView { Group = m.Group, Name = m.Name, Description = m.Description }).ToList();
        }
    }
}
