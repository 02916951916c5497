using System;
using System.Windows.Forms;

namespace Zenterex.Mobile.WhereAmI
{
	partial class SoundConfigureForm
	{
		private MainMenu mainMenu1;
		private MenuItem okMenuItem;
		private MenuItem cancelMenuItem;
		private CheckBox enableCheckBox;
		private Label soundFileLabel;
		private TextBox soundFileTextBox;
		private Label locationGroupLabel;
		private ComboBox locationGroupsComboBox;
		private Label minutesLabel;
		private NumericUpDown minutesUpDown;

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
			this.cancelMenuItem = new System.Windows.Forms.MenuItem();
			this.enableCheckBox = new System.Windows.Forms.CheckBox();
			this.soundFileLabel = new System.Windows.Forms.Label();
			this.soundFileTextBox = new System.Windows.Forms.TextBox();
			this.locationGroupLabel = new System.Windows.Forms.Label();
			this.locationGroupsComboBox = new System.Windows.Forms.ComboBox();
			this.minutesLabel = new System.Windows.Forms.Label();
			this.minutesUpDown = new System.Windows.Forms.NumericUpDown();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.okMenuItem);
			this.mainMenu1.MenuItems.Add(this.cancelMenuItem);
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
			// enableCheckBox
			// 
			this.enableCheckBox.Dock = System.Windows.Forms.DockStyle.Top;
			this.enableCheckBox.Name = "enableCheckBox";
			this.enableCheckBox.Size = new System.Drawing.Size(240, 30);
			this.enableCheckBox.TabIndex = 0;
			this.enableCheckBox.Text = "Play sounds";
			// 
			// soundFileLabel
			// 
			this.soundFileLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.soundFileLabel.Name = "soundFileLabel";
			this.soundFileLabel.Size = new System.Drawing.Size(240, 23);
			this.soundFileLabel.Text = "Sound file:";
			// 
			// soundFileTextBox
			// 
			this.soundFileTextBox.Dock = System.Windows.Forms.DockStyle.Top;
			this.soundFileTextBox.Name = "soundFileTextBox";
			this.soundFileTextBox.Size = new System.Drawing.Size(240, 30);
			this.soundFileTextBox.TabIndex = 1;
			// 
			// locationGroupLabel
			// 
			this.locationGroupLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.locationGroupLabel.Name = "locationGroupLabel";
			this.locationGroupLabel.Size = new System.Drawing.Size(240, 23);
			this.locationGroupLabel.Text = "Sound at location group:";
			// 
			// locationGroupsComboBox
			// 
			this.locationGroupsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.locationGroupsComboBox.Dock = System.Windows.Forms.DockStyle.Top;
			this.locationGroupsComboBox.Name = "locationGroupsComboBox";
			this.locationGroupsComboBox.Size = new System.Drawing.Size(240, 29);
			this.locationGroupsComboBox.TabIndex = 2;
			// 
			// minutesLabel
			// 
			this.minutesLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.minutesLabel.Name = "minutesLabel";
			this.minutesLabel.Size = new System.Drawing.Size(240, 46);
			this.minutesLabel.Text = "Minutes before arrival (0 for none):";
			// 
			// minutesUpDown
			// 
			this.minutesUpDown.Dock = System.Windows.Forms.DockStyle.Top;
			this.minutesUpDown.Maximum = new decimal(new int[] { 1440, 0, 0, 0 });
			this.minutesUpDown.Name = "minutesUpDown";
			this.minutesUpDown.Size = new System.Drawing.Size(240, 30);
			this.minutesUpDown.TabIndex = 3;
			// 
			// SoundConfigureForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(131F, 131F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 266);
			this.Controls.Add(this.minutesUpDown);
			this.Controls.Add(this.minutesLabel);
			this.Controls.Add(this.locationGroupsComboBox);
			this.Controls.Add(this.locationGroupLabel);
			this.Controls.Add(this.soundFileTextBox);
			this.Controls.Add(this.soundFileLabel);
			this.Controls.Add(this.enableCheckBox);
			this.Menu = this.mainMenu1;
			this.Name = "SoundConfigureForm";
			this.Text = "Configure Alarm";
			this.Load += new System.EventHandler(this.SoundConfigureForm_Load);
			this.ResumeLayout(false);
		}
	}
}
