using System;
using System.Drawing;
using System.Windows.Forms;

namespace OBREZA.Core.UI.WinForms
{
    /// <summary>
    /// Window operations done through WinForms' own members, so they work on Windows and under
    /// Mono alike.
    /// </summary>
    public static class Win32Api
    {
        /// <summary>
        /// Restores the window if it is minimized and makes it the active window.
        /// </summary>
        public static void BringToFront(IntPtr hWnd)
        {
            if (Control.FromHandle(hWnd) is Form form)
            {
                if (form.WindowState == FormWindowState.Minimized)
                {
                    form.WindowState = FormWindowState.Normal;
                }
                form.Show();
                form.BringToFront();
                form.Activate();
            }
        }

        /// <summary>
        /// The scroll position of a tree: Y counts the visible nodes above its top node, X is 0.
        /// </summary>
        public static Point GetWindowScrollPosition(IntPtr hWnd)
        {
            var y = 0;
            if (Control.FromHandle(hWnd) is TreeView tree && tree.TopNode != null)
            {
                for (var node = tree.Nodes[0]; node != null && node != tree.TopNode; node = node.NextVisibleNode)
                {
                    y++;
                }
            }
            return new Point(0, y);
        }

        /// <summary>
        /// Scrolls a tree back to a position taken by GetWindowScrollPosition; with redraw the
        /// tree is repainted at once.
        /// </summary>
        public static void SetWindowScrollPosition(IntPtr hWnd, Point position, bool redraw)
        {
            if (Control.FromHandle(hWnd) is TreeView tree && tree.Nodes.Count > 0)
            {
                var node = tree.Nodes[0];
                for (var y = 0; y < position.Y && node.NextVisibleNode != null; y++)
                {
                    node = node.NextVisibleNode;
                }
                tree.TopNode = node;
                if (redraw)
                {
                    tree.Refresh();
                }
            }
        }
    }
}
