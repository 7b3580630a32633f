/*
 * Sizes and places WPF windows, and hides a window from Alt+Tab by setting an extended Win32
 * style. ResizeToContent measures the content, then centers the window on the owner or the primary
 * screen. It uses MonitorHelper to keep the window's top-left corner inside the monitor under that
 * center.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Shell;

namespace AlbeLix.Helper {
	public class WindowHelper {

		enum GWL
		{
			ExStyle = -20
		}

		[Flags]
		enum WindowStyles : int
		{
			WS_EX_TOOLWINDOW = 0x00000080,
		}

		[DllImport("user32.dll")]
		static extern IntPtr GetWindowLong(IntPtr hWnd, int nIndex);

		[DllImport("user32.dll", SetLastError = true)]
		static extern IntPtr SetWindowLongPtr(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

		[DllImport("user32.dll", EntryPoint = "SetWindowLong", SetLastError = true)]
		private static extern int SetWindowLong32(IntPtr hWnd, int nIndex, int dwNewLong);

		[DllImport("kernel32.dll", EntryPoint = "SetLastError")]
		static extern void SetLastError(int dwErrorCode);

		public static void ResizeToContent(Window window, FrameworkElement content, bool windowHasTitlebar) {
			if (content == null || window == null)
				return;

			// The default center is the primary screen; an owner's center is used only for
			// CenterOwner with an owner set.
			var centerX = SystemParameters.PrimaryScreenWidth / 2;
			var centerY = SystemParameters.PrimaryScreenHeight / 2;
			if (window.WindowStartupLocation == WindowStartupLocation.CenterOwner && window.Owner != null) {
				centerX = window.Owner.Left + (window.Owner.Width / 2);
				centerY = window.Owner.Top + (window.Owner.Height / 2);
			}

			content.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
			// Measured with unlimited space to get the natural width, plus 2. Example: a desired
			// width of 398 gives 400, but a MaxWidth of 350 caps it at 350.
			window.Width = content.MaxWidth > 0 && content.MaxWidth < content.DesiredSize.Width + 2 ? content.MaxWidth : content.DesiredSize.Width + 2;

			// A second measure at the chosen width makes wrapping content report its height for
			// that width.
			content.Measure(new Size(window.Width, double.PositiveInfinity));

			if (windowHasTitlebar)
				window.Height = content.DesiredSize.Height + WindowChrome.GetWindowChrome(window).CaptionHeight;
			else
				window.Height = content.DesiredSize.Height;

			// Falls back to the monitor covering point (1,1) when the center lies on no monitor;
			// the method gives up if neither is found.
			var monitors = MonitorHelper.GetAllMonitors();
			var monitor = MonitorHelper.GetMonitorFromPoint(monitors, centerX, centerY);

			if (monitor == null)
				monitor = MonitorHelper.GetMonitorFromPoint(monitors, 1, 1);

			if (monitor == null)
				return;

			var left = centerX - (window.Width / 2);
			var top = centerY - (window.Height / 2);

			// Only the left and top edges are clamped, so the window never starts above or left of
			// the monitor; the right and bottom edges are not checked.
			window.Left = left > monitor.Left ? left : monitor.Left;
			window.Top = top > monitor.Top ? top : monitor.Top;
		}

		/// <Docs>see the following link http://stackoverflow.com/a/551847 </Docs>
		public static void RemoveWindowFromAltTab(Window window) {
			// Adds WS_EX_TOOLWINDOW to the extended style, keeping the other bits; tool windows do
			// not appear in Alt+Tab. The handle is zero until the window's native window exists.
			WindowInteropHelper wndHelper = new WindowInteropHelper(window);

			int exStyle = (int)GetWindowLong(wndHelper.Handle, (int)GWL.ExStyle);

			exStyle |= (int)WindowStyles.WS_EX_TOOLWINDOW;
			SetWindowLong(wndHelper.Handle, (int)GWL.ExStyle, (IntPtr)exStyle);
		}

		/// <summary>
		/// Calls SetWindowLong in 32-bit processes and SetWindowLongPtr in 64-bit ones. The last
		/// error is cleared first, because a zero return can also be a valid previous value. It
		/// throws only when the result is zero and an error was recorded.
		/// </summary>
		private static IntPtr SetWindowLong(IntPtr hWnd, int nIndex, IntPtr dwNewLong)
		{
			int error = 0;
			IntPtr result = IntPtr.Zero;

			SetLastError(0);

			if (IntPtr.Size == 4)
			{
				int tempResult = SetWindowLong32(hWnd, nIndex, IntPtrToInt32(dwNewLong));
				error = Marshal.GetLastWin32Error();
				result = new IntPtr(tempResult);
			}
			else
			{
				result = SetWindowLongPtr(hWnd, nIndex, dwNewLong);
				error = Marshal.GetLastWin32Error();
			}

			if ((result == IntPtr.Zero) && (error != 0))
			{
				throw new System.ComponentModel.Win32Exception(error);
			}

			return result;
		}


		/// <summary>
		/// Keeps the low 32 bits of the pointer value for the 32-bit call.
		/// </summary>
		private static int IntPtrToInt32(IntPtr intPtr)
		{
			return unchecked((int)intPtr.ToInt64());
		}
	}
}
