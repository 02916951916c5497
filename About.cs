/*
 * A dialog that shows an application's name, version, description, author and contact details in
 * labels. Each property reads and writes its label's text, and OK closes the dialog with
 * DialogResult.OK.
 */
using System;
using System.Windows.Forms;

namespace Zenterex.Mobile.WhereAmI
{
	public partial class About : Form
	{
		public About()
		{
			InitializeComponent();
		}

		public string ApplicationName
		{
			get { return applicationNameLabel.Text; }
			set { applicationNameLabel.Text = value; }
		}

		public string Version
		{
			get { return versionLabel.Text; }
			// The getter returns the prefixed label text, so setting "1.0" and reading it back
			// gives "Version 1.0", not the value that was set.
			set { versionLabel.Text = "Version " + value; }
		}

		public string ApplicationDescription
		{
			get { return descriptionLabel.Text; }
			set { descriptionLabel.Text = value; }
		}

		public string Author
		{
			get { return authorLabel.Text; }
			set { authorLabel.Text = value; }
		}

		public string ContactInfo
		{
			get { return contactInfoLabel.Text; }
			set { contactInfoLabel.Text = value; }
		}

		private void okMenuItem_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
		}
	}
}
