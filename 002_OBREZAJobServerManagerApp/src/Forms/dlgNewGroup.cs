/*
 * On OK it passes the name exactly as typed to Groups.Add. When that returns it notifies
 * ServerConnections. Any exception is reported through Handle, and the dialog stays open with the
 * entered text.
 */
using System;
using System.Windows.Forms;

namespace OBREZA.JobServer.Manager.App.Forms
{
    /// <summary>
    /// Adds a group to the server; the server refuses a blank name or one in use.
    /// </summary>
    public class dlgNewGroup : DialogBase
    {
        private readonly TextBox txtName;

        public dlgNewGroup(OBREZA.JobServer.Api.JobServer jobServer)
            : base(jobServer)
        {
            Text = "New Group";
            AddLabel("Group name:", 12, 15);
            txtName = AddTextBox("txtName", 12, 40, 316);
            SetClientSize(340, 120);
        }

        public override string FormEntityCaption => "Group";

        protected override bool Accept()
        {
            try
            {
                // The untrimmed text is sent; the trimmed text is used only to name the group in
                // an error message.
                _jobServer.Groups.Add(txtName.Text);
                Program.ServerConnections.Updated(_jobServer);
                return true;
            }
            catch (Exception ex)
            {
                // Rethrows when Handle did not report the error, i.e. off the UI thread.
                if (!ex.Handle(this, ExAction.Add, null, txtName.Text.Trim())) throw;
                return false;
            }
        }
    }
}
