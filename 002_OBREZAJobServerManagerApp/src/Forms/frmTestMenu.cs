using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace OBREZA.JobServer.Manager.App.Forms
{
    /// <summary>
    /// Diagnostics: what the console runs on and is connected to, and a test of the handler for
    /// unexpected errors.
    /// </summary>
    public class frmTestMenu : Form
    {
        private readonly TextBox txtDiagnostics;

        public frmTestMenu()
        {
            Text = "Diagnostics";
            Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            ClientSize = new Size(520, 300);
            txtDiagnostics = new TextBox
            {
                Name = "txtDiagnostics",
                Location = new Point(12, 12),
                Size = new Size(496, 236),
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
                Multiline = true,
                ReadOnly = true,
                ScrollBars = ScrollBars.Both,
                Font = new Font("Consolas", 9F)
            };
            var btnThrow = new Button { Text = "Unexpected error", Location = new Point(12, 260), Size = new Size(140, 28), Anchor = AnchorStyles.Bottom | AnchorStyles.Left };
            btnThrow.Click += (sender, e) => throw new InvalidOperationException("Test of the handler for unexpected errors.");
            var btnClose = new Button { Text = "Close", Location = new Point(418, 260), Size = new Size(90, 28), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            btnClose.Click += (sender, e) => Close();
            Controls.AddRange(new Control[] { txtDiagnostics, btnThrow, btnClose });

            var servers = Program.ServerConnections.JobServers.Select(js => Program.ServerConnections.GetServerInfo(js))
                .Select(si => "  " + si.RootName + " (version " + si.Version + ", " + si.TimeZoneOffset.FormatTimeZoneOffset() + ")");
            txtDiagnostics.Lines = new[]
            {
                "Console version: " + Utils.AppVersion,
                "Runtime: " + Environment.Version + (Type.GetType("Mono.Runtime") != null ? " (Mono)" : ""),
                "System: " + Environment.OSVersion,
                "Settings: HKEY_CURRENT_USER\\" + WindowSettings.RegistryPath,
                "Connected servers:"
            }.Concat(servers).ToArray();
        }
    }
}
