using System;
using System.Windows.Forms;

namespace OBREZA.JobServer.Manager.App.Forms
{
    /// <summary>
    /// Asks for a job server's name and connects to it. On OK, JobServer (FormBase's) is the open
    /// connection and ServerInfoEx its info; the name is offered again next time.
    /// </summary>
    public class dlgConnect : DialogBase
    {
        private class MySettings : WindowSettings
        {
            public MySettings(Form f, string subkey) : base(f, subkey)
            {
            }

            public string Server { get; set; }

            public override void Read()
            {
                base.Read();
                Server = GetString("Server");
            }

            public override void Write()
            {
                base.Write();
                Set("Server", Server);
            }
        }

        private readonly MySettings _settings;

        private readonly TextBox txtServer;

        public dlgConnect()
            : base(null)
        {
            Text = "Connect to Job Server";
            AddLabel("Job server name or address:", 12, 15);
            txtServer = AddTextBox("txtServer", 12, 40, 316);
            btnOk.Text = "Connect";
            SetClientSize(340, 120);

            _settings = new MySettings(this, "dlgConnect");
            _settings.Read();
            txtServer.Text = _settings.Server ?? "localhost";
        }

        public override string FormEntityCaption => "Job Server";

        public ServerInfoEx ServerInfoEx { get; private set; }

        /// <summary>
        /// Whether the dialog still had the focus when it closed, as it has when closed from the
        /// keyboard or with its buttons.
        /// </summary>
        public bool HadFocusWhenClosed { get; private set; }

        protected override bool Accept()
        {
            var name = txtServer.Text.Trim();
            if (name.Length == 0)
            {
                Utils.ShowError("Enter the name or address of the job server.", "Connect");
                return false;
            }
            try
            {
                Program.BeginWait();
                var jobServer = new OBREZA.JobServer.Api.JobServer(name);
                ServerInfoEx = new ServerInfoEx(jobServer.GetInfo(), name);
                _jobServer = jobServer;
                _settings.Server = name;
                _settings.Write();
                return true;
            }
            catch (Exception ex)
            {
                if (!ex.Handle(this, ExAction.Connect, "Job Server", name)) throw;
                txtServer.SelectAll();
                txtServer.Focus();
                return false;
            }
            finally
            {
                Program.EndWait();
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            HadFocusWhenClosed = ContainsFocus || ActiveForm == this;
            base.OnFormClosing(e);
        }
    }
}
