/*
 * Prefills the group's current caption. On OK it sends the group's id with the text as typed to
 * Groups.Rename, then notifies ServerConnections. Errors go through Handle, named by the old
 * caption, and keep the dialog open.
 */
using System;
using System.Windows.Forms;
using OBREZA.JobServer.Model;

namespace OBREZA.JobServer.Manager.App.Forms
{
    /// <summary>
    /// Renames a group on the server; the server refuses a blank name or one in use.
    /// </summary>
    public class dlgRenameGroup : DialogBase
    {
        private readonly GroupDtoForView _group;

        private readonly TextBox txtName;

        public dlgRenameGroup(OBREZA.JobServer.Api.JobServer jobServer, GroupDtoForView group)
            : base(jobServer)
        {
            // Kept for its id, which the rename uses, and its caption, which names the group in
            // error messages even after the text is edited.
            _group = group;
            Text = "Rename Group";
            AddLabel("New name of the group \"" + group.Caption + "\":", 12, 15);
            txtName = AddTextBox("txtName", 12, 40, 316);
            // Prefilled, so OK without changes sends the current name again and the server
            // decides.
            txtName.Text = group.Caption;
            SetClientSize(340, 120);
        }

        public override string FormEntityCaption => "Group";

        protected override bool Accept()
        {
            try
            {
                _jobServer.Groups.Rename(_group.Id, txtName.Text);
                Program.ServerConnections.Updated(_jobServer);
                return true;
            }
            catch (Exception ex)
            {
                // Rethrows when Handle did not report the error, i.e. off the UI thread.
                if (!ex.Handle(this, ExAction.Rename, null, _group.Caption)) throw;
                return false;
            }
        }
    }
}
