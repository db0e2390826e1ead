// Stand-in for the job server's client API: job definitions, their edit locks, runs, stats and history.
using System;
using System.Collections.Generic;
using System.Linq;
using OBREZA.JobServer.Abstract;
using OBREZA.JobServer.Model;

namespace OBREZA.JobServer.Api
{
    public class JobClient : ClientBase
    {
        internal JobClient(JobServer server) : base(server) { }

        /// <summary>Null when there is no such job.</summary>
        public JobDtoForView FindById(long id)
        {
            var s = State;
            lock (s.Sync)
            {
                var job = s.Jobs.FirstOrDefault(j => j.Id == id);
                return job == null ? null : s.View(job);
            }
        }

        /// <summary>Throws ApiNotFoundException when there is no such job.</summary>
        public JobDtoForView FindById(Guid guid)
        {
            var s = State;
            lock (s.Sync)
            {
                return s.View(s.Jobs.FirstOrDefault(j => j.Guid == guid) ?? throw new ApiNotFoundException($"Job {guid} not found"));
            }
        }

        public List<JobDtoForView> ListAll()
        {
            var s = State;
            lock (s.Sync)
            {
                return s.Jobs.Select(s.View).ToList();
            }
        }

        /// <summary>Stores a new job and returns its id. A job without a Guid, or with one in use, gets a new one.</summary>
        public long Add(JobDtoForAddOrUpdate job)
        {
            var s = State;
            lock (s.Sync)
            {
                var stored = Validated(s, job, null);
                stored.Id = s.NextId("job");
                if (stored.Guid == Guid.Empty || s.Jobs.Any(j => j.Guid == stored.Guid))
                {
                    stored.Guid = Guid.NewGuid();
                }
                s.Jobs.Add(stored);
                return stored.Id;
            }
        }

        /// <summary>
        /// Takes the job's edit lock and returns the job. An empty token gets a new one; a lock
        /// that another token holds throws ConflictException unless it is overridden.
        /// </summary>
        public JobDtoForView BeginEdit(long id, ref Guid lockToken, bool overrideLock = false)
        {
            var s = State;
            lock (s.Sync)
            {
                var job = s.Job(id);
                if (s.Locks.TryGetValue(id, out var held) && held.Token != lockToken)
                {
                    if (!overrideLock) throw Conflict(job, held, true);
                    lockToken = Guid.Empty;
                }
                if (lockToken == Guid.Empty) lockToken = Guid.NewGuid();
                s.Locks[id] = new EditLock { Token = lockToken, Since = DateTime.Now, Holder = Server };
                return s.View(job);
            }
        }

        /// <summary>
        /// Stores the edited job and gives up the lock. The lock stays when the job has syntax
        /// errors or would pass the limit of enabled jobs.
        /// </summary>
        public void CommitEdit(long id, JobDtoForAddOrUpdate job, Guid lockToken)
        {
            var s = State;
            lock (s.Sync)
            {
                var current = s.Job(id);
                if (!s.Locks.TryGetValue(id, out var held) || held.Token != lockToken)
                {
                    throw held != null ? Conflict(current, held, false)
                        : new InvalidOperationException("The job is not locked for edit; open it again to change it.");
                }
                var stored = Validated(s, job, current);
                stored.Id = id;
                stored.Guid = current.Guid;
                stored.LastRunDate = current.LastRunDate;
                s.Jobs[s.Jobs.IndexOf(current)] = stored;
                s.Locks.Remove(id);
            }
        }

        public void CancelEdit(long id, Guid lockToken)
        {
            var s = State;
            lock (s.Sync)
            {
                if (s.Locks.TryGetValue(id, out var held) && held.Token == lockToken)
                {
                    s.Locks.Remove(id);
                }
            }
        }

        public void Delete(long id)
        {
            var s = State;
            lock (s.Sync)
            {
                s.Jobs.Remove(Unlocked(s, id));
            }
        }

        public void Enable(long id)
        {
            var s = State;
            lock (s.Sync)
            {
                var job = Unlocked(s, id);
                if (job.IsEnabled) return;
                s.CheckedOrThrow(job);
                CheckEnabledLimit(s);
                job.IsEnabled = true;
            }
        }

        public void Disable(long id)
        {
            var s = State;
            lock (s.Sync)
            {
                Unlocked(s, id).IsEnabled = false;
            }
        }

        /// <summary>The job's parameters, whose values a start can override.</summary>
        public List<ParameterDef> StartParamDefs(long id)
        {
            var s = State;
            lock (s.Sync)
            {
                return s.Job(id).Parameters
                    .Select(p => new ParameterDef { Name = p.Name, Caption = p.Name, DefaultValue = p.Value, AllowWrap = true })
                    .ToList();
            }
        }

        /// <summary>Starts a session of the job; the given values replace those of the job's parameters.</summary>
        public void StartJob(long id, List<Parameter> parameters)
        {
            var s = State;
            lock (s.Sync)
            {
                var job = s.Job(id);
                var dto = s.CheckedOrThrow(job);
                var run = new JobDtoForView(dto);
                foreach (var p in parameters ?? new List<Parameter>())
                {
                    run.Parameters.RemoveAll(x => string.Equals(x.Name, p.Name, StringComparison.OrdinalIgnoreCase));
                    run.Parameters.Add(new Parameter { Name = p.Name, Value = p.Value });
                }
                job.LastRunDate = DateTime.Now;
                Session.Start(Server, s, id, run);
            }
        }

