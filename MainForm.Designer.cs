using System;
using System.Windows.Forms;

namespace Zenterex.Mobile.WhereAmI
{
	partial class MainForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent()
		{
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.optionsMenuItem = new System.Windows.Forms.MenuItem();
            this.selectRouteMenuItem = new System.Windows.Forms.MenuItem();
            this.autoSMSMenuItem = new System.Windows.Forms.MenuItem();
            this.playSoundMenuItem = new System.Windows.Forms.MenuItem();
            this.aboutMenuItem = new System.Windows.Forms.MenuItem();
            this.closeMenuItem = new System.Windows.Forms.MenuItem();
            this.locationLabel = new System.Windows.Forms.Label();
            this.locationGroupLabel = new System.Windows.Forms.Label();
            this.routeNameLabel = new System.Windows.Forms.Label();
            this.destinationLabel = new System.Windows.Forms.Label();
            this.destinationETALabel = new System.Windows.Forms.Label();
            this.locationGroupsComboBox = new System.Windows.Forms.ComboBox();
            this.locationGroupETALabel = new System.Windows.Forms.Label();
            this.lineLabel = new System.Windows.Forms.Label();
            this.minuteTimer = new System.Windows.Forms.Timer();
            this.lastKnownLocationLabel = new System.Windows.Forms.Label();
            this.destinationTimeSpanLabel = new System.Windows.Forms.Label();
            this.topPanel = new System.Windows.Forms.Panel();
            this.bottomPanel = new System.Windows.Forms.Panel();
            this.loadingLabel = new System.Windows.Forms.Label();
            this.topPanel.SuspendLayout();
            this.bottomPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu
            // 
            this.mainMenu.MenuItems.Add(this.optionsMenuItem);
            this.mainMenu.MenuItems.Add(this.closeMenuItem);
            // 
            // optionsMenuItem
            // 
            this.optionsMenuItem.MenuItems.Add(this.selectRouteMenuItem);
            this.optionsMenuItem.MenuItems.Add(this.autoSMSMenuItem);
            this.optionsMenuItem.MenuItems.Add(this.playSoundMenuItem);
            this.optionsMenuItem.MenuItems.Add(this.aboutMenuItem);
            this.optionsMenuItem.Text = "Options";
            // 
            // selectRouteMenuItem
            // 
            this.selectRouteMenuItem.Text = "Select Route";
            this.selectRouteMenuItem.Click += new System.EventHandler(this.selectRouteMenuItem_Click);
            // 
            // autoSMSMenuItem
            // 
            this.autoSMSMenuItem.Text = "Configure Auto SMS";
            this.autoSMSMenuItem.Click += new System.EventHandler(this.autoSMSMenuItem_Click);
            // 
            // playSoundMenuItem
            // 
            this.playSoundMenuItem.Text = "Configure Alarm";
            this.playSoundMenuItem.Click += new System.EventHandler(this.playSoundMenuItem_Click);
            // 
            // aboutMenuItem
            // 
            this.aboutMenuItem.Text = "About";
            this.aboutMenuItem.Click += new System.EventHandler(this.aboutMenuItem_Click);
            // 
            // closeMenuItem
            // 
            this.closeMenuItem.Text = "Close";
            this.closeMenuItem.Click += new System.EventHandler(this.closeMenuItem_Click);
            // 
            // locationLabel
            // 
            this.locationLabel.Location = new System.Drawing.Point(1, 3);
            this.locationLabel.Name = "locationLabel";
            this.locationLabel.Size = new System.Drawing.Size(207, 27);
            this.locationLabel.Text = unknown;
            // 
            // locationGroupLabel
            // 
            this.locationGroupLabel.Location = new System.Drawing.Point(0, 35);
            this.locationGroupLabel.Name = "locationGroupLabel";
            this.locationGroupLabel.Size = new System.Drawing.Size(233, 20);
            this.locationGroupLabel.Text = unknown;
            // 
            // routeNameLabel
            // 
            this.routeNameLabel.Font = new System.Drawing.Font("Segoe Condensed", 10F, System.Drawing.FontStyle.Regular);
            this.routeNameLabel.Location = new System.Drawing.Point(3, 3);
            this.routeNameLabel.Name = "routeNameLabel";
            this.routeNameLabel.Size = new System.Drawing.Size(236, 23);
            this.routeNameLabel.Text = "Please select a route";
            // 
            // destinationLabel
            // 
            this.destinationLabel.Font = new System.Drawing.Font("Segoe Condensed", 12F, System.Drawing.FontStyle.Bold);
            this.destinationLabel.Location = new System.Drawing.Point(1, 31);
            this.destinationLabel.Name = "destinationLabel";
            this.destinationLabel.Size = new System.Drawing.Size(237, 31);
            this.destinationLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // destinationETALabel
            // 
            this.destinationETALabel.Font = new System.Drawing.Font("Segoe Condensed", 14F, System.Drawing.FontStyle.Bold);
            this.destinationETALabel.Location = new System.Drawing.Point(1, 66);
            this.destinationETALabel.Name = "destinationETALabel";
            this.destinationETALabel.Size = new System.Drawing.Size(236, 31);
            this.destinationETALabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // locationGroupsComboBox
            // 
            this.locationGroupsComboBox.Font = new System.Drawing.Font("Segoe Condensed", 9F, System.Drawing.FontStyle.Bold);
            this.locationGroupsComboBox.Location = new System.Drawing.Point(3, 129);
            this.locationGroupsComboBox.Name = "locationGroupsComboBox";
            this.locationGroupsComboBox.Size = new System.Drawing.Size(230, 29);
            this.locationGroupsComboBox.TabIndex = 8;
            this.locationGroupsComboBox.Visible = false;
            this.locationGroupsComboBox.SelectedIndexChanged += new System.EventHandler(this.locationGroupsComboBox_SelectedIndexChanged);
            // 
            // locationGroupETALabel
            // 
            this.locationGroupETALabel.Font = new System.Drawing.Font("Nina", 11F, System.Drawing.FontStyle.Regular);
            this.locationGroupETALabel.Location = new System.Drawing.Point(3, 164);
            this.locationGroupETALabel.Name = "locationGroupETALabel";
            this.locationGroupETALabel.Size = new System.Drawing.Size(233, 30);
            this.locationGroupETALabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lineLabel
            // 
            this.lineLabel.BackColor = System.Drawing.Color.DimGray;
            this.lineLabel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lineLabel.Location = new System.Drawing.Point(0, 58);
            this.lineLabel.Name = "lineLabel";
            this.lineLabel.Size = new System.Drawing.Size(240, 1);
            // 
            // minuteTimer
            // 
            this.minuteTimer.Enabled = true;
            this.minuteTimer.Interval = 60000;
            this.minuteTimer.Tick += new System.EventHandler(this.minuteTimer_Tick);
            // 
            // lastKnownLocationLabel
            // 
            this.lastKnownLocationLabel.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.lastKnownLocationLabel.Location = new System.Drawing.Point(1, 35);
            this.lastKnownLocationLabel.Name = "lastKnownLocationLabel";
            this.lastKnownLocationLabel.Size = new System.Drawing.Size(233, 20);
            this.lastKnownLocationLabel.Visible = false;
            // 
            // destinationTimeSpanLabel
            // 
            this.destinationTimeSpanLabel.Font = new System.Drawing.Font("Nina", 10F, System.Drawing.FontStyle.Regular);
            this.destinationTimeSpanLabel.Location = new System.Drawing.Point(3, 98);
            this.destinationTimeSpanLabel.Name = "destinationTimeSpanLabel";
            this.destinationTimeSpanLabel.Size = new System.Drawing.Size(233, 23);
            this.destinationTimeSpanLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // topPanel
            // 
            this.topPanel.Controls.Add(this.lineLabel);
            this.topPanel.Controls.Add(this.locationGroupLabel);
            this.topPanel.Controls.Add(this.locationLabel);
            this.topPanel.Controls.Add(this.lastKnownLocationLabel);
            this.topPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.topPanel.Location = new System.Drawing.Point(0, 0);
            this.topPanel.Name = "topPanel";
            this.topPanel.Size = new System.Drawing.Size(240, 59);
            // 
            // bottomPanel
            // 
            this.bottomPanel.Controls.Add(this.destinationTimeSpanLabel);
            this.bottomPanel.Controls.Add(this.routeNameLabel);
            this.bottomPanel.Controls.Add(this.destinationLabel);
            this.bottomPanel.Controls.Add(this.destinationETALabel);
            this.bottomPanel.Controls.Add(this.locationGroupETALabel);
            this.bottomPanel.Controls.Add(this.locationGroupsComboBox);
            this.bottomPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bottomPanel.Location = new System.Drawing.Point(0, 59);
            this.bottomPanel.Name = "bottomPanel";
            this.bottomPanel.Size = new System.Drawing.Size(240, 207);
            // 
            // loadingLabel
            // 
            this.loadingLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.loadingLabel.Font = new System.Drawing.Font("Segoe Condensed", 24F, System.Drawing.FontStyle.Bold);
            this.loadingLabel.Location = new System.Drawing.Point(0, 59);
            this.loadingLabel.Name = "loadingLabel";
            this.loadingLabel.Size = new System.Drawing.Size(240, 207);
            this.loadingLabel.Text = "Loading..";
            this.loadingLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.loadingLabel.Visible = false;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(131F, 131F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 266);
            this.Controls.Add(this.loadingLabel);
            this.Controls.Add(this.bottomPanel);
            this.Controls.Add(this.topPanel);
            this.Menu = this.mainMenu;
            this.Name = "MainForm";
            this.Text = "Where am I?";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.Resize += new System.EventHandler(this.MainForm_Resize);
            this.topPanel.ResumeLayout(false);
            this.bottomPanel.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

