using System;
using System.Runtime.InteropServices;

namespace OBREZA.Core.UI.WinForms
{
    /// <summary>
    /// The drag image of the common controls (comctl32): a translucent picture of the dragged
    /// item that follows the pointer. Elsewhere than on Windows there is no such image, and each
    /// call does nothing and reports success, so dragging still works without it.
    /// </summary>
    public static class DragHelper
    {
        private static readonly bool HasCommonControls = Environment.OSVersion.Platform == PlatformID.Win32NT;

        public static bool ImageList_BeginDrag(IntPtr himlTrack, int iTrack, int dxHotspot, int dyHotspot)
        {
            return !HasCommonControls || NativeMethods.ImageList_BeginDrag(himlTrack, iTrack, dxHotspot, dyHotspot);
        }

        public static void ImageList_EndDrag()
        {
            if (HasCommonControls) NativeMethods.ImageList_EndDrag();
        }

        public static bool ImageList_DragMove(int x, int y)
        {
            return !HasCommonControls || NativeMethods.ImageList_DragMove(x, y);
        }

        public static bool ImageList_DragShowNolock(bool fShow)
        {
            return !HasCommonControls || NativeMethods.ImageList_DragShowNolock(fShow);
        }

        public static bool ImageList_DragEnter(IntPtr hwndLock, int x, int y)
        {
            return !HasCommonControls || NativeMethods.ImageList_DragEnter(hwndLock, x, y);
        }

        public static bool ImageList_DragLeave(IntPtr hwndLock)
        {
            return !HasCommonControls || NativeMethods.ImageList_DragLeave(hwndLock);
        }

        private static class NativeMethods
        {
            [DllImport("comctl32.dll")]
            public static extern bool ImageList_BeginDrag(IntPtr himlTrack, int iTrack, int dxHotspot, int dyHotspot);

            [DllImport("comctl32.dll")]
            public static extern void ImageList_EndDrag();

            [DllImport("comctl32.dll")]
            public static extern bool ImageList_DragMove(int x, int y);

            [DllImport("comctl32.dll")]
            public static extern bool ImageList_DragShowNolock(bool fShow);

            [DllImport("comctl32.dll")]
            public static extern bool ImageList_DragEnter(IntPtr hwndLock, int x, int y);

            [DllImport("comctl32.dll")]
            public static extern bool ImageList_DragLeave(IntPtr hwndLock);
        }
    }
}
