using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using OBREZA.JobServer.Model;

namespace OBREZA.JobServer.Manager.App.Controls
{
    /// <summary>
    /// One row per parameter: the ParameterLabels in the left panel of a SplitContainer, and in
    /// the right panel a host per parameter holding its value editor. This is the layout that
    /// StringEditor finds its label and its neighbours in. The whole panel scrolls.
    /// </summary>
    public class ParameterPanel : UserControl
    {
        const int MIN_ROW_HEIGHT = 32;

        private readonly SplitContainer _split;
        private readonly ToolTip _toolTip = new ToolTip();
        private readonly List<KeyValuePair<ParameterDef, IValueEditor>> _editors = new List<KeyValuePair<ParameterDef, IValueEditor>>();

        /// <summary>
        /// The editor's parent: focusing it focuses the editor.
        /// </summary>
        private class EditorHost : Panel
        {
            protected override void OnGotFocus(EventArgs e)
            {
                base.OnGotFocus(e);
                if (Controls.Count > 0) Controls[0].Focus();
            }
        }

        public ParameterPanel()
        {
            AutoScroll = true;
            _split = new SplitContainer
            {
                Dock = DockStyle.Top,
                FixedPanel = FixedPanel.Panel1,
                Height = 0
            };
            Controls.Add(_split);
        }

        /// <summary>
        /// The names of the server's connections by the name of their type.
        /// </summary>
        public static ILookup<string, string> ConnectionNamesByType(OBREZA.JobServer.Api.JobServer jobServer)
        {
            var types = jobServer.ConnectionTypes.ListAll().ToDictionary(x => x.Id, x => x.Name);
            return jobServer.Connections.ListAll().ToLookup(x => types.TryGetValue(x.ConnectionTypeId, out var name) ? name : "", x => x.Name, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Shows an editor for each definition, holding the value of the same name. A definition
        /// without a value gets its default value. A parameter with choices, or of a connection
        /// type, gets a drop-down of those; any other the text editor.
        /// </summary>
        public void ShowParameters(IEnumerable<ParameterDef> parameterDefs, Parameters values, List<MacroDescriptionDtoForView> macros, ILookup<string, string> connections, bool readOnly)
        {
            _split.Panel1.Controls.Clear();
            _split.Panel2.Controls.Clear();
            _editors.Clear();
            _split.SplitterDistance = Math.Max(50, Width / 3);

            int y = 0;

            foreach (var def in parameterDefs ?? Enumerable.Empty<ParameterDef>())
            {
                var host = new EditorHost();
                var editor = def.Choices != null ? new ChoiceEditor(def.Choices)
                    : def.ConnectionType != null ? new ChoiceEditor(connections?[def.ConnectionType] ?? Enumerable.Empty<string>())
                    : (IValueEditor)new StringEditor() { BorderStyle = BorderStyle.FixedSingle };

                editor.Configure(def, values?.FirstOrDefault(x => x.Name == def.Name)?.Value ?? def.DefaultValue ?? string.Empty, macros);
                editor.Control.Font = Font;
                editor.Control.Enabled = !readOnly;
                editor.Control.Dock = DockStyle.Fill;

                int height = Math.Max(MIN_ROW_HEIGHT, editor.PreferredHeight + 10);

                host.Controls.Add(editor.Control);
                host.Padding = new Padding(2, 3, 4, 3);
                host.SetBounds(0, y, _split.Panel2.Width, height);
                host.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                _split.Panel2.Controls.Add(host);

                var label = new ParameterLabel(def, Font, _toolTip);
                label.SetBounds(0, y, _split.Panel1.Width, height);
                label.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                _split.Panel1.Controls.Add(label);

                _editors.Add(new KeyValuePair<ParameterDef, IValueEditor>(def, editor));
                y += height;
            }

            _split.Height = y;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) _toolTip.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The values now in the editors, one per parameter shown.
        /// </summary>
        public Parameters GetParameters()
        {
            var result = new Parameters();
            result.AddRange(_editors.Select(x => new Parameter() { Name = x.Key.Name, Value = x.Value.Value }));
            return result;
        }

        /// <summary>
        /// The caption of the first required parameter left empty; null when there is none.
        /// </summary>
        public string FirstMissingRequired()
        {
            return _editors.Where(x => x.Key.IsRequired && string.IsNullOrWhiteSpace(x.Value.Value))
                .Select(x => x.Key.Caption ?? x.Key.Name).FirstOrDefault();
        }
    }
}
