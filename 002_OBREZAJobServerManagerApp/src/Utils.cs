using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace OBREZA.JobServer.Manager.App
{
    /// <summary>
    /// Message boxes, version and file-name helpers, and copies through JSON.
    /// </summary>
    public static class Utils
    {
        private const string EventLogSource = "JobServer Manager";

        public static void ShowError(string message, string caption = null)
        {
            MessageBox.Show(message, caption ?? "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static void ShowWarning(string message, string caption = null)
        {
            MessageBox.Show(message, caption ?? "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        public static void ShowInfo(string message, string caption = null)
        {
            MessageBox.Show(message, caption ?? "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// True when the user answers Yes.
        /// </summary>
        public static bool AskYesNo(string message, string caption, MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1)
        {
            return MessageBox.Show(message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, defaultButton) == DialogResult.Yes;
        }

        /// <summary>
        /// A Yes/No question whose default answer is Yes only when defaultYes is true.
        /// </summary>
        public static bool UserConfirmed(string message, string caption, bool defaultYes)
        {
            return AskYesNo(message, caption, defaultYes ? MessageBoxDefaultButton.Button1 : MessageBoxDefaultButton.Button2);
        }

        /// <summary>
        /// Yes saves, No discards, Cancel keeps the window open. A null message asks the usual
        /// question.
        /// </summary>
        public static DialogResult AskToSaveChanges(string message, string caption)
        {
            return MessageBox.Show(message ?? "Do you want to save your changes?", caption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
        }

        /// <summary>
        /// Replaces every character that a file name may not hold, on this system or on Windows.
        /// </summary>
        public static string CleanFilename(string name, string replacement)
        {
            var invalid = Path.GetInvalidFileNameChars().Concat("\\/:*?\"<>|").ToArray();
            return string.Join(replacement, (name ?? "").Split(invalid));
        }

        public static string AppVersion => Assembly.GetExecutingAssembly().GetName().Version.ToString();

        /// <summary>
        /// Missing parts, and every part of a version that does not parse, read as 0.
        /// </summary>
        public static void ParseVersion(string version, out int major, out int minor, out int build, out int revision)
        {
            var parts = (version ?? "").Split('.').Select(x => int.TryParse(x, out var n) ? n : 0).Concat(new int[4]).ToArray();
            major = parts[0];
            minor = parts[1];
            build = parts[2];
            revision = parts[3];
        }

        /// <summary>
        /// A deep copy through JSON.
        /// </summary>
        public static T CopyObject<T>(T obj)
        {
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(obj));
        }

        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        /// <summary>
        /// Closes the form. Deferred, it closes once the current message is done, which is safe
        /// from the form's own event handlers; otherwise it closes at once.
        /// </summary>
        public static void CloseForm(this Form form, bool deferred = true)
        {
            if (form == null || form.IsDisposed)
            {
                return;
            }
            if (deferred && form.IsHandleCreated)
            {
                form.BeginInvoke(new Action(() =>
                {
                    if (!form.IsDisposed)
                    {
                        form.Close();
                    }
                }));
            }
            else
            {
                form.Close();
            }
        }

        /// <summary>
        /// Writes to the system's event log. A failure to log is ignored.
        /// </summary>
        public static void WriteToEventLog(string message, EventLogEntryType type)
        {
            try
            {
                EventLog.WriteEntry(EventLogSource, message, type);
            }
            catch
            {
                // Logging must never stop the window that reports the error.
            }
        }
    }
}
