using System;
using System.IO;
using System.Xml.Serialization;

namespace Zenterex.Mobile.WhereAmI
{
	/// <summary>
	/// XmlSerializer persists only the public read/write properties; the field initializers supply
	/// defaults for elements absent from the file.
	/// </summary>
	[Serializable]
	public class Settings
	{
		const string settingsFileName = "wamisettings.xml";
		string configuredMessageText = "wami rocks";
		bool autoRespondToSMS;
		string[] configuredUsers = new string[] { };
		bool playSoundsOnEvents;
		string soundPlayLocationGroup = "";
		/// <summary>
		/// Duration for checking the distance fields
		/// </summary>
		string timeSpanToDestinationAsString = TimeSpan.FromMinutes(30).ToString();//30 minutes is the default interval
		/// <summary>
		/// Location of the alert sound file
		/// </summary>
		string pathToSoundFile = @"\Windows\Alarm-WakeUp.wma";
				
		/// <summary>
		/// Computed once per run: the wami folder under the application data folder.
		/// </summary>
		static string settingsPath = Path.Combine (System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), Program.ShortApplicationName);

		public Settings(){}

		public static Settings Load()
		{
			CheckAndCreateDir();

			string settingsFullPath = Path.Combine(settingsPath, settingsFileName);
			// On first run the defaults are written out so later loads find the file.
			if (!File.Exists(settingsFullPath)) //just create the settings file
			{
				Settings settings = new Settings();
				settings.Save();
				return settings;
			}
			
			using (StreamReader sr = new StreamReader(settingsFullPath))
			{
				XmlSerializer xmlSerializer = new XmlSerializer(typeof(Settings));
				// Malformed XML makes Deserialize throw; nothing here catches it.
				return xmlSerializer.Deserialize(sr) as Settings;
			}
		}

		private static void CheckAndCreateDir()
		{
			if (!Directory.Exists(settingsPath))
			{
				Directory.CreateDirectory(settingsPath);
			}
		}

		public void Save()
		{
			CheckAndCreateDir();

			string settingsFullPath = Path.Combine(settingsPath, settingsFileName);
			// Any existing file is overwritten.
			using (StreamWriter sw = new StreamWriter(settingsFullPath))
			{
				XmlSerializer xmlSerializer = new XmlSerializer(typeof(Settings));
				xmlSerializer.Serialize(sw, this);
			}
		}

		public bool AutoRespondToSMS
		{
			get { return autoRespondToSMS; }
			set { autoRespondToSMS = value; }
		}
		/// <summary>
		/// The Message Text that should be received before sending a reply SMS
		/// </summary>
		public string ConfiguredMessageText
		{
			get { return configuredMessageText; }
			set { configuredMessageText = value; }
		}
		/// <summary>
		/// Users for whom the wami should auto respond.
		/// </summary>
		public string[] ConfiguredUsers
		{
			get { return configuredUsers; }
			set { configuredUsers = value; }
		}
		/// <summary>
		/// indicator to indicate the user's wish to play sounds when one of the events like destination-reached,
		/// or start/end location is triggered
		/// </summary>
		public bool PlaySoundsOnEvents
		{
			get { return playSoundsOnEvents; }
			set { playSoundsOnEvents = value; }
		}
		/// <summary>
		/// The name of the location group where the sound is to be played.
		/// </summary>
		public string SoundPlayLocationGroupName
		{
			set { soundPlayLocationGroup = value; }
			get { return soundPlayLocationGroup; }
		}
		/// <summary>
		/// Time interval for checking the distance..
		/// </summary>
		[XmlIgnore]
		public TimeSpan TimeSpanToDestination
		{
			get
			{
				// An empty string means zero; any other text that TimeSpan.Parse rejects throws on
				// every read.
				if (string.IsNullOrEmpty(timeSpanToDestinationAsString))
					return TimeSpan.Zero;

				return TimeSpan.Parse(timeSpanToDestinationAsString);
			}
			set { TimeSpanToDestinationAsString = value.ToString(); }
		}
		/// <summary>
		/// This string is the persisted form, since the TimeSpan property is XmlIgnore'd; 30
		/// minutes is stored as "00:30:00".
		/// </summary>
		public string TimeSpanToDestinationAsString
		{
			get { return timeSpanToDestinationAsString; }
			set { timeSpanToDestinationAsString = value; }
		}
		/// <summary>
		/// Path to the sound file played while system nears the destination, start or end location..
		/// </summary>
		public string SoundFilePath
		{
			get { return  pathToSoundFile; }
			set { pathToSoundFile = value; }
		}
	}
}
