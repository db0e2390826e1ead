using System.Windows.Forms;

namespace OBREZA.JobServer.Manager.App.Forms
{
    /// <summary>
    /// The diagnostics window of the main window's (hidden) diagnostics button.
    /// </summary>
    public class frmTestMenu : Form
    {
        public frmTestMenu()
        {
            Text = "Diagnostics";
        }
    }
}
