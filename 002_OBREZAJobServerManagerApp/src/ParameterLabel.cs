using System.Drawing;
using System.Windows.Forms;
using OBREZA.JobServer.Model;

namespace OBREZA.JobServer.Manager.App
{
    /// <summary>
    /// The caption of one parameter beside its editor: its first control is the caption label,
    /// bold when the parameter is required. The description shows as a tool tip.
    /// </summary>
    public class ParameterLabel : Panel
    {
        public ParameterLabel(ParameterDef parameterDef, Font font, ToolTip toolTip)
        {
            Font = font;

            var label = new Label
            {
                Text = parameterDef.Caption,
                Dock = DockStyle.Fill,
                AutoEllipsis = true,
                TextAlign = ContentAlignment.MiddleLeft,
                BackColor = SystemColors.Window,
                Font = new Font(Font, parameterDef.IsRequired ? FontStyle.Bold : FontStyle.Regular)
            };

            Controls.Add(label);
            toolTip.SetToolTip(label, parameterDef.Description);
        }
    }
}
