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
        /// The scroll position of a tree (Y counts the visible nodes above its top node, X is 0)
        /// or of a scrollable control.
        /// </summary>
        public static Point GetWindowScrollPosition(IntPtr hWnd)
        {
            switch (Control.FromHandle(hWnd))
            {
                case TreeView tree:
                    var y = 0;
                    for (var node = tree.Nodes.Count > 0 ? tree.Nodes[0] : null; node != null && node != tree.TopNode; node = node.NextVisibleNode)
                    {
                        y++;
                    }
                    return new Point(0, tree.TopNode == null ? 0 : y);
                case ScrollableControl scrollable:
                    return new Point(-scrollable.AutoScrollPosition.X, -scrollable.AutoScrollPosition.Y);
                default:
                    return Point.Empty;
            }
        }

        /// <summary>
        /// Scrolls back to a position taken by GetWindowScrollPosition; with redraw the control
        /// is repainted at once.
        /// </summary>
        public static void SetWindowScrollPosition(IntPtr hWnd, Point position, bool redraw)
        {
            var control = Control.FromHandle(hWnd);
            switch (control)
            {
                case TreeView tree:
                    var node = tree.Nodes.Count > 0 ? tree.Nodes[0] : null;
                    for (var y = 0; y < position.Y && node?.NextVisibleNode != null; y++)
                    {
                        node = node.NextVisibleNode;
                    }
                    if (node != null)
                    {
                        tree.TopNode = node;
                    }
                    break;
                case ScrollableControl scrollable:
                    scrollable.AutoScrollPosition = position;
                    break;
            }
            if (redraw)
            {
                control?.Refresh();
            }
        }
    }
}
