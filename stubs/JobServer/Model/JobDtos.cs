// Stand-in for the job server's model: job definitions, their steps and parameters, and the
// syntax check that the server and the console's job editor run on them.
using System;
using System.Collections.Generic;
using System.Linq;
using OBREZA.JobServer.Abstract;

namespace OBREZA.JobServer.Model
{
    public class Parameter
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    public class Parameters : List<Parameter>
    {
        public Parameters() { }

        public Parameters(IEnumerable<Parameter> items)
            : base((items ?? Enumerable.Empty<Parameter>()).Select(p => new Parameter { Name = p.Name, Value = p.Value })) { }

        internal string ValueOf(string name) => this.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase))?.Value;
    }

    public class StepDto
    {
        public long Id { get; set; }
        public int StepNumber { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsEnabled { get; set; }
        public long? ExecutionModuleId { get; set; }
        public Guid? ExecutionModuleGuid { get; set; }
        public string ExecutionModuleName { get; set; }
        /// <summary>Values of the module's parameters, by parameter name.</summary>
        public Parameters Parameters { get; set; } = new Parameters();

        public StepDto() { }

        public StepDto(StepDto other)
        {
            Id = other.Id;
            StepNumber = other.StepNumber;
            Name = other.Name;
            Description = other.Description;
            IsEnabled = other.IsEnabled;
            ExecutionModuleId = other.ExecutionModuleId;
            ExecutionModuleGuid = other.ExecutionModuleGuid;
            ExecutionModuleName = other.ExecutionModuleName;
            Parameters = new Parameters(other.Parameters);
        }

        /// <summary>
        /// Makes a copy of a step a new step: it loses its id and number, which AddStep gives it
        /// again, and its name says that it is a copy.
        /// </summary>
        public void FixupDuplicatedStep()
        {
            Id = 0;
            StepNumber = 0;
            Name = (Name ?? "") + " - Copy";
        }
    }

    /// <summary>What every form of a job definition holds.</summary>
    public abstract class JobDtoBase
    {
        internal const long SchedulerTriggerId = 1;

        public Guid Guid { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public long? GroupId { get; set; }
        public bool IsEnabled { get; set; }
        public long? TriggerModuleId { get; set; }
        public Guid? TriggerModuleGuid { get; set; }
        public string TriggerModuleName { get; set; }
        public Recurrence Recurrence { get; set; }
        public Parameters TriggerParameters { get; set; } = new Parameters();
        /// <summary>The job's own parameters, which its steps refer to as {{Name}} and a start can override.</summary>
        public Parameters Parameters { get; set; } = new Parameters();
        public NotifyOutcome NotifyOnOutcome { get; set; }
        /// <summary>0 allows any run time.</summary>
        public long MaxAllowedRunTimeInMs { get; set; }
        public DefinitionActionOnRunTimeExceed ActionOnRunTimeExceed { get; set; }
        public List<StepDto> Steps { get; set; } = new List<StepDto>();

        protected JobDtoBase() { }

        protected JobDtoBase(JobDtoBase other)
        {
            Guid = other.Guid;
            Name = other.Name;
            Description = other.Description;
            GroupId = other.GroupId;
            IsEnabled = other.IsEnabled;
            TriggerModuleId = other.TriggerModuleId;
            TriggerModuleGuid = other.TriggerModuleGuid;
            TriggerModuleName = other.TriggerModuleName;
            Recurrence = other.Recurrence == null ? null : new Recurrence(other.Recurrence);
            TriggerParameters = new Parameters(other.TriggerParameters);
            Parameters = new Parameters(other.Parameters);
            NotifyOnOutcome = other.NotifyOnOutcome;
            MaxAllowedRunTimeInMs = other.MaxAllowedRunTimeInMs;
            ActionOnRunTimeExceed = other.ActionOnRunTimeExceed;
            Steps = (other.Steps ?? new List<StepDto>()).Select(s => new StepDto(s)).ToList();
        }
    }

    public class JobDtoForView : JobDtoBase
    {
        public long Id { get; set; }
        public bool HasErrors { get; set; }
        public DateTime? LastRunDate { get; set; }
        public DateTime? NextRunDate { get; set; }
        public DateTime? LastModifiedDate { get; set; }
        public string LastModifiedBy { get; set; }

        public JobDtoForView() { }

        internal JobDtoForView(JobDtoBase other) : base(other)
        {
            if (other is JobDtoForView view)
            {
                Id = view.Id;
                HasErrors = view.HasErrors;
                LastRunDate = view.LastRunDate;
                NextRunDate = view.NextRunDate;
                LastModifiedDate = view.LastModifiedDate;
                LastModifiedBy = view.LastModifiedBy;
            }
        }
    }

    /// <summary>The definition alone, as a .job file holds it; another server imports it by its Guid.</summary>
    public class JobDtoForExport : JobDtoBase
    {
        public JobDtoForExport(JobDtoForView job) : base(job) { }
    }

    /// <summary>A job definition being edited, checked and sent back to the server.</summary>
    public class JobDtoForAddOrUpdate : JobDtoBase
    {
        public List<SyntaxErrorBase> Errors { get; private set; } = new List<SyntaxErrorBase>();

        public bool HasErrors => Errors.Count > 0;

        public bool HasATrigger => TriggerModuleId.HasValue;

        public bool UsesScheduler => TriggerModuleId == SchedulerTriggerId;

        public JobDtoForAddOrUpdate(JobDtoBase source) : base(source) { }

        /// <summary>
        /// Lists the errors that keep the server from storing or running the job: an unknown
        /// trigger or step module, a scheduler without recurrence, a required parameter without
        /// value, an unknown connection, and a reference to a global, parameter or macro that
        /// does not exist. Disabled steps are not checked. Known triggers and modules also give
        /// the job their current Guid and name.
        /// </summary>
        public void Check(List<IModule> modules, List<IGlobal> globals, List<IConnection> connections)
        {
            var errors = new List<SyntaxErrorBase>();
            var symbols = new HashSet<string>((globals ?? new List<IGlobal>()).Select(g => g.Symbol)
                .Concat(Parameters.Select(p => p.Name)), StringComparer.OrdinalIgnoreCase);
            var connectionNames = new HashSet<string>((connections ?? new List<IConnection>()).Select(c => c.Name), StringComparer.OrdinalIgnoreCase);

            void CheckValues(int stepNumber, string where, Parameters values, IEnumerable<ParameterDef> defs)
            {
                foreach (var def in (defs ?? Enumerable.Empty<ParameterDef>()).Where(d => d.IsInput))
                {
                    var value = values?.ValueOf(def.Name);
                    if (def.IsRequired && string.IsNullOrWhiteSpace(value) && string.IsNullOrWhiteSpace(def.DefaultValue))
                        errors.Add(new SyntaxErrorBase(stepNumber, $"{where}: required parameter \"{def.Caption ?? def.Name}\" has no value."));
                    else if (def.ConnectionType != null && !string.IsNullOrWhiteSpace(value) && !value.Contains("{{") && !connectionNames.Contains(value))
                        errors.Add(new SyntaxErrorBase(stepNumber, $"{where}: connection \"{value}\" was not found."));
                }
                foreach (var (isMacro, name) in (values ?? Enumerable.Empty<Parameter>()).SelectMany(p => JobMacros.References(p.Value)))
                {
                    if (isMacro ? JobMacros.All.All(m => m.Name != name) : !symbols.Contains(name))
                        errors.Add(new SyntaxErrorBase(stepNumber, $"{where}: {(isMacro ? "macro" : "parameter")} \"{name}\" was not found."));
                }
            }

            CheckValues(0, "Job parameters", Parameters, null);
            if (TriggerModuleId.HasValue)
            {
                var trigger = modules?.FirstOrDefault(m => m.Id == TriggerModuleId);
                if (trigger == null)
                {
                    errors.Add(new SyntaxErrorUnknownTrigger(TriggerModuleName ?? TriggerModuleId.ToString()));
                }
                else
                {
                    TriggerModuleGuid = trigger.Guid;
                    TriggerModuleName = trigger.Name;
                    if (UsesScheduler && Recurrence == null)
                        errors.Add(new SyntaxErrorBase(0, "Trigger: the scheduler has no recurrence."));
                    CheckValues(0, "Trigger", TriggerParameters, trigger.ParameterDefs);
                }
            }
            foreach (var step in Steps.Where(s => s.IsEnabled).OrderBy(s => s.StepNumber))
            {
                var where = $"Step {step.StepNumber} ({step.Name})";
                var module = modules?.FirstOrDefault(m => m.Id == step.ExecutionModuleId);
                if (module == null)
                {
                    errors.Add(new SyntaxErrorBase(step.StepNumber, $"{where}: execution module \"{step.ExecutionModuleName}\" was not found."));
                    continue;
                }
                step.ExecutionModuleGuid = module.Guid;
                step.ExecutionModuleName = module.Name;
                CheckValues(step.StepNumber, where, step.Parameters, module.ParameterDefs);
                // Later steps can refer to this step's outputs.
                symbols.UnionWith(module.ParameterDefs.Where(d => d.IsOutput).Select(d => d.Name));
            }
            Errors = errors;
        }

        /// <summary>Adds a copy of the step as the last one.</summary>
        public void AddStep(StepDto step)
        {
            Steps.Add(new StepDto(step) { StepNumber = Steps.Count == 0 ? 1 : Steps.Max(s => s.StepNumber) + 1 });
        }

        /// <summary>
        /// Replaces the step of the same number with a copy of this one. Given the modules, the
        /// step takes its module's Guid and name.
        /// </summary>
        public void UpdateStep(StepDto step, List<IModule> modules = null)
        {
            var index = Steps.FindIndex(s => s.StepNumber == step.StepNumber);
            if (index < 0) return;
            var copy = new StepDto(step);
            var module = modules?.FirstOrDefault(m => m.Id == copy.ExecutionModuleId);
            if (module != null)
            {
                copy.ExecutionModuleGuid = module.Guid;
                copy.ExecutionModuleName = module.Name;
            }
            Steps[index] = copy;
        }

        /// <summary>Removes the step of the same number; the steps after it move up one number.</summary>
        public void DeleteStep(StepDto step)
        {
            Steps.RemoveAll(s => s.StepNumber == step.StepNumber);
            Renumber(Steps.OrderBy(s => s.StepNumber).ToList());
        }

        /// <summary>Moves a step to another number; the steps between shift by one.</summary>
        public void MoveStep(int fromStepNumber, int toStepNumber)
        {
            var ordered = Steps.OrderBy(s => s.StepNumber).ToList();
            var from = ordered.FindIndex(s => s.StepNumber == fromStepNumber);
            if (from < 0 || toStepNumber < 1 || toStepNumber > ordered.Count) return;
            var step = ordered[from];
            ordered.RemoveAt(from);
            ordered.Insert(toStepNumber - 1, step);
            Renumber(ordered);
        }

        private void Renumber(List<StepDto> ordered)
        {
            for (int i = 0; i < ordered.Count; i++) ordered[i].StepNumber = i + 1;
            Steps = ordered;
        }
    }
}