        private System.Windows.Forms.MainMenu mainMenu;
        private System.Windows.Forms.MenuItem optionsMenuItem;
        private System.Windows.Forms.Label locationLabel;
        private System.Windows.Forms.Label locationGroupLabel;
        private System.Windows.Forms.MenuItem selectRouteMenuItem;
        private System.Windows.Forms.Label routeNameLabel;
        private System.Windows.Forms.Label destinationLabel;
        private System.Windows.Forms.Label destinationETALabel;
        private System.Windows.Forms.ComboBox locationGroupsComboBox;
        private System.Windows.Forms.Label locationGroupETALabel;
        private System.Windows.Forms.Label lineLabel;
        private System.Windows.Forms.MenuItem closeMenuItem;
        private System.Windows.Forms.Timer minuteTimer;
        private System.Windows.Forms.Label lastKnownLocationLabel;
        private System.Windows.Forms.Label destinationTimeSpanLabel;
        private System.Windows.Forms.Panel topPanel;
        private System.Windows.Forms.Panel bottomPanel;
        private System.Windows.Forms.Label loadingLabel;
        private System.Windows.Forms.MenuItem aboutMenuItem;
        private System.Windows.Forms.MenuItem autoSMSMenuItem;
        private System.Windows.Forms.MenuItem playSoundMenuItem;

