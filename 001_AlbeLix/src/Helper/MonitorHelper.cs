/*
 * Lists the attached display monitors through the Win32 EnumDisplayMonitors and GetMonitorInfo
 * calls, and answers simple geometry questions about them. GetAllMonitors gives a fresh callback
 * object to the enumeration. For each monitor, the callback reads the bounds, work area, primary
 * flag and device name, and appends a Monitor to its list. The other public methods take a
 * Monitor, or the list from that call, and test points and rectangles against its edges or center
 * a size in its work area.
 */
using AlbeLix.Models;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;

namespace AlbeLix.Helper {
    public class MonitorHelper {
		const int MONITORINFOF_PRIMARY = 1;

		[StructLayout(LayoutKind.Sequential)]
		struct RECT
		{
			public int Left;
			public int Top;
			public int Right;
			public int Bottom;
		}

		/// <summary>
		/// Gathers the results of one enumeration; GetAllMonitors creates a new instance per call,
		/// so results from separate calls never share a list.
		/// </summary>
		class MonitorEnumCallback
		{
			public MonitorEnumCallback()
			{
				_monitors = new ArrayList();
			}

			readonly ArrayList _monitors;
			public ArrayList Monitors => _monitors;

			public bool Callback(
				IntPtr monitor,
				IntPtr hdc,
				IntPtr lprcMonitor,
				IntPtr lParam)
			{
				var mi = new MONITORINFOEX();
				GetMonitorInfo(new HandleRef(null, monitor), mi);

				var monitorRect = new Rect(
					mi.rcMonitor.Left,
					mi.rcMonitor.Top,
					Distance(mi.rcMonitor.Right, mi.rcMonitor.Left),
					Distance(mi.rcMonitor.Bottom, mi.rcMonitor.Top));

				var workingAreaRect = new Rect(
					mi.rcWork.Left,
					mi.rcWork.Top,
					Distance(mi.rcWork.Right, mi.rcWork.Left),
					Distance(mi.rcWork.Bottom, mi.rcWork.Top));

				bool isPrimary = (mi.dwFlags & MONITORINFOF_PRIMARY) != 0;
				// szDevice is a fixed 32-char buffer, so the unused tail is NUL characters, which
				// are trimmed off.
				var deviceName = new string(mi.szDevice).TrimEnd('\0');

				_monitors.Add(new Monitor(
					monitorRect,
					workingAreaRect,
					deviceName,
					isPrimary,
					mi.rcMonitor.Left,
					mi.rcMonitor.Right,
					mi.rcMonitor.Top,
					mi.rcMonitor.Bottom));
				// Returning true tells EnumDisplayMonitors to continue with the next monitor.
				return true;
			}
		}

		[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Auto)]
		class MONITORINFOEX
		{
			/// <summary>
			/// cbSize must hold the size of this class before the call, so that GetMonitorInfo
			/// fills the extended layout that includes szDevice.
			/// </summary>
			internal int cbSize = Marshal.SizeOf(typeof(MONITORINFOEX));
			internal RECT rcMonitor = new RECT();
			internal RECT rcWork = new RECT();
			internal int dwFlags = 0;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
			internal char[] szDevice = new char[32];
		}

		//Http://msdn.microsoft.com/en-us/library/dd162897(VS.85).aspx  
		[DllImport("user32.dll", EntryPoint = "GetMonitorInfo", CharSet = CharSet.Auto)]
		static extern bool GetMonitorInfo(HandleRef hmonitor, [In, Out]MONITORINFOEX monitorInfo);

		static HandleRef nullHandleRef = new HandleRef(null, IntPtr.Zero);
		public static HandleRef NullHandleRef {
			get { return nullHandleRef; }
			set { nullHandleRef = value; }
		}

		delegate bool MonitorEnumProc(IntPtr monitor, IntPtr hdc, IntPtr lprcMonitor, IntPtr lParam);

		//Http://msdn.microsoft.com/en-us/library/dd145061.aspx  
		[DllImport("user32.dll", ExactSpelling = true)]
		static extern bool EnumDisplayMonitors(HandleRef hdc, IntPtr rcClip, MonitorEnumProc lpfnEnum, IntPtr dwData);

		/// <summary>
		/// Always yields the absolute difference |x - y|, whatever the signs. For a monitor placed
		/// left of the primary, Distance(0, -1920) takes the second branch: 1920 + 0 = 1920.
		/// </summary>
		static double Distance(double x, double y)
		{
			if (x < 0 && y >= 0)
			{
				return (-1 * x) + y;
			}
			else if (x >= 0 && y < 0)
			{
				return (-1 * y) + x;
			}
			else if (x < 0 && y < 0)
			{
				if (x < y)
					return (-1 * (x - y));
				else
					return (-1 * (y - x));
			}
			else
			{
				if (x > y)
					return (x - y);
				else
					return (y - x);
			}
		}

		public static List<Monitor> GetAllMonitors()
		{
			var closure = new MonitorEnumCallback();
			var proc = new MonitorEnumProc(closure.Callback);
			// The enumeration calls back synchronously, so Monitors is complete when this returns;
			// the result flag is discarded, and a failed call just leaves a shorter or empty list.
			_ = EnumDisplayMonitors(NullHandleRef, IntPtr.Zero, proc, IntPtr.Zero);

			return new List<Monitor>(closure.Monitors.Cast<Monitor>());
		}


		/// <summary>
		/// Edges are inclusive and the first match in list order wins. A point at x = 1920, shared
		/// by monitors spanning 0..1920 and 1920..3840, goes to whichever monitor is listed first.
		/// A null or empty list, or a point outside every monitor, gives null.
		/// </summary>
		public static Monitor GetMonitorFromPoint(List<Monitor> monitors, double x, double y)
		{
			if (monitors != null && monitors.Count > 0)
			{
				foreach (var monitor in monitors)
				{
					if (x >= monitor.Left && x <= monitor.Right)
					{
						if (y >= monitor.Top && y <= monitor.Bottom)
						{
							return monitor;
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Checks against the full monitor bounds, not the work area, with inclusive edges; a null
		/// monitor gives false.
		/// </summary>
		public static bool IsRectangleCompletelyInMonitor(Monitor monitor, Rect rect)
		{
			if (monitor != null)
			{

				if (rect.Left >= monitor.Left && rect.Right <= monitor.Right)
				{
					if (rect.Top >= monitor.Top && rect.Bottom <= monitor.Bottom)
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Example: a work area at 0,0 of 1920x1040 and a size of 800x600 give a center of 960,520,
		/// so the rect is 560,220,800,600. Returns null when the monitor is null, a size is not
		/// positive, or the size does not fit the work area.
		/// </summary>
		public static Rect? GetCenteredAppRectInMonitor(Monitor monitor, double width, double height)
		{
			if (monitor != null && width > 0 && height > 0)
			{
				if (monitor.WorkingArea.Height >= height && monitor.WorkingArea.Width >= width)
				{
					var centerX = monitor.WorkingArea.Left + monitor.WorkingArea.Width / 2;
					var centerY = monitor.WorkingArea.Top + monitor.WorkingArea.Height / 2;

					var left = centerX - (width / 2);
					var top = centerY - (height / 2);

					return new Rect(left, top, width, height);
				}
			}

			return null;
		}
	}
}
