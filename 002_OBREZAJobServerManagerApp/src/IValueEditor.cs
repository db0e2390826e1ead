using System.Collections.Generic;
using System.Windows.Forms;
using OBREZA.JobServer.Model;

namespace OBREZA.JobServer.Manager.App
{
    /// <summary>
    /// An editor for the value of one parameter, as the parameter panel hosts it beside the
    /// parameter's label.
    /// </summary>
    public interface IValueEditor
    {
        Control Control { get; }
        string Value { get; }
        void Configure(ParameterDef parameterDef, string value, List<MacroDescriptionDtoForView> macros);
        int PreferredHeight { get; }
    }

    /// <summary>
    /// The control that holds a value editor.
    /// </summary>
    public interface IValueEditorContainer
    {
    }
}