        /// <summary>Average and longest run time of the sessions that finished in the last days; null without any.</summary>
        public JobStatsDto GetStats(long id, int lookbackDays)
        {
            var s = State;
            lock (s.Sync)
            {
                var since = DateTime.Now.AddDays(-lookbackDays);
                var runs = s.Sessions
                    .Where(x => x.DefinitionId == id && x.StartDate >= since && x.EndDate.HasValue)
                    .Select(x => (x.EndDate.Value - x.StartDate.Value).TotalSeconds).ToList();
                return new JobStatsDto
                {
                    AverageRunTimeInSeconds = runs.Count == 0 ? (double?)null : runs.Average(),
                    MaxRunTimeInSeconds = runs.Count == 0 ? (double?)null : runs.Max(),
                };
            }
        }

        /// <summary>The job's sessions, newest first, one page of them; totalRows counts all that match.</summary>
        public List<ExecuteHistoryDtoForView> GetHistory(long jobId, JobHistoryFilter filter, ref long totalRows, int skip, int take)
        {
            var s = State;
            lock (s.Sync)
            {
                var rows = s.Sessions
                    .Where(x => x.DefinitionId == jobId
                        && (filter?.SessionGuid == null || x.Guid == filter.SessionGuid)
                        && (filter?.DateFrom == null || x.QueuedDate >= filter.DateFrom)
                        && (filter?.DateTo == null || x.QueuedDate <= filter.DateTo))
                    .OrderByDescending(x => x.QueuedDate).ToList();
                totalRows = rows.Count;
                return rows.Skip(skip).Take(take).Select(x => x.ToHistory()).ToList();
            }
        }

        /// <summary>
        /// Binds an imported or duplicated job to this server: its trigger and its steps' modules
        /// by Guid, its group if it exists here. Returns what is still wrong with it, one line each.
        /// </summary>
        public string FixupImportedOrDuplicatedJob(JobServer js, JobDtoForView job)
        {
            var s = js.State;
            lock (s.Sync)
            {
                if (job.TriggerModuleId.HasValue || job.TriggerModuleGuid.HasValue)
                {
                    // An id of 0 matches no trigger, so the check reports it by name.
                    job.TriggerModuleId = job.TriggerModuleGuid == s.Scheduler.Guid ? s.Scheduler.Id : 0;
                }
                foreach (var step in job.Steps ?? new List<StepDto>())
                {
                    step.ExecutionModuleId = s.Modules.FirstOrDefault(m => m.Guid == step.ExecutionModuleGuid)?.Id;
                }
                if (job.GroupId.HasValue && s.Groups.All(g => g.Id != job.GroupId))
                {
                    job.GroupId = null;
                }
                return string.Join(Environment.NewLine, s.Checked(job).Errors);
            }
        }

        /// <summary>A copy of the job to store, once it has a name, an existing group, no syntax error and room to be enabled.</summary>
        private static JobDtoForView Validated(ServerState s, JobDtoBase job, JobDtoForView current)
        {
            if (string.IsNullOrWhiteSpace(job.Name)) throw new ArgumentException("A job definition needs a name.");
            if (job.GroupId.HasValue && s.Groups.All(g => g.Id != job.GroupId))
            {
                throw new ApiNotFoundException($"Group id \"{job.GroupId}\" not found");
            }
            var dto = s.CheckedOrThrow(job);
            if (dto.IsEnabled && current?.IsEnabled != true) CheckEnabledLimit(s);

            var stored = new JobDtoForView(dto) { Name = dto.Name.Trim(), LastModifiedDate = DateTime.Now, LastModifiedBy = Environment.UserName };
            var ids = new HashSet<long>(current?.Steps.Select(x => x.Id) ?? Enumerable.Empty<long>());
            foreach (var step in stored.Steps)
            {
                // Steps new to this job get ids; each id stands once.
                if (!ids.Remove(step.Id)) step.Id = s.NextId("step");
            }
            return stored;
        }

        private static void CheckEnabledLimit(ServerState s)
        {
            if (s.Jobs.Count(j => j.IsEnabled) >= ServerState.MaxActiveJobDefinitions)
            {
                throw new EnabledJobsAtMaximum(ServerState.MaxActiveJobDefinitions);
            }
        }

        /// <summary>The job, when no edit lock holds it.</summary>
        private static JobDtoForView Unlocked(ServerState s, long id)
        {
            var job = s.Job(id);
            if (s.Locks.TryGetValue(id, out var held)) throw Conflict(job, held, false);
            return job;
        }

        private static ConflictException Conflict(JobDtoForView job, EditLock held, bool canOverride)
            => new ConflictException(new LockHolder
            {
                EntityName = job.Name,
                UserName = Environment.UserName,
                MachineName = Environment.MachineName,
                LockSeconds = (long)(DateTime.Now - held.Since).TotalSeconds,
                CanOverride = canOverride,
            });
    }
}
