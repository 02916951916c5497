/*
 * Shows where the device is along a chosen route and when it should reach the destination and a
 * chosen group of locations on the way. On load the route picker is posted; the chosen route name
 * is loaded on a thread-pool thread and handed back to the UI thread through Invoke, where
 * NewRouteSelected replaces the RouteTracker, moves the event subscriptions to it and applies
 * saved settings to the watcher and the notification manager. Tracker events are re-posted with
 * BeginInvoke before any label is touched. A one-minute timer asks the tracker to recalculate, and
 * resizing switches between portrait and landscape layouts.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Globalization;
using System.Threading;

namespace Zenterex.Mobile.WhereAmI
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Placeholder text, also used by the designer for the initial location labels; ShowETA
        /// shows it in red when no time is known.
        /// </summary>
        const string unknown = "<Unknown>";

        /// <summary>
        /// Null until the first route finishes loading, so handlers that can run before then check
        /// it first.
        /// </summary>
        RouteTracker routeTracker;
        /// <summary>
        /// Created once, on the first route, and shared by every RouteTracker built afterwards.
        /// </summary>
        ILocationChangeNotifier locationChangeNotifier;
        NotificationManager notificationManager;
        LocationAndETAWatcher watcher;
        /// <summary>
        /// Holds the dialog shown while a sound plays so the StoppedPlaying handler can close it.
        /// </summary>
        SoundPlayForm soundPlayForm;

        /// <summary>
        /// The same handler object is passed as both SMS-related arguments of NotificationManager.
        /// </summary>
        SMSHandler smsHandler = new SMSHandler();

        public MainForm()
        {
            InitializeComponent();
            // Starts disabled; saved SMS settings are only applied once a route is loaded, by
            // NewRouteSelected.
            notificationManager = new NotificationManager(Microsoft.WindowsMobile.Status.SystemState.OwnerName, smsHandler, smsHandler);
            notificationManager.Disable();

            // Rules are added per route and per settings change by ConfigureWatcherFromSettings.
            watcher = new LocationAndETAWatcher();

            HookupSoundPlayFormToSoundPlayer();
        }

        private void HookupSoundPlayFormToSoundPlayer()
        {
            // The dialog is posted to the UI thread; ShowDialog blocks that posted callback until
            // the dialog closes, and the using block then disposes it.
            CustomSoundPlayer.PlayingSound += (_, __) => BeginInvoke(new Action(() =>
            {
                using (soundPlayForm = new SoundPlayForm())
                    soundPlayForm.ShowDialog();
            }));

            CustomSoundPlayer.StoppedPlaying += (_, __) =>
            {
                // The IsDisposed check skips a dialog that was already closed and disposed, for
                // example by the user.
                if (soundPlayForm != null && !soundPlayForm.IsDisposed)
                    soundPlayForm.Close();
            };
        }

        void selectRouteMenuItem_Click(object sender, EventArgs e)
        {
            SelectRoute();
        }

        private void SelectRoute()
        {
            using (var routeSelector = new RouteSelectorForm())
            {
                routeSelector.Owner = this;
                // Any result other than Cancel counts as a choice.
                if (routeSelector.ShowDialog() != DialogResult.Cancel)
                {
                    // Passing null shows the unknown text in red until the new route reports a
                    // time.
                    ShowETA(destinationETALabel, null);
                    lastKnownLocationLabel.Text = locationGroupLabel.Text = destinationTimeSpanLabel.Text = locationGroupETALabel.Text = string.Empty;
                    ClearLocationGroupsUI();

                    // The selected route name is the work item state that AsyncLoadRoute casts
                    // back to a string.
                    ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncLoadRoute), routeSelector.SelectedRoute);

                    // The overlay is shown right after queuing; HideLoading removes it once
                    // NewRouteSelected runs.
                    ShowLoading();
                }
            }
        }

        private void ClearLocationGroupsUI()
        {
            locationGroupsComboBox.Items.Clear();
            locationGroupsComboBox.Visible = false;
        }

        /// <summary>
        /// The loading label fills the form, so both panels are hidden rather than just covered.
        /// </summary>
        private void ShowLoading()
        {
            loadingLabel.Visible = true;
            loadingLabel.BringToFront();

            this.topPanel.Visible = this.bottomPanel.Visible = false;
        }

        private void HideLoading()
        {
            this.topPanel.Visible = this.bottomPanel.Visible = true;
            this.bottomPanel.BringToFront();

            loadingLabel.SendToBack();
            loadingLabel.Visible = false;

            // Focus goes to the group picker so it can be used from the keypad straight away.
            this.locationGroupsComboBox.Focus();
        }

        private void AsyncLoadRoute(object state)
        {
            try
            {
                var route = RouteManager.LoadRouteByName((string)state);
                // Invoke runs NewRouteSelected on the UI thread and makes this worker wait until
                // it returns.
                Invoke(new Action<Route>(NewRouteSelected), route);
            }
            catch (Exception e)
            {
                // Failures are handed to the crash handler rather than left to end the pool
                // thread.
                CrashHandler.HandleCrash(Program.ShortApplicationName, e);
            }
        }

        private void NewRouteSelected(Route route)
        {
            this.routeNameLabel.Text = "ETA for " + route.Name;
            this.destinationLabel.Text = route.DestinationGroup.Name;

            // The old tracker's handlers are removed so it can no longer update the labels after
            // being replaced.
            if (routeTracker != null)
            {
                routeTracker.LocationChanged -= routeTracker_LocationChanged;
                routeTracker.TimeChanged -= routeTracker_ETAChanged;
            }

            if (this.locationChangeNotifier == null)
                this.locationChangeNotifier = new LocationChangeNotifier();

            this.routeTracker = new RouteTracker(route, locationChangeNotifier);
            this.routeTracker.LocationChanged += routeTracker_LocationChanged;
            this.routeTracker.TimeChanged += routeTracker_ETAChanged;

            Settings savedSettings = Settings.Load();

            HideLoading();
            // The watcher is configured against the new tracker before the tracker is initialized.
            ConfigureWatcherFromSettings(savedSettings);

            this.routeTracker.Initialize();

            // notification manager configuration comes after tracker initialization
            // because auto SMS notification requires current destination location groups, location etc (for some reason)
            ConfigureNotificationManager(savedSettings.AutoRespondToSMS, savedSettings.ConfiguredMessageText, savedSettings.ConfiguredUsers);
            notificationManager.RouteTracker = routeTracker;
        }

        private void routeTracker_ETAChanged(object sender, TimeChangedEventArgs e)
        {
            // Tracker events may arrive off the UI thread; the handler re-posts itself and
            // returns.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(() => routeTracker_ETAChanged(sender, e)));
                return;
            }

            var timeSpan = e.TimeToDestination;
            destinationTimeSpanLabel.Text = GetFormattedTimeSpan(timeSpan);
            ShowETA(destinationETALabel, timeSpan);

            // An empty picker means there is no intermediate group to report on, so only the
            // destination labels are updated.
            if (locationGroupsComboBox.Items.Count == 0)
                return;

            // When the first item is the special entry, the label follows the tracker's own
            // next-significant-group time rather than a per-group lookup; a null time shows as
            // unknown.
            if (locationGroupsComboBox.SelectedIndex == 0 && ((LocationGroup)locationGroupsComboBox.Items[0]).IsSpecial)
            {
                ShowETA(locationGroupETALabel, e.TimeToNextSignificantLocationGroup, true);
            }
            else
            {
                LocationGroup locationGroup = locationGroupsComboBox.SelectedItem as LocationGroup;
                // A user-picked group only updates when the tracker can currently calculate times;
                // otherwise the label keeps its previous text.
                if (locationGroup != null && routeTracker.CanCalculateTimeSpan())
                {
                    var etaToLocationGroupSelected = routeTracker.GetTimeSpanFor(locationGroup);
                    ShowETA(locationGroupETALabel, etaToLocationGroupSelected, true);
                }
            }
        }

        private void routeTracker_LocationChanged(object sender, LocationChangedEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(() => routeTracker_LocationChanged(sender, e)));
                return;
            }

            // Recognized locations show in black with their group; unrecognized ones show in gray
            // with the last known location instead.
            var recognized = e.Location.IsRecognized;
            var noHints = !recognized && e.LastKnownLocation == null;

            locationLabel.ForeColor = recognized ? Color.Black : Color.Gray;
            lastKnownLocationLabel.Visible = !recognized;
            locationGroupLabel.Visible = recognized;
            locationLabel.Text = e.Location.Name;

            if (e.Location.IsRecognized)
            {
                UpdateUIForKnownLocation(e);
            }
            else
            {
                // With no last known location the label stays visible but keeps its old text,
                // which SelectRoute empties for a new route.
                if (!noHints)
                {
                    lastKnownLocationLabel.Text = String.Format("{0} ({1})", e.LastKnownLocation.LocationGroup.Name, e.LastKnownLocation.Name);
                    lastKnownLocationLabel.BringToFront();
                }
            }
        }

        private void UpdateUIForKnownLocation(LocationChangedEventArgs e)
        {
            locationGroupLabel.BringToFront();
            locationGroupLabel.Text = e.Location.LocationGroup.Name;

            // The picker is only rebuilt when the group changes, so moving within one group keeps
            // the user's choice.
            if (e.LastKnownLocation == null || e.Location.LocationGroup != e.LastKnownLocation.LocationGroup)
            {
                // location group is different
                UpdateLocationGroupUI(e);
            }
        }

        private void UpdateLocationGroupUI(LocationChangedEventArgs e)
        {
            locationGroupsComboBox.Items.Clear();

            // When the very next group is the destination there is nothing in between to choose,
            // so the picker is hidden.
            if (e.LocationGroupsAfter.Any() == false || e.LocationGroupsAfter.First() == routeTracker.DestinationLocationGroup)
            {
                locationGroupsComboBox.Visible = false;
                locationGroupETALabel.Text = "";
            }
            else
            {
                locationGroupsComboBox.Visible = true;

                foreach (LocationGroup lg in e.LocationGroupsAfter)
                    locationGroupsComboBox.Items.Add(lg);

                // Selecting an item after Clear changes the index, which raises
                // SelectedIndexChanged and fills the group ETA label.
                locationGroupsComboBox.SelectedItem = e.NextSignificantLocationGroup ?? locationGroupsComboBox.Items[0];
            }
        }

        private void closeMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void minuteTimer_Tick(object sender, EventArgs e)
        {
            // The designer sets this timer to 60000 ms; nothing is recalculated until a route is
            // loaded and the tracker can calculate.
            if (routeTracker != null && routeTracker.CanCalculateTimeSpan())
                routeTracker.RecalculateTime();
        }

        /// <summary>
        /// Seconds are dropped and zero days or hours are left out: 1 day, 2 hours, 5 minutes gives
        /// "1d 2h 5m", while 45 minutes gives "45m".
        /// </summary>
        private static string GetFormattedTimeSpan(TimeSpan timeSpan)
        {
            return (timeSpan.Days > 0 ? timeSpan.Days.ToString(CultureInfo.CurrentCulture) + "d " : "") +
                   (timeSpan.Hours > 0 ? timeSpan.Hours.ToString(CultureInfo.CurrentCulture) + "h " : "") +
                   timeSpan.Minutes.ToString(CultureInfo.CurrentCulture) + "m";
        }

        private void locationGroupsComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Nothing is selected after Items.Clear, so the event can fire with no group.
            LocationGroup locationGroup = locationGroupsComboBox.SelectedItem as LocationGroup;
            if (locationGroup != null && routeTracker.CanCalculateTimeSpan())
            {
                var timeSpan = routeTracker.GetTimeSpanFor(locationGroup);
                ShowETA(locationGroupETALabel, timeSpan, true);
            }
        }

        /// <summary>
        /// Shows the arrival clock time as now plus the span; with showTimeSpan the span is
        /// appended in brackets.
        /// </summary>
        static void ShowETA(Label label, TimeSpan? timeSpan, bool showTimeSpan = false)
        {
            if (timeSpan == null)
            {
                label.Text = unknown;
                label.ForeColor = Color.Red;
            }
            else
            {
                label.ForeColor = SystemColors.ControlText;

                DateTime now = DateTime.Now;
                var target = now.Add(timeSpan.Value);
                string format = "HH:mm"; // same day, no need to show date as well
                // Example: at 23:30 a span of 1 hour lands on the next day, so the label reads
                // like "dd MMM 00:30" rather than just "00:30".
                if (target.Day != now.Day) // when local time and ETA are different, then ETA might span multiple days, so show date as well
                {
                    format = "dd MMM " + format; // to show date, need this format
                }

                label.Text = target.ToString(format, CultureInfo.CurrentCulture) + (showTimeSpan ? " (" + GetFormattedTimeSpan(timeSpan.Value) + ")" : "");
            }
        }

        private void MainForm_Resize(object sender, EventArgs e)
        {
            // Resize can fire while the form is hidden; layout is left until it is shown.
            if (!this.Visible)
                return;

            int width = this.Width, height = this.Height;
            foreach (Control c in this.bottomPanel.Controls)
                c.Width = width - 2;

            // A form wider than it is tall gets the two-column landscape layout.
            if (height < width)
            {
                // landscape mode
                AdjustUIForLandscapeMode(width);
            }
            else
            {
                // portrait mode
                AdjustUIForPortraitMode(width);
            }
        }
        private void AdjustUIForPortraitMode(int screenWidth)
        {
            // do this so that the calculations below are easy
            this.SuspendLayout();
            this.topPanel.Dock = DockStyle.None;

            // line up the top panel's controls
            this.lastKnownLocationLabel.Top = this.locationGroupLabel.Top = this.locationLabel.Bottom + 1;
            // With the designer sizes the location label ends at 30, the group labels start at 31
            // and end at 51, so the panel becomes 51 + 1 + 2 = 54 high.
            this.topPanel.Height = this.locationGroupLabel.Bottom + this.lineLabel.Height + 2;
            foreach (Control c in this.topPanel.Controls)
            {
                c.Width = screenWidth - 2;
                c.Left = 1;
            }
            // force reposition of line label, there's a bug (http://social.msdn.microsoft.com/Forums/en-US/floatingpoint/thread/69382061-af65-4a1f-bf99-d9f6fb518879/)
            // in WM 6.1 where the the change to top panel width is not reflected in the line label.s
            this.lineLabel.Dock = DockStyle.None;
            this.lineLabel.Dock = DockStyle.Bottom;


            this.topPanel.Dock = DockStyle.Top;

            // line up the bottom panel's controls
            this.bottomPanel.Dock = DockStyle.None;
            // In portrait the group ETA label sits under the picker, at full width.
            this.locationGroupETALabel.Width = this.locationGroupsComboBox.Width = screenWidth - 2;
            this.locationGroupETALabel.Left = 1;
            this.locationGroupETALabel.Top = this.locationGroupsComboBox.Bottom + 2;
            this.bottomPanel.Dock = DockStyle.Fill;

            this.ResumeLayout();
        }

        /// <summary>
        /// Splits each panel into two columns: location on the left and its group on the right, and
        /// picker on the left with its ETA on the right.
        /// </summary>
        private void AdjustUIForLandscapeMode(int screenWidth)
        {
            // do this so that the calculations below are easy
            this.SuspendLayout();
            this.topPanel.Dock = DockStyle.None;

            // line up the top panel's controls
            this.lastKnownLocationLabel.Width = this.locationGroupLabel.Width = this.locationLabel.Width = screenWidth / 2 - 1;

            // Example: a width of 320 makes each label 159 wide, so the group labels start at 160.
            this.lastKnownLocationLabel.Left = this.locationGroupLabel.Left = this.locationLabel.Width + 1;
            this.lastKnownLocationLabel.Top = this.locationGroupLabel.Top = this.locationLabel.Top;

            // All top labels share one row, so the height follows the location label alone: 30 + 1
            // + 2 = 33 with the designer sizes.
            this.topPanel.Height = this.locationLabel.Bottom + this.lineLabel.Height + 2;

            // force reposition of line label, there's a bug (http://social.msdn.microsoft.com/Forums/en-US/floatingpoint/thread/69382061-af65-4a1f-bf99-d9f6fb518879/)
            // in WM 6.1 where the the change to top panel width is not reflected in the line label.s
            this.lineLabel.Dock = DockStyle.None;
            this.lineLabel.Dock = DockStyle.Bottom;

            this.topPanel.Dock = DockStyle.Top;

            // line up the bottom panel's controls
            this.bottomPanel.Dock = DockStyle.None;
            this.locationGroupETALabel.Width = this.locationGroupsComboBox.Width = screenWidth / 2;
            // With the picker's designer left of 3 and width 160, its right edge is 163 and the
            // ETA label starts at 164.
            this.locationGroupETALabel.Left = this.locationGroupsComboBox.Right + 1;
            this.locationGroupETALabel.Top = this.locationGroupsComboBox.Top;
            this.bottomPanel.Dock = DockStyle.Fill;

            this.ResumeLayout();
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            // The route picker opens straight away because nothing can be tracked without a route.
            // It is posted so that it opens once loading is done: until then Invoke from the
            // route-loading thread does not reach the UI thread.
            this.BeginInvoke(new Action(SelectRoute));
        }
    }

}
