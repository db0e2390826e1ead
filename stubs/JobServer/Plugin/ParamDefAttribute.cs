// Stands in for the job server's plug-in SDK, which is not in this repository: the [ParamDef] attribute that
// marks a module's parameters, and the enums it and the modules use.
using System;

namespace OBREZA.JobServer.Plugin
{
    /// <summary>Whether the host sets a parameter before the run or reads it after. The modules use both spellings.</summary>
    public enum ModuleParameterDirection
    {
        In = 0,
        Input = In,
        Out = 1,
        Output = Out,
        InputOutput = 2,
        InOut = InputOutput,
        /// <summary>An input that may be left empty.</summary>
        Optional = 3
    }

    [Flags]
    public enum ParameterOptions
    {
        None = 0,
        Required = 1
    }

    /// <summary>How much a module writes to its log, from least to most.</summary>
    public enum OutputLevel
    {
        Minimal,
        High,
        Best,
        Debug
    }

    /// <summary>The definition that a [ParamDef] attribute carries.</summary>
    public class ModuleParameter
    {
        /// <summary>Connection type of a connection-string parameter ("sysAWS", "sysAD"), else null.</summary>
        public string ConnectionType { get; set; }
        public string Description { get; set; }
        public string Label { get; set; }
        public string DefaultValue { get; set; }
        public bool Required { get; set; }
        public ModuleParameterDirection ModuleParameterDirection { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ParamDefAttribute : Attribute
    {
        public readonly ModuleParameter _moduleParameter = new ModuleParameter();

        public ParamDefAttribute(string description)
            : this(null, description)
        {
        }

        public ParamDefAttribute(string connectionType, string description)
        {
            _moduleParameter.ConnectionType = connectionType;
            _moduleParameter.Description = description;
        }

        public ParamDefAttribute(string description, ModuleParameterDirection direction, int order, string label, string defaultValue, ParameterOptions options)
            : this(null, description, direction, order, label, defaultValue, options)
        {
        }

        /// <param name="order">Not used: every module gives 0, and parameters keep the order of their properties.</param>
        public ParamDefAttribute(string connectionType, string description, ModuleParameterDirection direction, int order, string label, string defaultValue, ParameterOptions options)
            : this(connectionType, description)
        {
            Direction = direction;
            Label = label;
            DefaultValue = defaultValue;
            Required = (options & ParameterOptions.Required) != 0;
        }

        public bool Required
        {
            get => _moduleParameter.Required;
            set => _moduleParameter.Required = value;
        }

        public string Label
        {
            get => _moduleParameter.Label;
            set => _moduleParameter.Label = value;
        }

        public string DefaultValue
        {
            get => _moduleParameter.DefaultValue;
            set => _moduleParameter.DefaultValue = value;
        }

        public ModuleParameterDirection Direction
        {
            get => _moduleParameter.ModuleParameterDirection;
            set => _moduleParameter.ModuleParameterDirection = value;
        }
    }
}
