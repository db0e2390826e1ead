/*
 * Performs a synthetic left click at an absolute screen point through Win32 calls, then moves the
 * cursor back to where it was before the click.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace OBREZA.JobServer.Manager.App
{
    class ClickSimulator
    {
        [DllImport("user32.dll")]
        private static extern bool SetCursorPos(int X, int Y);
        [DllImport("user32.dll")]
        private static extern void mouse_event(uint dwFlags, uint dx, uint dy, uint dwData, UIntPtr dwExtraInfo);

        private const uint MOUSEEVENTF_LEFTDOWN = 0x02;
        private const uint MOUSEEVENTF_LEFTUP = 0x04;

        public static void ClickAt(int x, int y)
        {
            // Save the current mouse position
            var savedPos = Cursor.Position;

            // Move cursor to target
            SetCursorPos(x, y);

            // Perform left click
            mouse_event(MOUSEEVENTF_LEFTDOWN, (uint)x, (uint)y, 0, UIntPtr.Zero);
            // The up event must follow the down event to complete the click; neither flag includes
            // a move bit, so the click lands where SetCursorPos placed the cursor.
            mouse_event(MOUSEEVENTF_LEFTUP, (uint)x, (uint)y, 0, UIntPtr.Zero);

            // Restore cursor position
            SetCursorPos(savedPos.X, savedPos.Y);
        }
    }
}
