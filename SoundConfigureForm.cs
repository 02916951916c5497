using System;
using System.Windows.Forms;

namespace Zenterex.Mobile.WhereAmI
{
	public partial class SoundConfigureForm : Form
	{
		const string noLocationGroup = "(none)";

		/// <summary>
		/// These fields only seed the controls in Load; the getters read the controls, so they
		/// return what the user left on screen.
		/// </summary>
		bool soundNotificationsEnabled;
		string soundFileName;
		string locationGroupName;
		LocationGroup[] locationGroups = new LocationGroup[] { };
		TimeSpan timeSpanToDestination;

		public SoundConfigureForm()
		{
			InitializeComponent();
		}

		public bool SoundNotificationsEnabled
		{
			get { return enableCheckBox.Checked; }
			set { soundNotificationsEnabled = value; }
		}

		public string SoundFileName
		{
			get { return soundFileTextBox.Text; }
			set { soundFileName = value; }
		}

		/// <summary>
		/// The name of the chosen group, or an empty string for none.
		/// </summary>
		public string LocationGroupName
		{
			get
			{
				LocationGroup locationGroup = locationGroupsComboBox.SelectedItem as LocationGroup;
				return locationGroup == null ? "" : locationGroup.Name;
			}
			set { locationGroupName = value; }
		}

		public LocationGroup[] LocationGroups
		{
			get { return locationGroups; }
			set { locationGroups = value; }
		}

		/// <summary>
		/// The time before arrival at which to sound, in whole minutes; zero means none.
		/// </summary>
		public TimeSpan TimeSpanToDestination
		{
			get { return TimeSpan.FromMinutes((double)minutesUpDown.Value); }
			set { timeSpanToDestination = value; }
		}

		private void SoundConfigureForm_Load(object sender, EventArgs e)
		{
			enableCheckBox.Checked = soundNotificationsEnabled;
			soundFileTextBox.Text = soundFileName;

			locationGroupsComboBox.Items.Add(noLocationGroup);
			locationGroupsComboBox.SelectedIndex = 0;
			foreach (LocationGroup locationGroup in locationGroups)
			{
				locationGroupsComboBox.Items.Add(locationGroup);
				if (locationGroup.Name == locationGroupName)
					locationGroupsComboBox.SelectedItem = locationGroup;
			}

			minutesUpDown.Value = Math.Min(minutesUpDown.Maximum, (decimal)Math.Floor(timeSpanToDestination.TotalMinutes));

			this.enableCheckBox.Focus();
		}

		private void okMenuItem_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
		}

		private void cancelMenuItem_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}
	}
}
