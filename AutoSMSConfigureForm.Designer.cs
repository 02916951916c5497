using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Zenterex.Mobile.WhereAmI
{
	partial class AutoSMSConfigureForm
	{
		private MenuItem okMenuItem;
		private MenuItem cancelMenuItem;
		private MainMenu mainMenu1;
		private CheckBox enableCheckBox;
		private Panel bottomPanel;
		private TextBox contactsListTextBox;
		private Panel topPanel;
		private TextBox configuredMessageTextBox;
		private Label messageTextLabel;
		private LinkLabel changeContactsLabel;
		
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
			this.okMenuItem = new System.Windows.Forms.MenuItem();
			this.cancelMenuItem = new System.Windows.Forms.MenuItem();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.enableCheckBox = new System.Windows.Forms.CheckBox();
			this.bottomPanel = new System.Windows.Forms.Panel();
			this.topPanel = new System.Windows.Forms.Panel();
			this.messageTextLabel = new System.Windows.Forms.Label();
			this.configuredMessageTextBox = new System.Windows.Forms.TextBox();
			this.contactsListTextBox = new System.Windows.Forms.TextBox();
			this.changeContactsLabel = new System.Windows.Forms.LinkLabel();
			this.bottomPanel.SuspendLayout();
			this.topPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// okMenuItem
			// 
			this.okMenuItem.Text = "OK";
			this.okMenuItem.Click += new System.EventHandler(this.okMenuItem_Click);
			// 
			// cancelMenuItem
			// 
			this.cancelMenuItem.Text = "Cancel";
			this.cancelMenuItem.Click += new System.EventHandler(this.cancelMenuItem_Click);
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.okMenuItem);
			this.mainMenu1.MenuItems.Add(this.cancelMenuItem);
			// 
			// enableCheckBox
			// 
			this.enableCheckBox.Dock = System.Windows.Forms.DockStyle.Top;
			this.enableCheckBox.Location = new System.Drawing.Point(0, 0);
			this.enableCheckBox.Name = "enableCheckBox";
			this.enableCheckBox.Size = new System.Drawing.Size(240, 30);
			this.enableCheckBox.TabIndex = 0;
			this.enableCheckBox.Text = "Enable";
			// 
			// bottomPanel
			// 
			this.bottomPanel.Controls.Add(this.contactsListTextBox);
			this.bottomPanel.Controls.Add(this.changeContactsLabel);
			this.bottomPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.bottomPanel.Location = new System.Drawing.Point(0, 91);
			this.bottomPanel.Name = "bottomPanel";
			this.bottomPanel.Size = new System.Drawing.Size(240, 175);
			// 
			// topPanel
			// 
			this.topPanel.Controls.Add(this.messageTextLabel);
			this.topPanel.Controls.Add(this.enableCheckBox);
			this.topPanel.Controls.Add(this.configuredMessageTextBox);
			this.topPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.topPanel.Location = new System.Drawing.Point(0, 0);
			this.topPanel.Name = "topPanel";
			this.topPanel.Size = new System.Drawing.Size(240, 91);
			// 
			// messageTextLabel
			// 
			this.messageTextLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.messageTextLabel.Location = new System.Drawing.Point(0, 30);
			this.messageTextLabel.Name = "messageTextLabel";
			this.messageTextLabel.Size = new System.Drawing.Size(240, 31);
			this.messageTextLabel.Text = "Message text expected:";
			// 
			// configuredMessageTextBox
			// 
			this.configuredMessageTextBox.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.configuredMessageTextBox.Location = new System.Drawing.Point(0, 61);
			this.configuredMessageTextBox.Name = "configuredMessageTextBox";
			this.configuredMessageTextBox.Size = new System.Drawing.Size(240, 30);
			this.configuredMessageTextBox.TabIndex = 0;
			// 
			// contactsListTextBox
			// 
			this.contactsListTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.contactsListTextBox.Location = new System.Drawing.Point(0, 0);
			this.contactsListTextBox.Multiline = true;
			this.contactsListTextBox.Name = "contactsListTextBox";
			this.contactsListTextBox.Size = new System.Drawing.Size(240, 145);
			this.contactsListTextBox.TabIndex = 1;
			// 
			// changeContactsLabel
			// 
			this.changeContactsLabel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.changeContactsLabel.Location = new System.Drawing.Point(0, 145);
			this.changeContactsLabel.Name = "changeContactsLabel";
			this.changeContactsLabel.Size = new System.Drawing.Size(240, 30);
			this.changeContactsLabel.TabIndex = 0;
			this.changeContactsLabel.Text = "Add Contact...";
			this.changeContactsLabel.Click += new System.EventHandler(this.changeContactsLabel_Click);
			// 
			// AutoSMSConfigureForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(131F, 131F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 266);
			this.Controls.Add(this.bottomPanel);
			this.Controls.Add(this.topPanel);
			this.Menu = this.mainMenu1;
			this.Name = "AutoSMSConfigureForm";
			this.Text = "Configure Auto SMS";
			this.Load += new System.EventHandler(this.AutoSMSConfigureForm_Load);
			this.bottomPanel.ResumeLayout(false);
			this.topPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