        private void aboutMenuItem_Click(object sender, EventArgs e)
        {
            using (About about = new About())
            {
                about.ApplicationName = Program.ApplicationName;
                about.Version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
                about.ApplicationDescription = "Location based services based on cell broadcast and cell tower id.";
                about.Author = "Jane Doe";
                about.ContactInfo = "jane.doe@mail.example";
                about.ShowDialog();
            }
        }

        private void autoSMSMenuItem_Click(object sender, EventArgs e)
        {
            var savedSettings = Settings.Load();

            using (var configureForm = new AutoSMSConfigureForm(savedSettings.AutoRespondToSMS, savedSettings.ConfiguredMessageText, savedSettings.ConfiguredUsers))
            {
                if (configureForm.ShowDialog() == DialogResult.OK)
                {
                    ConfigureNotificationManager(configureForm.AutoSMSReplyEnabled, configureForm.ConfiguredMessage, configureForm.Users);
                    savedSettings.AutoRespondToSMS = configureForm.AutoSMSReplyEnabled;
                    savedSettings.ConfiguredMessageText = configureForm.ConfiguredMessage;
                    savedSettings.ConfiguredUsers = configureForm.Users;
                    savedSettings.Save();
                }
            }
        }

        private void ConfigureNotificationManager(bool enable, string configuredMessageText, string[] users)
        {
            if (enable)
                notificationManager.Enable();
            else
                notificationManager.Disable();

            notificationManager.NotifyUserWhenSMSInput(users, configuredMessageText);
        }

        // called when the settings change or when the route changes
        private void ConfigureWatcherFromSettings(Settings settings)
        {
            if (settings.PlaySoundsOnEvents)
            {
                watcher.Initialize(routeTracker);
                if (!String.IsNullOrEmpty(settings.SoundPlayLocationGroupName))
                    watcher.AddSingleShotActionForLocationChange(locationGroup => locationGroup.Name == settings.SoundPlayLocationGroupName, () => PlaySound(settings.SoundFilePath));

                var timeSpanToDestinationConfiguration = settings.TimeSpanToDestination;
                if (timeSpanToDestinationConfiguration != TimeSpan.Zero)
                    watcher.AddSingleShotActionForETA(liveTimeSpanToDestination => liveTimeSpanToDestination <= timeSpanToDestinationConfiguration, () => PlaySound(settings.SoundFilePath));
            }
            else
            {
                watcher.Disable();
            }
        }

        private void PlaySound(string path)
        {
            try
            {
                CustomSoundPlayer.PlaySound(path);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString(), "Could not play sound");
            }
        }

        private void playSoundMenuItem_Click(object sender, EventArgs e)
        {
            if (routeTracker == null)
            {
                MessageBox.Show("Configuring Play Sound requires a valid route. Please select a route first.");
                return;
            }

            using (var soundConfig = new SoundConfigureForm())
            {
                var settings = Settings.Load();

                soundConfig.SoundNotificationsEnabled = settings.PlaySoundsOnEvents;
                soundConfig.SoundFileName = settings.SoundFilePath;
                soundConfig.LocationGroupName = settings.SoundPlayLocationGroupName;
                soundConfig.LocationGroups = routeTracker.LocationGroups;
                soundConfig.TimeSpanToDestination = settings.TimeSpanToDestination;

                if (soundConfig.ShowDialog() == DialogResult.OK)
                {
                    settings.PlaySoundsOnEvents = soundConfig.SoundNotificationsEnabled;
                    settings.SoundFilePath = soundConfig.SoundFileName;
                    settings.SoundPlayLocationGroupName = soundConfig.LocationGroupName;
                    settings.TimeSpanToDestination = soundConfig.TimeSpanToDestination;

                    settings.Save();

                    ConfigureWatcherFromSettings(settings);
                }
            }
        }
    }
}
