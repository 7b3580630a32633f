// Stand-in for the maker's AbNotification library: shows one notification at a time in a small window at the bottom right.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using AbNotification.Interface;
using AbNotification.Model;

namespace AbNotification
{
    /// <summary>
    /// Holds no WPF-typed field, so the type loads without WPF; the window lives in NotificationPopup.
    /// </summary>
    public class NotificationManager
    {
        // The NotificationPopup shown now, or null, and those waiting for it to close.
        private object _current;
        private readonly Queue<object> _waiting = new Queue<object>();

        public event EventHandler<NotificationClosedEventArgs> NotificationClosed;

        /// <summary>
        /// Shows the notification after delay ms for displayTime ms, then fades it out over fadeTime ms.
        /// While another one is shown, it waits until that one has closed.
        /// </summary>
        public void AddNotification(ICustomNotification notification, int displayTime, int delay, int fadeTime)
        {
            var popup = new NotificationPopup(notification, displayTime, delay, fadeTime);
            popup.Closed += OnPopupClosed;
            if (_current != null)
            {
                _waiting.Enqueue(popup);
                return;
            }
            _current = popup;
            popup.Start();
        }

        public void ClearCurrentNotification()
        {
            (_current as NotificationPopup)?.Close();
        }

        private void OnPopupClosed(object sender, EventArgs e)
        {
            if (_current == sender)
            {
                _current = null;
                // A waiting notification that was closed meanwhile is passed over.
                while (_current == null && _waiting.Count > 0)
                {
                    var next = (NotificationPopup)_waiting.Dequeue();
                    if (!next.IsClosed)
                    {
                        _current = next;
                        next.Start();
                    }
                }
            }
            NotificationClosed?.Invoke(this, new NotificationClosedEventArgs());
        }

        private sealed class NotificationPopup
        {
            private readonly ICustomNotification _notification;
            private readonly int _displayTime;
            private readonly int _fadeTime;
            private readonly DispatcherTimer _timer = new DispatcherTimer();
            private readonly Window _window;
            private bool _closed;

            public NotificationPopup(ICustomNotification notification, int displayTime, int delay, int fadeTime)
            {
                _notification = notification;
                _displayTime = displayTime;
                _fadeTime = fadeTime;
                _window = new Window
                {
                    WindowStyle = WindowStyle.None,
                    ResizeMode = ResizeMode.NoResize,
                    AllowsTransparency = true,
                    Topmost = true,
                    ShowInTaskbar = false,
                    ShowActivated = false,
                    SizeToContent = SizeToContent.WidthAndHeight,
                };
                _window.Loaded += (s, e) =>
                {
                    var workArea = SystemParameters.WorkArea;
                    _window.Left = workArea.Right - _window.ActualWidth;
                    _window.Top = workArea.Bottom - _window.ActualHeight;
                };
                _timer.Interval = TimeSpan.FromMilliseconds(Math.Max(delay, 0));
                _notification.Close += OnNotificationClose;
            }

            public event EventHandler Closed;

            public bool IsClosed => _closed;

            public void Start()
            {
                _timer.Tick += ShowAfterDelay;
                _timer.Start();
            }

            private void ShowAfterDelay(object sender, EventArgs e)
            {
                _timer.Stop();
                _timer.Tick -= ShowAfterDelay;
                if (_closed)
                {
                    return;
                }
                _window.Content = _notification.UserControl;
                _window.Show();
                _timer.Interval = TimeSpan.FromMilliseconds(Math.Max(_displayTime, 1));
                _timer.Tick += FadeOut;
                _timer.Start();
            }

            private void FadeOut(object sender, EventArgs e)
            {
                _timer.Stop();
                var fade = new DoubleAnimation(0, TimeSpan.FromMilliseconds(Math.Max(_fadeTime, 1)));
                fade.Completed += (s, a) => Close();
                _window.BeginAnimation(UIElement.OpacityProperty, fade);
            }

            private void OnNotificationClose(object sender, EventArgs e) => Close();

            public void Close()
            {
                if (_closed)
                {
                    return;
                }
                _closed = true;
                _timer.Stop();
                _notification.Close -= OnNotificationClose;
                // The content is detached so it can be shown again in a later window.
                _window.Content = null;
                _window.Close();
                Closed?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}

namespace AbNotification.Interface
{
    public interface ICustomNotification
    {
        System.Windows.Controls.UserControl UserControl { get; }

        event EventHandler Close;
    }
}

namespace AbNotification.Model
{
    public class NotificationClosedEventArgs : EventArgs
    {
    }
}

namespace AbNotification.Enums
{
    internal static class NamespaceAnchor
    {
    }
}

namespace AbNotification.Model.Notifications
{
    internal static class NamespaceAnchor
    {
    }
}

namespace AbNotification.Model.Actions.Event_Args
{
    internal static class NamespaceAnchor
    {
    }
}
