using System;
using System.Linq;
using System.Windows.Forms;

namespace Zenterex.Mobile.WhereAmI
{
	public partial class AutoSMSConfigureForm : Form
	{
		/// <summary>
		/// These fields only seed the controls in Load; the public properties read the controls, so
		/// they return what the user left on screen.
		/// </summary>
		string[] users;
		bool autoSMSEnabled;
		string messageText;

		public AutoSMSConfigureForm()
		{
			InitializeComponent();
		}

		public AutoSMSConfigureForm(bool autoSMSEnabled, string messageText, string[] users) : this()
		{
			this.autoSMSEnabled = autoSMSEnabled;
			this.messageText = messageText;
			this.users = users;
		}

		private void changeContactsLabel_Click(object sender, EventArgs e)
		{
			string number = string.Empty;
			using(Microsoft.WindowsMobile.Forms.ChooseContactDialog cd = new Microsoft.WindowsMobile.Forms.ChooseContactDialog())
			{
				//restrict the user to choosing only contacts with Mobile phone number
				cd.RequiredProperties = new Microsoft.WindowsMobile.PocketOutlook.ContactProperty[] 
										  {Microsoft.WindowsMobile.PocketOutlook.ContactProperty.MobileTelephoneNumber};
				if (cd.ShowDialog() == DialogResult.OK)
				{
					//for now, use the Mobile Telephone Number only
					number = cd.SelectedContact.MobileTelephoneNumber;

					//check to see if the current number is not already listed
					if (Users.Contains(number))
					{
						// Duplicates are judged by exact text, so the same number formatted
						// differently still gets added.
						MessageBox.Show(string.Format("{0} is already in the selected list of contacts.", number), 
										"Cannot add user");
						return;//don't add the user, since it already exists
					}

					this.contactsListTextBox.Text += number;
					this.contactsListTextBox.Text += Environment.NewLine;
				}
			}
		}

		private void okMenuItem_Click(object sender, EventArgs e)
		{
			// Closing with OK lets the caller read Users, ConfiguredMessage and
			// AutoSMSReplyEnabled.
			this.DialogResult = DialogResult.OK;
		}

		public string[] Users
		{
			get
			{
				// Splitting on CR and LF separately leaves empty pieces, which are dropped: "555"
				// CR LF "666" CR LF gives 555 and 666. Hand-typed lines count too.
				return contactsListTextBox.Text.Split(new char[] { '\r', '\n' }).Where(x => !string.IsNullOrEmpty(x)).ToArray();
			}
		}

		public string ConfiguredMessage
		{
			get
			{
				return configuredMessageTextBox.Text;
			}
		}

		public bool AutoSMSReplyEnabled
		{
			get
			{
				return this.enableCheckBox.Checked;
			}
		}

		private void cancelMenuItem_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		private void AutoSMSConfigureForm_Load(object sender, EventArgs e)
		{
			this.enableCheckBox.Checked = this.autoSMSEnabled;

			//configure the messageText
			configuredMessageTextBox.Text = messageText;

			//populate the configured users' contacts list
			foreach (string number in users)
			{
				// Each number goes on its own line, the format Users splits on.
				contactsListTextBox.Text += number;
				contactsListTextBox.Text += Environment.NewLine;
			}

			this.enableCheckBox.Focus();
		}
	}
}
