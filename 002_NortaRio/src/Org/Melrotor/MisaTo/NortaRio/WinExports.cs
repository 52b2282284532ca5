/*
 * Wraps the three user32 message-pump calls so that a modal wait loop runs both on Windows and on
 * Mono elsewhere. On Win32NT the calls go straight to user32. On other platforms GetMessage pumps
 * Windows Forms events, sleeps 10 ms and returns true with a zeroed message, so the caller's loop
 * ends only by its own condition. There TranslateMessage and DispatchMessage do nothing and return
 * false and IntPtr.Zero.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace Org.Melrotor.MisaTo.NortaRio
{
    /// <summary>
    /// The user32 message calls of a modal wait. Where user32 does not exist (Mono on Linux),
    /// GetMessage lets Windows Forms handle the waiting events and answers an empty message.
    /// </summary>
    public static class WinExports
    {
        [StructLayout(LayoutKind.Sequential)]
        public struct NativeMessage
        {
            public IntPtr handle;
            public uint msg;
            public IntPtr wParam;
            public IntPtr lParam;
            public uint time;
            public Point p;
        }

        public enum WM : uint { PAINT = 0x000F, QUIT = 0x0012, TIMER = 0x0113 }

        /// <summary>
        /// Only Win32NT takes the native path; Unix or any other platform value uses the managed
        /// one.
        /// </summary>
        private static readonly bool windows = Environment.OSVersion.Platform == PlatformID.Win32NT;

        [DllImport("user32.dll", EntryPoint = "GetMessage")]
        private static extern int NativeGetMessage(out NativeMessage msg, IntPtr hWnd, uint min, uint max);
        [DllImport("user32.dll", EntryPoint = "TranslateMessage")]
        private static extern bool NativeTranslateMessage(ref NativeMessage msg);
        [DllImport("user32.dll", EntryPoint = "DispatchMessage")]
        private static extern IntPtr NativeDispatchMessage(ref NativeMessage msg);

        public static bool GetMessage(out NativeMessage msg, IntPtr hWnd, uint min, uint max)
        {
            if (windows) return NativeGetMessage(out msg, hWnd, min, max) != 0;
            Application.DoEvents();
            // The sleep spaces out the event checks, so the loop does not run flat out between
            // them.
            Thread.Sleep(10);
            msg = new NativeMessage();
            return true;
        }

        public static bool TranslateMessage(ref NativeMessage msg)
        {
            return windows && NativeTranslateMessage(ref msg);
        }

        public static IntPtr DispatchMessage(ref NativeMessage msg)
        {
            return windows ? NativeDispatchMessage(ref msg) : IntPtr.Zero;
        }
    }
}
