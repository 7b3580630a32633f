// Stand-in for the Dolinay DriveDetector class (not served by the registry here): polls the drive list instead of
// listening for WM_DEVICECHANGE, and raises the events on the thread that created it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Threading;

namespace Dolinay
{
    public delegate void DriveDetectorEventHandler(object sender, DriveDetectorEventArgs e);

    public class DriveDetectorEventArgs : EventArgs
    {
        /// <summary>
        /// Root of the drive, e.g. "E:\".
        /// </summary>
        public string Drive;
    }

    public class DriveDetector
    {
        private readonly DispatcherTimer _timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
        private HashSet<string> _drives;

        public DriveDetector()
        {
            _drives = GetRemovableDrives();
            _timer.Tick += (s, e) => Poll();
            _timer.Start();
        }

        public event DriveDetectorEventHandler DeviceArrived;

        public event DriveDetectorEventHandler DeviceRemoved;

        private void Poll()
        {
            // The handlers may open modal dialogs, during which the timer ticks again.
            var old = _drives;
            var drives = _drives = GetRemovableDrives();
            foreach (var drive in drives.Except(old))
            {
                DeviceArrived?.Invoke(this, new DriveDetectorEventArgs { Drive = drive });
            }
            foreach (var drive in old.Except(drives))
            {
                DeviceRemoved?.Invoke(this, new DriveDetectorEventArgs { Drive = drive });
            }
        }

        private static HashSet<string> GetRemovableDrives()
        {
            var drives = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var drive in DriveInfo.GetDrives())
            {
                try
                {
                    // USB hard disks count as fixed drives.
                    if ((drive.DriveType == DriveType.Removable || drive.DriveType == DriveType.Fixed) && drive.IsReady)
                    {
                        drives.Add(drive.Name);
                    }
                }
                catch (IOException)
                {
                    // A drive that goes away while being read counts as absent.
                }
            }
            return drives;
        }
    }
}
