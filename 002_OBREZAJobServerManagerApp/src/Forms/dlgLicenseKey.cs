/*
 * Shows the current limit from the server info that FormBase cached. On OK it sends the trimmed
 * key to the server. Only if that returns does it re-read the server info and notify
 * ServerConnections of the change. A blank key is refused locally, and any exception from the
 * server goes through Handle, which keeps the dialog open.
 */
using System;
using System.Windows.Forms;

namespace OBREZA.JobServer.Manager.App.Forms
{
    /// <summary>
    /// Sends a licence key to the server; the server decides whether it is valid.
    /// </summary>
    public class dlgLicenseKey : DialogBase
    {
        private readonly TextBox txtKey;

        public dlgLicenseKey(OBREZA.JobServer.Api.JobServer jobServer)
            : base(jobServer)
        {
            // _serverInfo is used without a null check, so the dialog needs a non-null, connected
            // jobServer; FormBase fills _serverInfo only in that case.
            Text = "License Key for " + _serverInfo.RootName;
            AddLabel(_serverInfo.MaxActiveJobDefinitions.HasValue
                ? "The current license allows at most " + _serverInfo.MaxActiveJobDefinitions + " enabled jobs."
                : "The current license sets no limit on enabled jobs.", 12, 15);
            AddLabel("License key:", 12, 45);
            txtKey = AddTextBox("txtKey", 12, 70, 416);
            SetClientSize(440, 150);
        }

        public override string FormEntityCaption => "License Key";

        protected override bool Accept()
        {
            var key = txtKey.Text.Trim();
            if (key.Length == 0)
            {
                Utils.ShowError("Enter the license key.", Text);
                return false;
            }
            try
            {
                _jobServer.SetLicenseKey(key);
                // Runs only after SetLicenseKey returned, so a rejected key leaves the cached info
                // and the other windows as they were.
                Program.ServerConnections.GetServerInfo(_jobServer, true);
                Program.ServerConnections.Updated(_jobServer);
                Utils.ShowInfo("The license key was accepted.", Text);
                return true;
            }
            catch (Exception ex)
            {
                // Handle returns false off the UI thread, and the exception is then rethrown.
                if (!ex.Handle(this, ExAction.Save)) throw;
                return false;
            }
        }
    }
}
