/*
 * Lays out six caption and value label pairs 22 pixels apart, then a one-line read-only message
 * box and a scrolling read-only details box below them. It sizes the dialog from the final row
 * position.
 */
using System.Drawing;
using System.Windows.Forms;
using OBREZA.JobServer.Model;

namespace OBREZA.JobServer.Manager.App.Forms
{
	/// <summary>
	/// Shows one log entry: where it came from, its message and its details text.
	/// </summary>
	public class dlgJobLogDetails : DialogBase
	{
		public override string FormEntityCaption => "Log Details";

		public dlgJobLogDetails(Api.JobServer js, LogDtoForView entry, string details)
			: base(js)
		{
			WindowTitle = "Log Entry";
			var fields = new[]
			{
				("Date", entry.EntryDate.ToString("yyyy-MM-dd HH:mm:ss")), ("Level", entry.Level.ToString()), ("Type", entry.EntryType.ToString()),
				("Job", entry.DefinitionName), ("Step", entry.StepName), ("Module", entry.ModuleName)
			};
			var y = 12;
			// After the six rows, y is 12 + 6 × 22 = 144, so the message box sits at 150 and the
			// details box at 180.
			foreach (var (caption, value) in fields)
			{
				AddLabel(caption, 12, y);
				// A null value becomes an empty label; the value label is named after its caption,
				// e.g. "lblDate".
				AddLabel(value ?? string.Empty, 80, y).Name = "lbl" + caption;
				y += 22;
			}

			var txtMessage = AddTextBox("txtMessage", 12, y + 6, 576);
			txtMessage.ReadOnly = true;
			txtMessage.Text = entry.Message;
			var txtDetails = AddTextBox("txtDetails", 12, y + 36, 576);
			txtDetails.Multiline = true;
			txtDetails.ReadOnly = true;
			txtDetails.ScrollBars = ScrollBars.Both;
			txtDetails.WordWrap = false;
			txtDetails.Font = new Font("Consolas", 9F);
			txtDetails.Height = 200;
			// CRLF is first collapsed to LF, then every LF is expanded to CRLF, so text with bare
			// LFs shows its line breaks and existing CRLFs are not doubled.
			txtDetails.Text = (details ?? string.Empty).Replace("\r\n", "\n").Replace("\n", "\r\n");
			// The details box ends at y + 236, which leaves room below it for the 28-pixel buttons
			// and their 12-pixel margin.
			SetClientSize(600, y + 290);
			ShowOkOnly();
		}
	}
}
