using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace OBREZA.JobServer.Manager.App.Forms
{
    /// <summary>
    /// Shows what the console knows of a server, read again from the server, with its job counts.
    /// </summary>
    public class dlgServerInfo : DialogBase
    {
        private readonly TextBox txtInfo;

        public dlgServerInfo(OBREZA.JobServer.Api.JobServer jobServer)
            : base(jobServer)
        {
            Text = "Server Information";
            txtInfo = new TextBox
            {
                Name = "txtInfo",
                Location = new Point(12, 12),
                Size = new Size(456, 190),
                Multiline = true,
                ReadOnly = true,
                TabStop = false,
                ScrollBars = ScrollBars.Vertical,
                Font = new Font("Consolas", 10F)
            };
            Controls.Add(txtInfo);
            SetClientSize(480, 252);
            ShowOkOnly();
            // Loading in the constructor means a failure is known before the dialog is shown.
            LoadInfo();
        }

        public override string FormEntityCaption => "Server Information";

        private void LoadInfo()
        {
            try
            {
                // true reads the info from the server again instead of using what the console
                // already holds.
                var si = Program.ServerConnections.GetServerInfo(_jobServer, true);
                // The job and group counts need two more calls. A failure in any of them leaves
                // the whole text empty.
                var jobs = _jobServer.Jobs.ListAll();
                var lines = new[]
                {
                    ("Server", si.RootName),
                    ("Connected as", si.ServerNameEnteredByUser),
                    ("Machine", si.MachineName),
                    ("Version", si.Version),
                    ("Time zone", si.TimeZoneOffset.FormatTimeZoneOffset()),
                    ("License", si.MaxActiveJobDefinitions.HasValue
                        ? "at most " + si.MaxActiveJobDefinitions + " enabled jobs"
                        : "no limit on enabled jobs"),
                    ("Jobs", jobs.Count + " (" + jobs.Count(x => x.IsEnabled) + " enabled)"),
                    ("Groups", _jobServer.Groups.ListAll().Count.ToString())
                };
                // Captions are padded to 14 characters so the values line up in the fixed-width
                // font: "Connected as:" gets one space and "Jobs:" gets nine.
                txtInfo.Text = string.Join(Environment.NewLine, lines.Select(x => (x.Item1 + ":").PadRight(14) + x.Item2));
            }
            catch (Exception ex)
            {
                if (!ex.Handle(this, ExAction.Load)) throw;
                // Nothing was loaded, so the form is marked not to be shown.
                OkToShow = false;
            }
        }
    }
}
