// Stand-in for the job server: one run of a job, or of a module alone. Its steps run one after
// the other on a worker thread through the plug-in host (Plugin.ModuleHost); the session records
// its status for the monitor, its log entries and its history row.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using OBREZA.JobServer.Abstract;
using OBREZA.JobServer.Model;
using OBREZA.JobServer.Plugin;

namespace OBREZA.JobServer.Api
{
    internal class Session
    {
        private ServerState _s;
        private JobDtoForView _job;
        private ModuleRunner _runner;
        private bool _killed, _failed, _warned;

        internal Guid Guid;
        internal long? DefinitionId;
        internal string JobName, ModuleName, Message, StartedBy;
        internal ExecutionStatus Status;
        internal ExecutionOutcome Outcome;
        internal int Step, TotalSteps;
        internal StepDto CurrentStep;
        internal DateTime? QueuedDate, StartDate, EndDate;

        /// <summary>Queues the run of the job's enabled steps and starts it on its own thread. Call under the server's lock.</summary>
        internal static void Start(JobServer server, ServerState s, long? definitionId, JobDtoForView job)
        {
            var session = new Session
            {
                _s = s,
                _job = job,
                Guid = Guid.NewGuid(),
                DefinitionId = definitionId,
                JobName = job.Name,
                StartedBy = Environment.UserName,
                Status = ExecutionStatus.Queued,
                QueuedDate = DateTime.Now,
                TotalSteps = job.Steps.Count(x => x.IsEnabled),
            };
            s.Sessions.Add(session);
            new Thread(session.Run) { IsBackground = true, Name = "Session " + session.Guid }.Start();
        }

        /// <summary>Asks the running step's module to stop; the session then ends as failed. Call under the server's lock.</summary>
        internal void Kill()
        {
            if (Status == ExecutionStatus.Finished || Status == ExecutionStatus.Dead) return;
            _killed = true;
            Status = ExecutionStatus.Stopping;
            _s.AddLog(this, LogEntryLevel.Warning, LogEntryType.Job, "Stop requested.");
            var runner = _runner;
            // Outside the lock: the module's Stop may wait for its own thread, which logs through the lock.
            if (runner != null) ThreadPool.QueueUserWorkItem(_ => runner.Stop());
        }

        private void Run()
        {
            Timer limit = null;
            lock (_s.Sync)
            {
                if (_killed) { Finish(); return; }
                Status = ExecutionStatus.InProgress;
                StartDate = DateTime.Now;
                _s.AddLog(this, LogEntryLevel.Information, LogEntryType.Job, $"Session started by {StartedBy}: {TotalSteps} step(s).");
                if (_job.MaxAllowedRunTimeInMs > 0)
                {
                    limit = new Timer(_ => RunTimeExceeded(), null, _job.MaxAllowedRunTimeInMs, Timeout.Infinite);
                }
            }
            try
            {
                // Later steps see earlier steps' outputs under their parameter names.
                var symbols = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                lock (_s.Sync)
                {
                    foreach (var g in _s.Globals) symbols[g.Symbol] = g.Value;
                }
                var context = new Dictionary<string, string> { ["JobName"] = JobName, ["SessionGuid"] = Guid.ToString() };
                foreach (var p in _job.Parameters) symbols[p.Name] = JobMacros.Expand(p.Value, DateTime.Now, context, symbols);
                foreach (var step in _job.Steps.Where(x => x.IsEnabled).OrderBy(x => x.StepNumber))
                {
                    if (!RunStep(step, symbols)) break;
                }
            }
            catch (Exception ex)
            {
                lock (_s.Sync)
                {
                    _failed = true;
                    _s.AddLog(this, LogEntryLevel.Error, LogEntryType.Job, ex.Message, ex.PrettyException());
                }
            }
            finally
            {
                limit?.Dispose();
                lock (_s.Sync) Finish();
            }
        }

