using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using OBREZA.JobServer.Model;

namespace OBREZA.JobServer.Manager.App.Controls
{
    /// <summary>
    /// The editor of a parameter whose values are listed: the choices of an enumerated parameter,
    /// or the connections of a connection parameter's type. A value can still be typed, such as
    /// a {{reference}}.
    /// </summary>
    public class ChoiceEditor : ComboBox, IValueEditor
    {
        public ChoiceEditor(IEnumerable<string> choices)
        {
            Items.AddRange(choices.Cast<object>().ToArray());
        }

        public Control Control => this;
        public string Value => Text;

        public void Configure(ParameterDef parameterDef, string value, List<MacroDescriptionDtoForView> macros)
        {
            Text = value;
        }
    }
}
