using System;
using System.Windows.Forms;

namespace Zenterex.Mobile.WhereAmI
{
	partial class About
	{
		private MainMenu mainMenu1;
		private MenuItem okMenuItem;
		private Label applicationNameLabel;
		private Label versionLabel;
		private Label descriptionLabel;
		private Label authorLabel;
		private Label contactInfoLabel;

		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.okMenuItem = new System.Windows.Forms.MenuItem();
			this.applicationNameLabel = new System.Windows.Forms.Label();
			this.versionLabel = new System.Windows.Forms.Label();
			this.descriptionLabel = new System.Windows.Forms.Label();
			this.authorLabel = new System.Windows.Forms.Label();
			this.contactInfoLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.okMenuItem);
			// 
			// okMenuItem
			// 
			this.okMenuItem.Text = "OK";
			this.okMenuItem.Click += new System.EventHandler(this.okMenuItem_Click);
			// 
			// applicationNameLabel
			// 
			this.applicationNameLabel.Font = new System.Drawing.Font("Segoe Condensed", 14F, System.Drawing.FontStyle.Bold);
			this.applicationNameLabel.Location = new System.Drawing.Point(3, 3);
			this.applicationNameLabel.Name = "applicationNameLabel";
			this.applicationNameLabel.Size = new System.Drawing.Size(234, 31);
			// 
			// versionLabel
			// 
			this.versionLabel.Location = new System.Drawing.Point(3, 37);
			this.versionLabel.Name = "versionLabel";
			this.versionLabel.Size = new System.Drawing.Size(234, 23);
			// 
			// descriptionLabel
			// 
			this.descriptionLabel.Location = new System.Drawing.Point(3, 66);
			this.descriptionLabel.Name = "descriptionLabel";
			this.descriptionLabel.Size = new System.Drawing.Size(234, 92);
			// 
			// authorLabel
			// 
			this.authorLabel.Location = new System.Drawing.Point(3, 164);
			this.authorLabel.Name = "authorLabel";
			this.authorLabel.Size = new System.Drawing.Size(234, 23);
			// 
			// contactInfoLabel
			// 
			this.contactInfoLabel.Location = new System.Drawing.Point(3, 193);
			this.contactInfoLabel.Name = "contactInfoLabel";
			this.contactInfoLabel.Size = new System.Drawing.Size(234, 23);
			// 
			// About
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(131F, 131F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 266);
			this.Controls.Add(this.applicationNameLabel);
			this.Controls.Add(this.versionLabel);
			this.Controls.Add(this.descriptionLabel);
			this.Controls.Add(this.authorLabel);
			this.Controls.Add(this.contactInfoLabel);
			this.Menu = this.mainMenu1;
			this.Name = "About";
			this.Text = "About";
			this.ResumeLayout(false);
		}
	}
}
