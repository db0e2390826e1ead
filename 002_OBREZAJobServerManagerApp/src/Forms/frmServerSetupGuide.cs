using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace OBREZA.JobServer.Manager.App.Forms
{
    /// <summary>
    /// The steps that set up a new server, each with its state (done or to do) and a link that
    /// runs the main window's action for it. The states are read again on RefreshControls.
    /// </summary>
    public class frmServerSetupGuide : FormBase
    {
        /// <summary>
        /// RefreshControls sets each state by index. This order must match the order of its done
        /// array.
        /// </summary>
        private readonly (string Text, frmMain.Actions Action, Label State, LinkLabel Link)[] _steps;

        private readonly Label lblIntro;

        /// <summary>
        /// introText replaces the usual first line when given.
        /// </summary>
        public frmServerSetupGuide(OBREZA.JobServer.Api.JobServer jobServer, string introText)
            : base(jobServer)
        {
            Font = new Font("Segoe UI", 10F, FontStyle.Regular, GraphicsUnit.Point);
            BackColor = SystemColors.Window;
            ClientSize = new Size(560, 260);
            WindowTitle = "Setup Guide";
            lblIntro = new Label
            {
                Text = introText ?? "Follow these steps to get the job server ready for work.",
                Location = new Point(16, 16),
                Size = new Size(520, 40),
                Font = new Font("Segoe UI Semibold", 11F, FontStyle.Bold, GraphicsUnit.Point)
            };
            Controls.Add(lblIntro);

            _steps = new[]
            {
                ("1. Enter a license key", frmMain.Actions.LicenseServer, new Label(), new LinkLabel()),
                ("2. Set up mail notifications", frmMain.Actions.ConfigureNotifications, new Label(), new LinkLabel()),
                ("3. Add the connections your jobs use", frmMain.Actions.EditConnections, new Label(), new LinkLabel()),
                ("4. Create your first job", frmMain.Actions.AddJob, new Label(), new LinkLabel())
            };
            var y = 70;
            foreach (var step in _steps)
            {
                step.State.Location = new Point(20, y);
                step.State.Size = new Size(70, 24);
                step.Link.Text = step.Text;
                step.Link.Location = new Point(100, y);
                step.Link.AutoSize = true;
                // step is a foreach variable, so each handler keeps its own step. Without a main
                // window a click does nothing.
                step.Link.LinkClicked += (sender, e) => Program.ServerConnections.frmMain?.PerformAction(step.Action);
                Controls.Add(step.State);
                Controls.Add(step.Link);
                y += 40;
            }
            // Removed again in OnClosed; otherwise the closed guide would keep receiving events.
            Program.ServerConnections.JobServerEvent += OnJobServerEvent;
            RefreshControls();
        }

        public override string FormEntityCaption => "Setup Guide";

        /// <summary>
        /// Reads from the server which steps are done.
        /// </summary>
        public void RefreshControls()
        {
            try
            {
                var done = new[]
                {
                    !Program.ServerConnections.GetServerInfo(_jobServer).MaxActiveJobDefinitions.HasValue,
                    !string.IsNullOrWhiteSpace(_jobServer.GetNotificationSettings().SmtpServer),
                    _jobServer.Connections.ListAll().Any(),
                    _jobServer.Jobs.ListAll().Any()
                };
                // All calls finish before any state changes, so a failure leaves all four states
                // as they were.
                for (var i = 0; i < _steps.Length; i++)
                {
                    _steps[i].State.Text = done[i] ? "Done" : "To do";
                    _steps[i].State.ForeColor = done[i] ? ColorScheme.Information : ColorScheme.Warning;
                }
            }
            catch (Exception ex)
            {
                if (!ex.Handle(this, ExAction.Reload)) throw;
            }
        }

        private void OnJobServerEvent(object sender, JobServerEventArgs e)
        {
            // Events for other servers are ignored.
            if (e.JobServer != _jobServer)
            {
                return;
            }
            if (e.EventType == JobServerEventType.Removed)
            {
                // The guide closes with its server.
                Utils.CloseForm(this, false);
            }
            else if (e.EventType == JobServerEventType.Updated)
            {
                // Dialogs raise Updated after saving, so the states follow those changes.
                RefreshControls();
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            Program.ServerConnections.JobServerEvent -= OnJobServerEvent;
            base.OnClosed(e);
        }
    }
}
