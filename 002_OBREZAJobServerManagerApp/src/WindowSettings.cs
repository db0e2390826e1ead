using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;

namespace OBREZA.JobServer.Manager.App
{
    /// <summary>
    /// A window's saved settings, one registry key per window under
    /// HKCU\Software\OBREZA\JobServer\Manager\WindowSettings\&lt;subkey&gt;. The base keeps the
    /// window's placement; each form's MySettings adds its own values through Get and Set.
    /// </summary>
    public class WindowSettings
    {
        public const string RegistryPath = @"Software\OBREZA\JobServer\Manager\WindowSettings";

        private readonly Form _form;

        private readonly string _keyPath;

        /// <summary>
        /// Needs no window handle, so it can be made before or after InitializeComponent.
        /// </summary>
        public WindowSettings(Form form, string subkey)
        {
            _form = form;
            _keyPath = RegistryPath + "\\" + subkey;
        }

        #region Placement

        public int Left { get; set; }

        public int Top { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public int WindowState { get; set; }

        #endregion

        public virtual void Read()
        {
            Left = GetInt("Left", int.MinValue);
            Top = GetInt("Top", int.MinValue);
            Width = GetInt("Width", -1);
            Height = GetInt("Height", -1);
            WindowState = GetInt("WindowState", (int)FormWindowState.Normal);
        }

        public virtual void Write()
        {
            Set("Left", Left);
            Set("Top", Top);
            Set("Width", Width);
            Set("Height", Height);
            Set("WindowState", WindowState);
        }

        /// <summary>
        /// Reads the settings and puts the window back where it was. With keepOnScreen, a window
        /// that would lie outside every screen keeps the position it was given.
        /// </summary>
        public void OnLoad(bool restoreLocation, bool restoreSize, bool restoreState, bool keepOnScreen)
        {
            Read();
            var bounds = _form.Bounds;
            if (restoreSize && Width > 0 && Height > 0)
            {
                bounds.Size = new Size(Width, Height);
            }
            if (restoreLocation && Left != int.MinValue && Top != int.MinValue)
            {
                bounds.Location = new Point(Left, Top);
            }
            if (!keepOnScreen || Screen.AllScreens.Any(s => s.WorkingArea.IntersectsWith(bounds)))
            {
                _form.StartPosition = FormStartPosition.Manual;
                _form.Bounds = bounds;
            }
            if (restoreState && WindowState == (int)FormWindowState.Maximized)
            {
                _form.WindowState = FormWindowState.Maximized;
            }
        }

        /// <summary>
        /// Takes the window's placement (its normal bounds when maximized) and writes everything.
        /// </summary>
        public void OnClosing()
        {
            var bounds = _form.WindowState == FormWindowState.Normal ? _form.Bounds : _form.RestoreBounds;
            Left = bounds.Left;
            Top = bounds.Top;
            Width = bounds.Width;
            Height = bounds.Height;
            WindowState = (int)(_form.WindowState == FormWindowState.Maximized ? FormWindowState.Maximized : FormWindowState.Normal);
            Write();
        }

        #region Registry access

        private object GetValue(string name)
        {
            using (var key = Registry.CurrentUser.OpenSubKey(_keyPath))
            {
                return key?.GetValue(name);
            }
        }

        protected int GetInt(string name, int defaultValue)
        {
            return GetValue(name) is int i ? i : defaultValue;
        }

        protected long GetLong(string name, long defaultValue)
        {
            return GetValue(name) is long l ? l : defaultValue;
        }

        /// <summary>
        /// Null when the value was never written.
        /// </summary>
        protected string GetString(string name, string defaultValue = null)
        {
            return GetValue(name) as string ?? defaultValue;
        }

        private void SetValue(string name, object value, RegistryValueKind kind)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(_keyPath))
            {
                if (value == null)
                {
                    key.DeleteValue(name, false);
                }
                else
                {
                    key.SetValue(name, value, kind);
                }
            }
        }

        protected void Set(string name, int value)
        {
            SetValue(name, value, RegistryValueKind.DWord);
        }

        protected void Set(string name, long value)
        {
            SetValue(name, value, RegistryValueKind.QWord);
        }

        /// <summary>
        /// Null removes the value.
        /// </summary>
        protected void Set(string name, string value)
        {
            SetValue(name, value, RegistryValueKind.String);
        }

        #endregion
    }
}
