using System;
using System.Windows.Forms;

namespace Zenterex.Mobile.WhereAmI
{
	/// <summary>
	/// Shown while CustomSoundPlayer plays. Closing it any way stops the sound, so the next alarm
	/// can play.
	/// </summary>
	public partial class SoundPlayForm : Form
	{
		public SoundPlayForm()
		{
			InitializeComponent();
		}

		private void stopMenuItem_Click(object sender, EventArgs e)
		{
			CustomSoundPlayer.StopPlaying();
		}

		private void SoundPlayForm_Closed(object sender, EventArgs e)
		{
			CustomSoundPlayer.StopPlaying();
		}
	}
}
