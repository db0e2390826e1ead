using System;
using System.Drawing;
using System.Windows.Forms;

namespace OBREZA.JobServer.Manager.App.Forms
{
    /// <summary>
    /// A fixed-size dialog with OK and Cancel at the bottom right. OK closes the dialog only
    /// when Accept returns true.
    /// </summary>
    public abstract class DialogBase : FormBase
    {
        protected readonly Button btnOk = new Button();

        protected readonly Button btnCancel = new Button();

        protected DialogBase(OBREZA.JobServer.Api.JobServer jobServer)
            : base(jobServer)
        {
            Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;

            btnOk.Name = "btnOk";
            btnOk.Text = "OK";
            btnOk.Size = new Size(90, 28);
            btnOk.Click += (sender, e) =>
            {
                if (Accept())
                {
                    DialogResult = OkResult;
                }
            };
            btnCancel.Name = "btnCancel";
            btnCancel.Text = "Cancel";
            btnCancel.Size = new Size(90, 28);
            btnCancel.DialogResult = DialogResult.Cancel;
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            Controls.Add(btnOk);
            Controls.Add(btnCancel);
        }

        /// <summary>
        /// What the dialog returns when OK is accepted.
        /// </summary>
        protected DialogResult OkResult { get; set; } = DialogResult.OK;

        /// <summary>
        /// Sizes the dialog and puts the buttons at its bottom right.
        /// </summary>
        protected void SetClientSize(int width, int height)
        {
            ClientSize = new Size(width, height);
            // The buttons come last in the tab order, so the dialog opens in its first field.
            btnOk.TabIndex = Controls.Count;
            btnCancel.TabIndex = Controls.Count + 1;
            btnCancel.Location = new Point(width - btnCancel.Width - 12, height - btnCancel.Height - 12);
            btnOk.Location = new Point(btnCancel.Left - btnOk.Width - 8, btnCancel.Top);
        }

        /// <summary>
        /// For dialogs that only inform: OK alone, in Cancel's place, also answering Esc.
        /// </summary>
        protected void ShowOkOnly()
        {
            btnCancel.Visible = false;
            CancelButton = btnOk;
            btnOk.Left = btnCancel.Left;
        }

        protected Label AddLabel(string text, int x, int y, int width = 0)
        {
            var label = new Label { Text = text, Location = new Point(x, y), AutoSize = width == 0 };
            if (width > 0)
            {
                label.Size = new Size(width, 20);
            }
            Controls.Add(label);
            return label;
        }

        protected TextBox AddTextBox(string name, int x, int y, int width)
        {
            var textBox = new TextBox { Name = name, Location = new Point(x, y), Width = width };
            Controls.Add(textBox);
            return textBox;
        }

        /// <summary>
        /// A dialog whose data could not be read closes as soon as it is shown.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!OkToShow) Close();
        }

        /// <summary>
        /// Checks and carries out what the dialog is for; false keeps it open.
        /// </summary>
        protected virtual bool Accept()
        {
            return true;
        }
    }
}
