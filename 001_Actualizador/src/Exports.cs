/*
 * Wraps a few user32 and kernel32 calls, plus libc's chmod, behind public methods that first test
 * one flag computed when the type loads. On Windows each wrapper forwards to the native call;
 * elsewhere it returns a neutral value (a zero handle, 0, -1 or false) without calling it. Callers
 * must read false or zero as "nothing was done" and not as a native failure code.
 */
using System;
using System.Runtime.InteropServices;

namespace Actualizador
{
	/// <summary>
	/// The Windows calls of the updater (user32/kernel32). Where the platform lacks them
	/// (Mono off Windows) each call is skipped; chmod gives a downloaded installer its run bit there.
	/// </summary>
	internal static class Exports
	{
		public enum MenuFlags : uint { MF_BYPOSITION = 0x400 }
		public enum UacMessages { WM_INITMENUPOPUP = 0x117, WM_NCLBUTTONDOWN = 0xA1, WM_SYSCOMMAND = 0x112 }
		public enum MoveFileFlags { MOVEFILE_DELAY_UNTIL_REBOOT = 0x4 }

		/// <summary>
		/// Read once. Mono off Windows reports a Unix platform here, so every wrapper takes its
		/// fallback branch.
		/// </summary>
		private static readonly bool windows = Environment.OSVersion.Platform == PlatformID.Win32NT;

		[DllImport("user32.dll", EntryPoint = "GetSystemMenu")] private static extern IntPtr user32GetSystemMenu(IntPtr hWnd, bool bRevert);
		[DllImport("user32.dll", EntryPoint = "GetMenuItemCount")] private static extern int user32GetMenuItemCount(IntPtr hMenu);
		[DllImport("user32.dll", EntryPoint = "RemoveMenu")] private static extern bool user32RemoveMenu(IntPtr hMenu, int uPosition, uint uFlags);
		[DllImport("user32.dll", EntryPoint = "EnableMenuItem")] private static extern int user32EnableMenuItem(IntPtr hMenu, int uIDEnableItem, int uEnable);
		[DllImport("user32.dll", EntryPoint = "SetForegroundWindow")] private static extern bool user32SetForegroundWindow(int hWnd);
		[DllImport("kernel32.dll", EntryPoint = "MoveFileEx", CharSet = CharSet.Unicode)] private static extern bool kernel32MoveFileEx(string lpExistingFileName, string lpNewFileName, MoveFileFlags dwFlags);
		[DllImport("libc", EntryPoint = "chmod")] private static extern int libcChmod(string path, uint mode);

		/// <summary>
		/// P/Invoke binds the native library on the first call, so a skipped call never loads
		/// user32 or kernel32 where they do not exist.
		/// </summary>
		public static IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert) { return windows ? user32GetSystemMenu(hWnd, bRevert) : IntPtr.Zero; }
		public static int GetMenuItemCount(IntPtr hMenu) { return windows ? user32GetMenuItemCount(hMenu) : 0; }
		/// <summary>
		/// &amp;&amp; stops before the native call, so RemoveMenu returns false off Windows.
		/// </summary>
		public static bool RemoveMenu(IntPtr hMenu, int uPosition, uint uFlags) { return windows && user32RemoveMenu(hMenu, uPosition, uFlags); }
		/// <summary>
		/// -1 stands in for the native result off Windows.
		/// </summary>
		public static int EnableMenuItem(IntPtr hMenu, int uIDEnableItem, int uEnable) { return windows ? user32EnableMenuItem(hMenu, uIDEnableItem, uEnable) : -1; }
		public static bool SetForegroundWindow(int hWnd) { return windows && user32SetForegroundWindow(hWnd); }
		public static bool MoveFileEx(string lpExistingFileName, string lpNewFileName, MoveFileFlags dwFlags) { return windows && kernel32MoveFileEx(lpExistingFileName, lpNewFileName, dwFlags); }

		/// <summary>rwxr-xr-x on a downloaded file, so it can be started; Windows needs no run bit.</summary>
		public static void SetExecutable(string path)
		{
			// 0x1ED is octal 755, the rwxr-xr-x of the summary. The result of chmod is not
			// checked.
			if (!windows)
				libcChmod(path, 0x1ED);
		}
	}
}
