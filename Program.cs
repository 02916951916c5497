/*
 * Runs MainForm as the message loop and passes any exception that escapes it to CrashHandler.
 */
using System;
using System.Windows.Forms;
using System.Runtime;

namespace Zenterex.Mobile.WhereAmI
{
	static class Program
	{
		public static string ApplicationName = "Where Am I?";
		/// <summary>
		/// Also names the settings folder under ApplicationData that Settings uses.
		/// </summary>
		public static string ShortApplicationName = "wami";

		[MTAThread]
		static void Main()
		{
			try
			{
				Application.Run(new MainForm());
			}
			catch (Exception ex)
			{
				CrashHandler.HandleCrash(ShortApplicationName, ex);
			}
		}
	}
}
