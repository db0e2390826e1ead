// Stands in for the job server's plug-in SDK, which is not in this repository: the host's part, which finds the
// modules and runs one. Written once here; the job server stand-in and examples/RunModule call it.
//
// ModuleHost (static)
//   Modules                      every ModuleBase class with a public parameterless constructor in the *.dll files
//                                beside the running program (AppDomain.CurrentDomain.BaseDirectory); files that fail
//                                to load are skipped. Read once, on first use.
//   Find(string nameOrId)        the module of that name (case ignored) or Guid text, or null.
//   Find(Guid id)                the module of that Guid, or null.
//   GetParameters(Type)          the [ParamDef] parameters of a module class.
//   ToText(object) / FromText(string, Type)   a parameter value as text and back: List<string> one item a line,
//                                bool, int, enums by name (OutputLevel too), strings.
// ModuleInfo                     Type, Name, Category, DisplayName, Id (Guid), Description, InfoURL, Parameters.
// ModuleParameterInfo            Name (property name), Label, Description, Direction, IsInput (all but Out),
//                                Required, DefaultValue, ConnectionType ("sysAWS", "sysAD" or null), PropertyType,
//                                Choices (the names of an enum type, else null), Property.
// ModuleRunner                   new ModuleRunner(ModuleInfo) creates an instance (Module).
//   SetParameter(name, text)     sets an input property from text; ArgumentException for an unknown name, an output
//                                or a value of the wrong form.
//   Run()                        gives unset inputs their default values, fails without running when a required
//                                input has no value, else calls OnRun() on the calling thread; returns a
//                                ModuleRunReport. An exception out of OnRun becomes a failed result.
//   Stop()                       calls the module's Stop(); may be called from another thread while Run() runs.
//   Live: Module.MessageChanged, Module.ActivityLog.EntryAdded / Entries.
// ModuleRunReport                Result (ModuleRunResult: Outcome, Message, StopJob), Outputs (output parameter
//                                name -> text), Log (ActivityLogEntry: Time, Level, Title, Text).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using OBREZA.JobServer.Abstract;

namespace OBREZA.JobServer.Plugin
{
    public static class ModuleHost
    {
        private static readonly Lazy<IReadOnlyList<ModuleInfo>> _modules = new Lazy<IReadOnlyList<ModuleInfo>>(FindModules);

        public static IReadOnlyList<ModuleInfo> Modules => _modules.Value;

        public static ModuleInfo Find(string nameOrId)
        {
            if (Guid.TryParse(nameOrId, out var id))
                return Find(id);
            return Modules.FirstOrDefault(m => string.Equals(m.Name, nameOrId, StringComparison.OrdinalIgnoreCase));
        }

        public static ModuleInfo Find(Guid id) => Modules.FirstOrDefault(m => m.Id == id);

        public static IReadOnlyList<ModuleParameterInfo> GetParameters(Type moduleType)
        {
            return moduleType.GetProperties()
                .Select(p => new { Property = p, Def = p.GetCustomAttributes(typeof(ParamDefAttribute), true).Cast<ParamDefAttribute>().FirstOrDefault() })
                .Where(x => x.Def != null)
                .Select(x => new ModuleParameterInfo(x.Property, x.Def._moduleParameter))
                .ToList();
        }

        public static string ToText(object value)
        {
            if (value is IEnumerable<string> lines)
                return string.Join("\n", lines);
            return Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
        }

        public static object FromText(string text, Type type)
        {
            if (type == typeof(string))
                return text;
            if (type == typeof(List<string>))
                return (text ?? "").Split(FileGroups.LINE_DELIMITERS_CR_LF_FF, StringSplitOptions.RemoveEmptyEntries).ToList();
            if (type.IsEnum)
                return Enum.Parse(type, text.Trim(), true);
            return Convert.ChangeType(text.Trim(), type, CultureInfo.InvariantCulture);
        }

