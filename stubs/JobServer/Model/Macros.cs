// Stand-in for the job server's model: the macros that a parameter value can hold as {{#Name}},
// and the references {{Symbol}} to globals, job parameters and earlier steps' outputs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace OBREZA.JobServer.Model
{
    internal static class JobMacros
    {
        private static readonly Regex Reference = new Regex(@"\{\{(#?)\s*([^{}]+?)\s*\}\}");

        private static MacroDescriptionDtoForView M(string group, string name, string description)
            => new MacroDescriptionDtoForView { Group = group, Name = name, Description = description };

        internal static readonly MacroDescriptionDtoForView[] All =
        {
            M("Date and time", "Date", "the date the step starts, yyyy-MM-dd"),
            M("Date and time", "Time", "the time the step starts, HHmmss"),
            M("Date and time", "DateTime", "the date and time the step starts, yyyyMMdd_HHmmss"),
            M("Date and time", "Year", "the year, yyyy"),
            M("Date and time", "Month", "the month, MM"),
            M("Date and time", "Day", "the day of the month, dd"),
            M("Job", "JobName", "the name of the running job"),
            M("Job", "SessionGuid", "the id of the running session"),
            M("Job", "StepNumber", "the number of the running step"),
            M("Job", "StepName", "the name of the running step"),
            M("Server", "MachineName", "the name of the server's machine"),
        };

        /// <summary>The names that a value refers to: macros (with '#') and symbols (without).</summary>
        internal static IEnumerable<(bool isMacro, string name)> References(string value)
            => value == null ? Enumerable.Empty<(bool, string)>()
                : Reference.Matches(value).Cast<Match>().Select(m => (m.Groups[1].Value == "#", m.Groups[2].Value));

        /// <summary>
        /// Replaces each macro and each known symbol. A reference to an unknown name stays as it is.
        /// </summary>
        internal static string Expand(string value, DateTime now, IDictionary<string, string> context, IDictionary<string, string> symbols)
        {
            if (value == null) return null;
            return Reference.Replace(value, m =>
            {
                var name = m.Groups[2].Value;
                if (m.Groups[1].Value != "#")
                {
                    return symbols.TryGetValue(name, out var v) ? v ?? "" : m.Value;
                }
                switch (name)
                {
                    case "Date": return now.ToString("yyyy-MM-dd");
                    case "Time": return now.ToString("HHmmss");
                    case "DateTime": return now.ToString("yyyyMMdd_HHmmss");
                    case "Year": return now.ToString("yyyy");
                    case "Month": return now.ToString("MM");
                    case "Day": return now.ToString("dd");
                    case "MachineName": return Environment.MachineName;
                    default: return context.TryGetValue(name, out var c) ? c : m.Value;
                }
            });
        }
    }
}
