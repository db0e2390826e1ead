using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using OBREZA.JobServer.Abstract;

namespace OBREZA.JobServer.Manager.App
{
    /// <summary>
    /// Extension methods shared by the console's windows.
    /// </summary>
    public static class UiExtensions
    {
        /// <summary>
        /// The shared exception handler. It reports the error for the form and returns true when
        /// it did; false means the caller must rethrow. A lock held by someone else goes to the
        /// form's OnEntityError. A server that can no longer be reached is disconnected, with its
        /// windows. Any other error counts as fatal for the form. Called off the UI thread it
        /// leaves the exception to the caller.
        /// </summary>
        public static bool Handle(this Exception ex, FormBase form, ExAction action, string type = null, string name = null)
        {
            if (form == null || form.InvokeRequired)
            {
                return false;
            }
            while ((ex is AggregateException || ex is TargetInvocationException) && ex.InnerException != null)
            {
                ex = ex.InnerException;
            }
            if (ex is ConflictException ce)
            {
                form.OnEntityError(ce, action, type, name);
                return true;
            }

            var what = (type ?? form.FormEntityCaption) + (string.IsNullOrWhiteSpace(name) ? "" : " \"" + name + "\"");
            var msg = ("Unable to " + action.Text(false) + " " + what).Trim() + "." + Environment.NewLine + Environment.NewLine + ex.Message;
            if (ex is ApiConnectionException)
            {
                form.EncounteredAuthOrConnectError = true;
                Utils.ShowError(msg, form.ErrorTitle(action, type));
                var js = form.JobServer;
                var main = Program.ServerConnections.frmMain;
                if (js != null && main != null)
                {
                    // Deferred, so the form that is still handling the error is not closed under it.
                    main.BeginInvoke(new Action(() => Program.ServerConnections.ServerWasUnexpectedlyDisconnected(js)));
                }
                return true;
            }
            form.EncounteredFatalError = true;
            Utils.ShowError(msg, form.ErrorTitle(action, type));
            return true;
        }

        /// <summary>
        /// The action's name for titles ("Enable/Disable") and its verb for sentences ("enable or
        /// disable", "connect to").
        /// </summary>
        public static string Text(this ExAction action, bool title)
        {
            switch (action)
            {
                case ExAction.EnableDisable:
                    return title ? "Enable/Disable" : "enable or disable";
                case ExAction.Connect:
                    return title ? "Connect" : "connect to";
                default:
                    return title ? action.ToString() : action.ToString().ToLower();
            }
        }

        /// <summary>
        /// Runs the action bound to the key and marks the key handled, so a form with KeyPreview
        /// and its grid do not both act. Enter runs onEnter, or editAction when there is none; F2
        /// runs editAction; Ctrl+Up and Ctrl+Down move.
        /// </summary>
        public static void ProcessKey(this KeyEventArgs e, Action onEnter = null, Action editAction = null,
            Action deleteAction = null, Action insertAction = null, Action spaceAction = null,
            Action moveUpAction = null, Action moveDownAction = null, Action f1 = null, Action f10 = null)
        {
            Action action = null;
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    action = onEnter ?? editAction;
                    break;
                case Keys.F2:
                    action = editAction;
                    break;
                case Keys.Delete:
                    action = deleteAction;
                    break;
                case Keys.Insert:
                    action = insertAction;
                    break;
                case Keys.Space:
                    action = spaceAction;
                    break;
                case Keys.Up:
                    action = e.Control ? moveUpAction : null;
                    break;
                case Keys.Down:
                    action = e.Control ? moveDownAction : null;
                    break;
                case Keys.F1:
                    action = f1;
                    break;
                case Keys.F10:
                    action = f10;
                    break;
            }
            if (action != null)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                action();
            }
        }

        public static int Clamp(this int value, int min, int max)
        {
            return Math.Max(min, Math.Min(max, value));
        }

        /// <summary>
        /// Minutes east of UTC as "GMT+1", "GMT-5" or "GMT+5:30".
        /// </summary>
        public static string FormatTimeZoneOffset(this int offset)
        {
            var abs = Math.Abs(offset);
            return "GMT" + (offset < 0 ? "-" : "+") + (abs / 60) + (abs % 60 == 0 ? "" : ":" + (abs % 60).ToString("00"));
        }

        /// <summary>
        /// Scales the red, green and blue parts by factor (0.9 gives a colour 10% darker).
        /// </summary>
        public static Color Darken(this Color color, float factor)
        {
            return Color.FromArgb(color.A, (int)(color.R * factor), (int)(color.G * factor), (int)(color.B * factor));
        }
    }
}