        /// <summary>Runs one step; false when the job is not to go on.</summary>
        private bool RunStep(StepDto step, Dictionary<string, string> symbols)
        {
            ModuleDtoForView module;
            var inputs = new Dictionary<string, string>();
            lock (_s.Sync)
            {
                if (_killed) return false;
                Step++;
                CurrentStep = step;
                module = _s.Modules.FirstOrDefault(m => m.Id == step.ExecutionModuleId);
                ModuleName = module?.Caption ?? step.ExecutionModuleName;
                Message = null;
                _s.AddLog(this, LogEntryLevel.Information, LogEntryType.Step, $"Step {step.StepNumber} \"{step.Name}\" started.");
                if (module == null) throw new ApiNotFoundException($"Step {step.StepNumber}: module \"{step.ExecutionModuleName}\" not found.");
                var context = new Dictionary<string, string>
                {
                    ["JobName"] = JobName, ["SessionGuid"] = Guid.ToString(), ["StepNumber"] = step.StepNumber.ToString(), ["StepName"] = step.Name,
                };
                foreach (var def in module.ParameterDefs.Where(d => d.IsInput))
                {
                    var value = JobMacros.Expand(step.Parameters.ValueOf(def.Name), DateTime.Now, context, symbols);
                    if (string.IsNullOrEmpty(value)) continue;
                    if (def.ConnectionType != null)
                    {
                        value = _s.Connections.FirstOrDefault(c => string.Equals(c.Name, value, StringComparison.OrdinalIgnoreCase))?.Value
                            ?? throw new ApiNotFoundException($"Step {step.StepNumber}: connection \"{value}\" not found.");
                    }
                    inputs[def.Name] = value;
                }
            }

            var runner = new ModuleRunner(ModuleHost.Find(module.Guid));
            runner.Module.MessageChanged += m => { lock (_s.Sync) Message = m; };
            runner.Module.ActivityLog.EntryAdded += e => { lock (_s.Sync) Log(e); };
            ModuleRunReport report;
            try
            {
                foreach (var input in inputs) runner.SetParameter(input.Key, input.Value);
                lock (_s.Sync) _runner = runner;
                report = runner.Run();
            }
            catch (ArgumentException ex)
            {
                report = new ModuleRunReport { Result = new ModuleRunResult(ExecutionOutcome.Failure, ex.Message), Outputs = new Dictionary<string, string>() };
                lock (_s.Sync) _s.AddLog(this, LogEntryLevel.Error, LogEntryType.Module, ex.Message);
            }

            lock (_s.Sync)
            {
                _runner = null;
                foreach (var output in report.Outputs) symbols[output.Key] = output.Value;
                var outcome = report.Result?.Outcome ?? ExecutionOutcome.NoResult;
                var failed = outcome == ExecutionOutcome.Failure || outcome == ExecutionOutcome.Fail || outcome == ExecutionOutcome.Failed
                    || outcome == ExecutionOutcome.Aborted || outcome == ExecutionOutcome.Cancelled;
                _failed |= failed;
                _warned |= outcome == ExecutionOutcome.PartialSuccess || outcome == ExecutionOutcome.CompletedWithWarnings;
                Message = report.Result?.Message ?? Message;
                // The details list the outputs that the step was not given, so no connection or password value is logged.
                var produced = report.Outputs.Where(o => !inputs.ContainsKey(o.Key)).ToList();
                _s.AddLog(this, failed ? LogEntryLevel.Error : LogEntryLevel.Information, LogEntryType.Step,
                    $"Step {step.StepNumber} \"{step.Name}\" finished: {outcome}. {Message}".Trim(),
                    produced.Count == 0 ? null : string.Join(Environment.NewLine, produced.Select(o => o.Key + " = " + o.Value)));
                return !(_killed || report.Result?.StopJob == true);
            }
        }

        /// <summary>One entry of the running module's activity log.</summary>
        private void Log(ActivityLogEntry e)
        {
            _warned |= e.Level != LogEntryLevel.Information;
            _s.AddLog(this, e.Level, LogEntryType.Module, e.Title ?? e.Text, e.Title == null ? null : e.Text);
        }

        private void RunTimeExceeded()
        {
            lock (_s.Sync)
            {
                if (Status != ExecutionStatus.InProgress) return;
                var limit = TimeSpan.FromMilliseconds(_job.MaxAllowedRunTimeInMs).FormatElapsedTime(false);
                if (_job.ActionOnRunTimeExceed == DefinitionActionOnRunTimeExceed.Abort)
                {
                    _s.AddLog(this, LogEntryLevel.Error, LogEntryType.Job, $"The run time passed the allowed {limit}: the job is aborted.");
                    Kill();
                }
                else
                {
                    _warned = true;
                    _s.AddLog(this, LogEntryLevel.Warning, LogEntryType.Job, $"The run time passed the allowed {limit}.");
                }
            }
        }

        private void Finish()
        {
            Status = ExecutionStatus.Finished;
            EndDate = DateTime.Now;
            Outcome = _killed || _failed ? ExecutionOutcome.Failed : _warned ? ExecutionOutcome.CompletedWithWarnings : ExecutionOutcome.Succeeded;
            if (_killed) Message = "Stopped.";
            _s.AddLog(this, Outcome == ExecutionOutcome.Failed ? LogEntryLevel.Error : Outcome == ExecutionOutcome.Succeeded ? LogEntryLevel.Information : LogEntryLevel.Warning,
                LogEntryType.Job, $"Session finished: {Outcome}.");
        }

        internal SessionDto ToSessionDto() => new SessionDto
        {
            SessionGuid = Guid.ToString(),
            DefinitionId = DefinitionId,
            JobName = JobName,
            Status = Status,
            Outcome = Outcome,
            TriggerType = TriggerType.Manual,
            Step = Step,
            TotalSteps = TotalSteps,
            StepName = CurrentStep?.Name,
            ModuleName = ModuleName,
            Message = Message,
            QueuedDate = QueuedDate,
            StartDate = StartDate,
            EndDate = EndDate,
            ElapsedTime = StartDate.HasValue ? (EndDate ?? DateTime.Now) - StartDate.Value : (TimeSpan?)null,
        };

        internal ExecuteHistoryDtoForView ToHistory() => new ExecuteHistoryDtoForView
        {
            SessionGuid = Guid,
            TriggerType = TriggerType.Manual,
            SubmitDate = QueuedDate,
            StartDate = StartDate,
            EndDate = EndDate,
            Status = Status,
            Outcome = Outcome,
            StartedBy = StartedBy,
            IPAddress = "127.0.0.1",
        };
    }
}
