/*
 * Writes an unhandled exception to a text file named by the current time, in a per-application
 * folder under the user's application data directory, then shows the user where the log was saved.
 * HandleCrash builds the folder from the shared appDataDirectory field and the file name from
 * GetFileNameBasedOnDateTime, so crashes in different seconds get separate files.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Globalization;

namespace Zenterex.Mobile.WhereAmI
{
    public static class CrashHandler
    {
        static string appDataDirectory = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

        public static void HandleCrash(string applicationName, Exception e)
        {
            string crashDir = Path.Combine(appDataDirectory, applicationName);
            if (!Directory.Exists(crashDir)) Directory.CreateDirectory(crashDir);

            // Two crashes within the same second produce the same name, and the StreamWriter below
            // then overwrites the earlier log.
            string crashLogFile = Path.Combine(crashDir, GetFileNameBasedOnDateTime());

            using (StreamWriter writer = new StreamWriter(crashLogFile))
            {
                writer.WriteLine(e.ToString());
                writer.WriteLine(Assembly.GetCallingAssembly().FullName, Assembly.GetCallingAssembly().GetName().Version.ToString());
                writer.WriteLine(Assembly.GetExecutingAssembly().FullName, Assembly.GetExecutingAssembly().GetName().Version.ToString());
            }

            string message = string.Format("{0}. The crash log has been saved at {1}. Help improve {2} by sending the log to {3}",
                e.Message, crashLogFile, applicationName, "crashreports@wami.example");
            MessageBox.Show(message, applicationName + " crashed",
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
        }

        private static string GetFileNameBasedOnDateTime()
        {
            return string.Format(CultureInfo.CurrentCulture, "CrashLog-{0}.txt", DateTime.Now.ToString("dd-MM-yy HH-mm-ss"));
        }
    }
}
