using SydeBex.Wpf.Models;
using SydeBex.Wpf.Utils;
using SydeBex.Wpf.View.ChildWindows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace SydeBex.Wpf.ViewModel
{
    /// <summary>
    /// The running activities, by key. While any runs, ShowSpinner is true and the overlay covers
    /// the active window; the overlay hides when the last one goes.
    /// </summary>
    public class LoaderViewModel : BaseViewModel
    {
        /// <summary>
        /// A low-severity activity puts the overlay up only when it still runs after this long, so
        /// short calls don't flash it.
        /// </summary>
        private const int LowSeverityOverlayDelayMs = 500;

        private class Activity
        {
            public string Key;
            public string Message;
            public ActivitySeverity Severity;
            public DateTime Started;
            // Child windows open when it started: a dialog opened since is not covered by it.
            public int Windows;
        }

        private readonly object _lock = new object();
        private readonly List<Activity> _activities = new List<Activity>();
        private MBOverlay _overlay;
        private string _overlayMessage;

        public bool ShowSpinner
        {
            get
            {
                lock (_lock)
                {
                    return _activities.Count > 0;
                }
            }
        }

        public string OverlayMessage
        {
            get => _overlayMessage;
            set
            {
                _overlayMessage = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Adding a key that runs already replaces its entry. An entry with a timeout removes
        /// itself when the timeout ends. An entry that renders the overlay immediately has it
        /// painted before this returns and, without a timeout, removes itself once the window is
        /// idle again.
        /// </summary>
        public void Add(string key, ActivityType type = ActivityType.API, string message = null,
            ActivitySeverity severity = ActivitySeverity.High, bool renderOverlayImmediately = false, int timeoutMs = 0)
        {
            var activity = new Activity { Key = key, Message = message, Severity = severity, Started = DateTime.Now, Windows = VML.OpenedWindows.Count };
            lock (_lock)
            {
                _activities.RemoveAll(a => a.Key == key);
                _activities.Add(activity);
            }
            Logger.Info($"{type} activity started: {key}", nameof(Add));
            ActivitiesChanged();

            if (timeoutMs > 0)
            {
                Task.Delay(timeoutMs).ContinueWith(t => Remove(activity));
            }

            if (renderOverlayImmediately)
            {
                Dispatcher dispatcher = Application.Current.Dispatcher;
                dispatcher.Invoke(UpdateOverlay);
                // Runs the queued layout and render work, so the overlay is on screen before the
                // caller goes on.
                dispatcher.Invoke(() => { }, DispatcherPriority.Loaded);
                if (timeoutMs == 0)
                {
                    dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() => Remove(activity)));
                }
            }
            else if (severity == ActivitySeverity.Low)
            {
                Task.Delay(LowSeverityOverlayDelayMs).ContinueWith(t => MBWorker.BeginInvokeDispatcher(DispatcherPriority.Normal, UpdateOverlay));
            }
        }

        public void Remove(string key)
        {
            lock (_lock)
            {
                if (_activities.RemoveAll(a => a.Key == key) == 0)
                {
                    return;
                }
            }
            ActivitiesChanged();
        }

        /// <summary>
        /// Removes this entry only, not a later one added under the same key.
        /// </summary>
        private void Remove(Activity activity)
        {
            lock (_lock)
            {
                if (!_activities.Remove(activity))
                {
                    return;
                }
            }
            ActivitiesChanged();
        }

        private void ActivitiesChanged()
        {
            string message;
            lock (_lock)
            {
                message = _activities.LastOrDefault(a => !string.IsNullOrEmpty(a.Message))?.Message;
            }
            OverlayMessage = message;
            OnPropertyChanged(nameof(ShowSpinner));
            // Queued, so a window created together with its first activity is shown before the
            // overlay takes it as owner.
            MBWorker.BeginInvokeDispatcher(DispatcherPriority.Normal, UpdateOverlay);
        }

        /// <summary>
        /// Runs on the UI thread. Once shown, the overlay stays while any activity of the top window
        /// runs.
        /// </summary>
        private void UpdateOverlay()
        {
            bool running;
            bool due;
            int windows = VML.OpenedWindows.Count;
            lock (_lock)
            {
                running = _activities.Any(a => a.Windows >= windows);
                DateTime lowDue = DateTime.Now.AddMilliseconds(-LowSeverityOverlayDelayMs);
                due = _activities.Any(a => a.Windows >= windows && (a.Severity == ActivitySeverity.High || a.Started <= lowDue));
            }

            if (!running)
            {
                if (_overlay != null && _overlay.IsVisible)
                {
                    _overlay.Hide();
                }
                return;
            }

            if ((_overlay != null && _overlay.IsVisible) || !due)
            {
                return;
            }

            if (_overlay == null)
            {
                _overlay = UIUtil.InitOverlay();
                _overlay.DataContext = this;
                // An owned window closes with its owner; a new overlay is made next time.
                _overlay.Closed += (sender, e) => _overlay = null;
            }
            _overlay.Show();
        }
    }
}
