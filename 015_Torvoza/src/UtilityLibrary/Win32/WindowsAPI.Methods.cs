using System;
using System.Runtime.InteropServices;

namespace UtilityLibrary.Win32
{
	/// <summary>
	/// Native rectangle; the field order is the native order.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct RECT
	{
		public int left;
		public int top;
		public int right;
		public int bottom;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct POINT
	{
		public int x;
		public int y;
	}

	/// <summary>
	/// The user32 functions and callbacks the structures and MDIClientSupport use.
	/// </summary>
	public static class WindowsAPI
	{
		public const int GWL_STYLE = -16;
		public const int GWL_EXSTYLE = -20;
		public const int WS_BORDER = 0x00800000;
		public const int WS_EX_CLIENTEDGE = 0x00000200;

		/// <summary>
		/// Callback of the folder browse dialog (BROWSEINFO.lpfn).
		/// </summary>
		public delegate int BrowseCallbackProc(IntPtr hwnd, int uMsg, IntPtr lParam, IntPtr lpData);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, SetWindowPosFlags flags);
	}
}
