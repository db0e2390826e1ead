/*
 * The constructor builds the fields and loads the server's current settings into them. If that
 * load fails, Handle reports it and OkToShow is cleared, so DialogBase's OnLoad closes the dialog
 * as soon as it opens. On OK the recipient list is split and checked, and settings built from the
 * trimmed fields are saved. Only after a save that returns is ServerConnections notified. The step
 * numbers affect only the caption.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using OBREZA.JobServer.Model;

namespace OBREZA.JobServer.Manager.App.Forms
{
    /// <summary>
    /// Where the server sends the mails that jobs ask for on success, warning or failure. It can
    /// be one step of several (the caption then says which).
    /// </summary>
    public class dlgNotificationSettings : DialogBase
    {
        private readonly TextBox txtServer;

        private readonly NumericUpDown numPort;

        private readonly CheckBox chkSsl;

        private readonly TextBox txtFrom;

        private readonly TextBox txtTo;

        public dlgNotificationSettings(OBREZA.JobServer.Api.JobServer jobServer, int step, int stepCount)
            : base(jobServer)
        {
            // With step 2 and stepCount 3 the caption ends in " (step 2 of 3)"; with a single step
            // nothing is added.
            Text = "Notification Settings for " + _serverInfo.RootName + (stepCount > 1 ? $" (step {step} of {stepCount})" : "");
            AddLabel("Mail (SMTP) server:", 12, 18);
            txtServer = AddTextBox("txtServer", 150, 15, 200);
            AddLabel("Port:", 362, 18);
            // Shows 25 until the loaded settings replace it.
            numPort = new NumericUpDown { Name = "numPort", Location = new Point(400, 15), Width = 68, Minimum = 1, Maximum = 65535, Value = 25 };
            Controls.Add(numPort);
            chkSsl = new CheckBox { Name = "chkSsl", Text = "Use SSL", Location = new Point(150, 45), AutoSize = true };
            Controls.Add(chkSsl);
            AddLabel("From address:", 12, 78);
            txtFrom = AddTextBox("txtFrom", 150, 75, 318);
            AddLabel("Send to:", 12, 108);
            txtTo = AddTextBox("txtTo", 150, 105, 318);
            AddLabel("Separate addresses with \";\". Without a server no mail is sent.", 12, 138);
            SetClientSize(480, 210);

            try
            {
                var settings = _jobServer.GetNotificationSettings();
                txtServer.Text = settings.SmtpServer;
                // NumericUpDown.Value throws outside Minimum..Maximum, so the stored port is
                // clamped first; a stored 0 shows as 1 and 70000 as 65535.
                numPort.Value = settings.SmtpPort.Clamp((int)numPort.Minimum, (int)numPort.Maximum);
                chkSsl.Checked = settings.UseSsl;
                txtFrom.Text = settings.FromAddress;
                txtTo.Text = settings.ToAddresses;
            }
            catch (Exception ex)
            {
                if (!ex.Handle(this, ExAction.Load)) throw;
                // Checked in DialogBase's OnLoad, which then closes the dialog.
                OkToShow = false;
            }
        }

        public override string FormEntityCaption => "Notification Settings";

        /// <summary>
        /// With a server, the sender and every recipient must look like mail addresses.
        /// </summary>
        protected override bool Accept()
        {
            var to = txtTo.Text.Split(';').Select(x => x.Trim()).Where(x => x.Length > 0).ToList();
            // Checked only when a server is entered, and only for an "@" in each address. With a
            // blank server, any sender and recipients are saved as they are.
            if (txtServer.Text.Trim().Length > 0 && (!txtFrom.Text.Contains("@") || to.Count == 0 || to.Any(x => !x.Contains("@"))))
            {
                Utils.ShowError("Enter the sender's mail address and at least one recipient's.", Text);
                return false;
            }
            try
            {
                // Recipients are stored re-joined with "; ", so "a@x;b@y " is saved as "a@x; b@y".
                _jobServer.SaveNotificationSettings(new NotificationSettingsDto
                {
                    SmtpServer = txtServer.Text.Trim(),
                    SmtpPort = (int)numPort.Value,
                    UseSsl = chkSsl.Checked,
                    FromAddress = txtFrom.Text.Trim(),
                    ToAddresses = string.Join("; ", to)
                });
                // Reached only when the save returned without an exception.
                Program.ServerConnections.Updated(_jobServer);
                return true;
            }
            catch (Exception ex)
            {
                if (!ex.Handle(this, ExAction.Save)) throw;
                return false;
            }
        }
    }
}
