// Stands in for the job server's plug-in SDK, which is not in this repository: the activity log that a module
// writes while it runs (ModuleBase.ActivityLog). It keeps the entries, with their levels, for the host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using OBREZA.JobServer.Model;

namespace OBREZA.JobServer.Plugin
{
    public class ActivityLogEntry
    {
        public DateTime Time { get; set; }
        public LogEntryLevel Level { get; set; }
        public string Title { get; set; }
        /// <summary>The details under the title, or null.</summary>
        public string Text { get; set; }
    }

    public class ActivityLog
    {
        private readonly ModuleBase _module;
        private readonly List<ActivityLogEntry> _entries = new List<ActivityLogEntry>();

        public ActivityLog(ModuleBase module)
        {
            _module = module;
        }

        /// <summary>Raised on the module's thread for each new entry.</summary>
        public event Action<ActivityLogEntry> EntryAdded;

        /// <summary>A copy of the entries so far; safe to read from another thread.</summary>
        public IReadOnlyList<ActivityLogEntry> Entries
        {
            get { lock (_entries) return _entries.ToArray(); }
        }

        public void Add(string message) => Write(LogEntryLevel.Information, message, null);

        public void Add(string title, string details) => Write(LogEntryLevel.Information, title, details);

        public void SetWarning(string message, Exception ex = null) => Write(LogEntryLevel.Warning, message, Messages(ex));

        public void SetError(string title, string message) => Write(LogEntryLevel.Error, title, message);

        /// <summary>Logs an error; a null title takes the exception's message.</summary>
        /// <param name="withDetails">True to log the whole exception (types and stack) rather than its messages.</param>
        public void SetError(string title, Exception ex, bool withDetails = false)
        {
            Write(LogEntryLevel.Error, title ?? ex?.Message, withDetails ? ex?.ToString() : Messages(ex));
        }

        /// <summary>Logs the module's input parameters from OutputLevel.High on, and its assembly from Debug on.</summary>
        public void LogParametersAndAssemblyInfo(OutputLevel level)
        {
            if (level >= OutputLevel.High)
            {
                var lines = ModuleHost.GetParameters(_module.GetType()).Where(p => p.IsInput)
                    .Select(p => p.Name + " = " + ModuleHost.ToText(p.Property.GetValue(_module)).Replace("\n", "\n    "));
                Add("Parameters", string.Join(Environment.NewLine, lines));
            }
            if (level >= OutputLevel.Debug)
            {
                Assembly assembly = _module.GetType().Assembly;
                Add("Assembly Information", assembly.FullName + Environment.NewLine + assembly.Location);
            }
        }

        private static string Messages(Exception ex)
        {
            var messages = new List<string>();
            for (; ex != null; ex = ex.InnerException)
                messages.Add(ex.Message);
            return messages.Count == 0 ? null : string.Join(" ---> ", messages);
        }

        private void Write(LogEntryLevel level, string title, string text)
        {
            var entry = new ActivityLogEntry { Time = DateTime.Now, Level = level, Title = title, Text = text };
            lock (_entries)
                _entries.Add(entry);
            EntryAdded?.Invoke(entry);
        }
    }
}
