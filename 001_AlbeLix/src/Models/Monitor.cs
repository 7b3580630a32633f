using System.Windows;

namespace AlbeLix.Models
{
    /// <summary>
    /// One display monitor as MonitorHelper enumerates it: its bounds, working area and edges in pixels.
    /// </summary>
    public class Monitor
    {
        public Monitor(Rect bounds, Rect workArea, string deviceName, bool isPrimary, int left, int right, int top, int bottom)
        {
            Bounds = bounds;
            WorkingArea = workArea;
            DeviceName = deviceName;
            IsPrimary = isPrimary;
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }

        public Rect Bounds { get; }
        public Rect WorkingArea { get; }
        public string DeviceName { get; }
        public bool IsPrimary { get; }
        public int Left { get; }
        public int Right { get; }
        public int Top { get; }
        public int Bottom { get; }
    }
}
