using System;
using System.Windows.Forms;

namespace Zenterex.Mobile.WhereAmI
{
	partial class SoundPlayForm
	{
		private MainMenu mainMenu1;
		private MenuItem stopMenuItem;
		private Label playingLabel;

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
			this.stopMenuItem = new System.Windows.Forms.MenuItem();
			this.playingLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.stopMenuItem);
			// 
			// stopMenuItem
			// 
			this.stopMenuItem.Text = "Stop";
			this.stopMenuItem.Click += new System.EventHandler(this.stopMenuItem_Click);
			// 
			// playingLabel
			// 
			this.playingLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.playingLabel.Font = new System.Drawing.Font("Segoe Condensed", 14F, System.Drawing.FontStyle.Bold);
			this.playingLabel.Name = "playingLabel";
			this.playingLabel.Text = "Alarm";
			this.playingLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// SoundPlayForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(131F, 131F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 266);
			this.Controls.Add(this.playingLabel);
			this.Menu = this.mainMenu1;
			this.Name = "SoundPlayForm";
			this.Text = "Where am I?";
			this.Closed += new System.EventHandler(this.SoundPlayForm_Closed);
			this.ResumeLayout(false);
		}
	}
}