        private static IReadOnlyList<ModuleInfo> FindModules()
        {
            var modules = new List<ModuleInfo>();
            string sdkName = typeof(ModuleBase).Assembly.GetName().Name;
            foreach (var file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll").OrderBy(f => f, StringComparer.Ordinal))
            {
                Type[] types;
                try
                {
                    var assembly = Assembly.LoadFrom(file);
                    if (!assembly.GetReferencedAssemblies().Any(a => a.Name == sdkName))
                        continue;
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                catch (Exception)
                {
                    continue;
                }
                foreach (var type in types.Where(t => typeof(ModuleBase).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null))
                {
                    try
                    {
                        modules.Add(new ModuleInfo(type));
                    }
                    catch (Exception)
                    {
                        // a module whose constructor fails is left out
                    }
                }
            }
            return modules;
        }
    }

    public sealed class ModuleInfo
    {
        internal ModuleInfo(Type type)
        {
            var module = (ModuleBase)Activator.CreateInstance(type);
            Type = type;
            Name = module.Name;
            Category = module.Category;
            DisplayName = module.DisplayName;
            Id = module.Id;
            Description = module.Description;
            InfoURL = module.InfoURL;
            Parameters = ModuleHost.GetParameters(type);
        }

        public Type Type { get; }
        public string Name { get; }
        public string Category { get; }
        public string DisplayName { get; }
        public Guid Id { get; }
        public string Description { get; }
        public string InfoURL { get; }
        public IReadOnlyList<ModuleParameterInfo> Parameters { get; }
    }

    public sealed class ModuleParameterInfo
    {
        internal ModuleParameterInfo(PropertyInfo property, ModuleParameter definition)
        {
            Property = property;
            Name = property.Name;
            Label = definition.Label;
            Description = definition.Description;
            Direction = definition.ModuleParameterDirection;
            Required = definition.Required;
            DefaultValue = definition.DefaultValue;
            ConnectionType = definition.ConnectionType;
            PropertyType = property.PropertyType;
            Choices = PropertyType.IsEnum ? Enum.GetNames(PropertyType) : null;
        }

        public string Name { get; }
        public string Label { get; }
        public string Description { get; }
        public ModuleParameterDirection Direction { get; }
        public bool IsInput => Direction != ModuleParameterDirection.Out;
        public bool IsOutput => Direction == ModuleParameterDirection.Out || Direction == ModuleParameterDirection.InOut;
        public bool Required { get; }
        public string DefaultValue { get; }
        public string ConnectionType { get; }
        public Type PropertyType { get; }
        public string[] Choices { get; }
        public PropertyInfo Property { get; }
    }

    public sealed class ModuleRunReport
    {
        public ModuleRunResult Result { get; internal set; }
        public IReadOnlyDictionary<string, string> Outputs { get; internal set; }
        public IReadOnlyList<ActivityLogEntry> Log { get; internal set; }
    }

    public sealed class ModuleRunner
    {
        private readonly ModuleInfo _info;
        private readonly HashSet<string> _set = new HashSet<string>();

        public ModuleRunner(ModuleInfo module)
        {
            _info = module;
            Module = (ModuleBase)Activator.CreateInstance(module.Type);
        }

        public ModuleBase Module { get; }

        public void SetParameter(string name, string text)
        {
            var parameter = _info.Parameters.FirstOrDefault(p => p.IsInput && string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
            if (parameter == null)
                throw new ArgumentException($"{_info.Name} has no input parameter \"{name}\".");
            try
            {
                parameter.Property.SetValue(Module, ModuleHost.FromText(text, parameter.PropertyType));
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is InvalidCastException || e is OverflowException)
            {
                string expected = parameter.Choices != null ? string.Join(", ", parameter.Choices) : parameter.PropertyType.Name;
                throw new ArgumentException($"\"{text}\" is not a value for {parameter.Name} ({expected}).");
            }
            _set.Add(parameter.Name);
        }

        public ModuleRunReport Run()
        {
            ModuleRunResult result;
            var missing = new List<string>();
            foreach (var parameter in _info.Parameters.Where(p => p.IsInput && !_set.Contains(p.Name)))
            {
                if (parameter.DefaultValue != null)
                    SetParameter(parameter.Name, parameter.DefaultValue);
                else if (parameter.Required)
                    missing.Add($"\"{parameter.Label}\" ({parameter.Name})");
            }

            if (missing.Count > 0)
            {
                string message = "Required parameter(s) with no value: " + string.Join(", ", missing) + ".";
                Module.ActivityLog.SetError("Bad or missing parameter", message);
                result = new ModuleRunResult(ExecutionOutcome.Failure, message);
            }
            else
            {
                try
                {
                    result = Module.OnRun();
                }
                catch (Exception e)
                {
                    Module.ActivityLog.SetError(null, e, true);
                    result = new ModuleRunResult(ExecutionOutcome.Failure, "The module failed: " + e.Message);
                }
            }

            return new ModuleRunReport
            {
                Result = result,
                Outputs = _info.Parameters.Where(p => p.IsOutput).ToDictionary(p => p.Name, p => ModuleHost.ToText(p.Property.GetValue(Module))),
                Log = Module.ActivityLog.Entries
            };
        }

        public bool Stop() => Module.Stop();
    }
}
