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
        private DriveDetectorEventHandler _deviceArrived;
        private DriveDetectorEventHandler _deviceRemoved;

        public DriveDetector()
        {
            _timer.Tick += (s, e) => Poll();
        }

        public event DriveDetectorEventHandler DeviceArrived
        {
            add { _deviceArrived += value; UpdatePolling(); }
            remove { _deviceArrived -= value; UpdatePolling(); }
        }

        public event DriveDetectorEventHandler DeviceRemoved
        {
            add { _deviceRemoved += value; UpdatePolling(); }
            remove { _deviceRemoved -= value; UpdatePolling(); }
        }

        /// <summary>
        /// Polls only while a handler is attached; the drive list is taken afresh when polling starts.
        /// </summary>
        private void UpdatePolling()
        {
            if (_deviceArrived == null && _deviceRemoved == null)
            {
                _timer.Stop();
            }
            else if (!_timer.IsEnabled)
            {
                _drives = GetRemovableDrives();
                _timer.Start();
            }
        }

        private void Poll()
        {
            // The handlers may open modal dialogs, during which the timer ticks again.
            var old = _drives;
            var drives = _drives = GetRemovableDrives();
            foreach (var drive in drives.Except(old))
            {
                _deviceArrived?.Invoke(this, new DriveDetectorEventArgs { Drive = drive });
            }
            foreach (var drive in old.Except(drives))
            {
                _deviceRemoved?.Invoke(this, new DriveDetectorEventArgs { Drive = drive });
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
