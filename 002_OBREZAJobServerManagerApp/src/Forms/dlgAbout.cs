/*
 * Builds an information-only dialog with four labels 25 pixels apart: a title, the app version,
 * the runtime and the operating system, and a single OK button.
 */
using System;
using System.Windows.Forms;

namespace OBREZA.JobServer.Manager.App.Forms
{
    /// <summary>
    /// The program's name and version and what it runs on.
    /// </summary>
    public class dlgAbout : DialogBase
    {
        public dlgAbout()
            : base(null)
        {
            // Falls back to Application.ProductName when there is no main window or its
            // WindowTitle is null.
            var title = Program.ServerConnections.frmMain?.WindowTitle ?? Application.ProductName;
            Text = "About";
            AddLabel(title, 12, 15);
            AddLabel("Version " + Utils.AppVersion, 12, 40);
            // Mono is detected by whether the type Mono.Runtime can be loaded.
            AddLabel("Runtime: " + (Type.GetType("Mono.Runtime") != null ? "Mono" : ".NET Framework") + " " + Environment.Version, 12, 65);
            AddLabel("System: " + Environment.OSVersion, 12, 90);
            // Must come before ShowOkOnly, which moves OK to the Cancel position computed here
            // (400 - 90 - 12 = 298).
            SetClientSize(400, 165);
            ShowOkOnly();
        }

        public override string FormEntityCaption => "About";
    }
}
