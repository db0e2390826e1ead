// Stands in for the job server's plug-in SDK, which is not in this repository: the base class of every
// module and the result a run hands back. Only the members that the modules and the host part call.
using System;
using OBREZA.JobServer.Abstract;

namespace OBREZA.JobServer.Plugin
{
    /// <summary>
    /// Base of a module. The host sets the [ParamDef] input properties, calls OnRun, may call Stop from another
    /// thread while it runs, then reads the result, the output properties and the ActivityLog.
    /// </summary>
    public abstract class ModuleBase
    {
        /// <param name="reserved">Always null in the modules; not used.</param>
        protected ModuleBase(string name, string category, string displayName, object reserved, Guid id)
        {
            Name = name;
            Category = category;
            DisplayName = displayName;
            Id = id;
            ActivityLog = new ActivityLog(this);
        }

        public string Name { get; }
        public string Category { get; }
        public string DisplayName { get; }
        public Guid Id { get; }
        public abstract string Description { get; }
        public abstract string InfoURL { get; }

        /// <summary>The entries the module logs while it runs.</summary>
        public ActivityLog ActivityLog { get; }

        /// <summary>Raised on the module's thread each time SetMessage is called.</summary>
        public event Action<string> MessageChanged;

        public void SetMessage(string message) => MessageChanged?.Invoke(message);

        public abstract ModuleRunResult OnRun();

        /// <summary>Asks a running OnRun to stop; a module that cannot be stopped answers false.</summary>
        public virtual bool Stop() => false;
    }

    /// <summary>What OnRun hands back.</summary>
    public class ModuleRunResult
    {
        public ModuleRunResult()
        {
        }

        /// <param name="stopJob">True when the job should not go on to its next step.</param>
        public ModuleRunResult(ExecutionOutcome outcome, string message, bool stopJob = false)
        {
            Outcome = outcome;
            Message = message;
            StopJob = stopJob;
        }

        public ExecutionOutcome Outcome { get; set; }
        public string Message { get; set; }
        public bool StopJob { get; set; }
    }
}
