/*
 * Exercises the route model, the route tracker, notifications, the cell-broadcast file watcher,
 * settings and the sound player directly, without windows. Most tests build the five-point route
 * from NewRoute, save it into a fresh routes folder and load it back, so they check the loaded
 * copy, and Find then picks points from that copy by name. A ReportingNotifier lets a test raise
 * each location report itself and read the tracker's events in the order they came. Tests that
 * touch the phone folder first point WAMI_PHONE at a fresh one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Xunit;
using Zenterex.Mobile.WhereAmI;

namespace Wami.Tests
{
    /// <summary>
    /// Reports what a test tells it, as LocationChangeNotifier reports the phone's cell broadcast.
    /// </summary>
    class ReportingNotifier : ILocationChangeNotifier
    {
        public event EventHandler<LocationChangeNotificationEventArgs> LocationChanged;
        public void Initialize() { }
        public void Dispose() { }

        /// <summary>
        /// Raises LocationChanged synchronously, so the tracker's handlers have run and recorded
        /// their events before Report returns, which lets the tests index the lists right after
        /// each call.
        /// </summary>
        public void Report(string name, string cellTowerId)
        {
            LocationChanged(this, new LocationChangeNotificationEventArgs(name, cellTowerId));
        }
    }

    public class ModelTests
    {
        /// <summary>
        /// North(n1) 5 Mid(m1 "Junction", m2) 10 South(s1 "Junction") 20 North again(n2), as
        /// groups North, Mid (special) and South (special); minutes between the points.
        /// </summary>
        internal static Route NewRoute(string name)
        {
            var route = new Route { Name = name };
            var north = new LocationGroup("North");
            var mid = new LocationGroup("Mid", true);
            var south = new LocationGroup("South", true);
            foreach (var group in new[] { north, mid, south }) route.Associate(group);
            // Both Junction points are made directly rather than through Associate, so one name
            // lies in two groups, and only the first carries tower id 7_1.
            var points = new[] { route.Associate(north, "n1"), new Location("Junction") { CellTowerId = "7_1" }, route.Associate(mid, "m2"), new Location("Junction"), route.Associate(north, "n2") };
            // InsertFirst puts this Junction ahead of m2 in Mid's list, though m2 was associated
            // first.
            mid.InsertFirst(points[1]);
            south.AddLocation(points[3]);
            route.LocationGroups = new LocationGroup[0];
            route.AddNextRoutePoint(points[0], TimeSpan.Zero);
            // Each point after the first gets the minutes from the one before it: n1 to Junction
            // 5, Junction to m2 2, m2 to the South Junction 10, and that Junction to n2 20, which
            // is 37 in all.
            int[] minutes = { 5, 2, 10, 20 };
            for (int i = 1; i < points.Length; i++) route.AddNextRoutePoint(points[i], TimeSpan.FromMinutes(minutes[i - 1]));
            return route;
        }

        /// <summary>
        /// The route as a file of its own, read back as the program reads it.
        /// </summary>
        static Route SavedAndLoaded(Route route)
        {
            // A new folder on each call means RouteNames holds only this route, so Single()
            // succeeds.
            RouteManager.appDataDirectory = App.NewFolder();
            RouteManager.SaveNew(route);
            return RouteManager.LoadRouteByName(RouteManager.RouteNames.Single());
        }

        static Location Find(Route route, string name, int index = 0)
        {
            // Points are searched across the groups in their order, so index picks among points
            // that share a name; in NewRoute's route, Junction 0 is Mid's and Junction 1 is
            // South's.
            return route.LocationGroups.SelectMany(g => g.Locations).Where(l => l.Name == name).ElementAt(index);
        }

        [Fact]
        public void RouteFilesAreSavedListedAndLoadedLinkedAgain()
        {
            // The Routes folder inside the new folder does not exist yet, so the save must make
            // it.
            RouteManager.appDataDirectory = Path.Combine(App.NewFolder(), "Routes");
            Route route = NewRoute("Coast / Line");
            RouteManager.SaveNew(route);
            // Saving the same route a second time leaves a second file rather than replacing the
            // first.
            RouteManager.SaveNew(route);
            Assert.Equal(2, RouteManager.RouteFiles.Count());
            // The slash is dropped from the file name, leaving two spaces; Contains is used
            // because the second file needs a different name.
            Assert.Contains("Route-Coast  Line", RouteManager.RouteNames);

            Route loaded = RouteManager.LoadRouteByName("Route-Coast  Line");
            Assert.Equal(new[] { "North", "Mid", "South" }, loaded.LocationGroups.Select(g => g.Name));
            Assert.Equal("n2", loaded.Destination.Name);
            // 5 + 2 + 10 + 20 minutes from n1 to n2.
            Assert.Equal(TimeSpan.FromMinutes(37), loaded.GetTimeTaken(loaded.Start, loaded.Destination));
            // These are the groups reached after n1 in route order; North comes again at the end
            // because n2 lies in it.
            Assert.Equal(new[] { "Mid", "South", "North" }, loaded.GetLocationGroupsAfter(loaded.Start).Select(g => g.Name));

            RouteManager.LoadAllRoutes();
            Assert.Equal(2, RouteManager.Routes.Count());

            // A place visited twice keeps both its points.
            Route loop = new Route { Name = "Loop" };
            var group = new LocationGroup("G");
            loop.Associate(group);
            Location a = loop.Associate(group, "a");
            foreach (Location location in new[] { a, loop.Associate(group, "b"), a }) loop.AddNextRoutePoint(location, TimeSpan.FromMinutes(1));
            // The loop's points are a, b, a, each 1 minute apart, and the repeated a survives the
            // save and load.
            Assert.Equal(new[] { "a", "b", "a" }, SavedAndLoaded(loop).RoutePoints.Select(p => p.Location.Name));
        }

        [Fact]
        public void TheClosestLocationIsTheTowerFirstThenTheSameGroupThenTheNearestAhead()
        {
            Route route = SavedAndLoaded(NewRoute("Closest"));
            Location found;
            // The tower id alone finds Mid's Junction, whatever name is reported.
            Assert.True(route.TryGetClosestLocation("Anything", "7_1", Find(route, "n1"), out found));
            Assert.Same(Find(route, "Junction", 0), found);
            // From m2, the name resolves within m2's own group, Mid.
            Assert.True(route.TryGetClosestLocation("Junction", null, Find(route, "m2"), out found));
            Assert.Same(Find(route, "Junction", 0), found);
            // From n1, whose group has no Junction, the nearest one ahead wins: Mid's at 5 minutes
            // rather than South's at 17.
            Assert.True(route.TryGetClosestLocation("Junction", null, Find(route, "n1"), out found));
            Assert.Same(Find(route, "Junction", 0), found);
            // From n2, the destination, no Junction lies in its group or ahead, yet the call
            // returns true with found null; a name absent from the route returns false instead.
            Assert.True(route.TryGetClosestLocation("Junction", null, Find(route, "n2"), out found));
            Assert.Null(found);
            Assert.False(route.TryGetClosestLocation("Nowhere", null, Find(route, "n1"), out found));
        }

        [Fact]
        public void TheTimeToAGroupAveragesOnlyItsLocationsAhead()
        {
            Route route = SavedAndLoaded(NewRoute("Average"));
            LocationGroup mid = route.LocationGroups[1];
            // From n1, Mid's points lie 5 and 7 minutes ahead, which average to 6.
            Assert.Equal(TimeSpan.FromMinutes(6), route.GetAverageTimeTaken(Find(route, "n1"), mid.Locations));
            // From Mid's Junction only m2 is ahead, 2 minutes away; the Junction itself is not
            // counted, or the average would be 1.
            Assert.Equal(TimeSpan.FromMinutes(2), route.GetAverageTimeTaken(Find(route, "Junction"), mid.Locations));
            // From m2 no Mid point is ahead, which gives zero.
            Assert.Equal(TimeSpan.Zero, route.GetAverageTimeTaken(Find(route, "m2"), mid.Locations));
        }

        [Fact]
        public void TheTrackerRaisesEachPlaceWithTheGroupsAheadOnceAndTheTimes()
        {
            Route route = SavedAndLoaded(NewRoute("Tracked"));
            var notifier = new ReportingNotifier();
            var tracker = new RouteTracker(route, notifier);
            var locations = new List<LocationChangedEventArgs>();
            var times = new List<TimeChangedEventArgs>();
            tracker.LocationChanged += (s, e) => locations.Add(e);
            tracker.TimeChanged += (s, e) => times.Add(e);
            tracker.Initialize();

            Location lastKnown;
            TimeSpan toDestination;
            tracker.GetLastKnownInfo(out lastKnown, out toDestination);
            // Before any report there is no last known place and no time to destination.
            Assert.Equal(new object[] { null, TimeSpan.Zero }, new object[] { lastKnown, toDestination });

            // A report without a name gives an unrecognized location and raises no time event.
            notifier.Report(null, "");
            Assert.False(locations[0].Location.IsRecognized);
            Assert.Empty(times);
            Assert.False(tracker.CanCalculateTimeSpan());

            notifier.Report("n1", "");
            Assert.Equal(new[] { "Mid", "South", "North" }, locations[1].LocationGroupsAfter.Select(g => g.Name));
            Assert.Equal("Mid", locations[1].NextSignificantLocationGroup.Name);
            // The times are 37 minutes to n2 and 6 to Mid, the same average as in the test above.
            Assert.Equal(new TimeChangedEventArgs(TimeSpan.FromMinutes(37), TimeSpan.FromMinutes(6)), times[0]);

            notifier.Report("Siding", "9_9");
            // An unknown name with an unknown tower is passed on unrecognized, with n1 kept as the
            // last known place.
            Assert.Equal(new object[] { "Siding", false, "n1" }, new object[] { locations[2].Location.Name, locations[2].Location.IsRecognized, locations[2].LastKnownLocation.Name });

            // Junction reported after n1 resolves to Mid's, the nearest one ahead, while these
            // args still give n1, the place recognized before, as the last known one.
            notifier.Report("Junction", "");
            Assert.Equal("Mid", locations[3].Location.LocationGroup.Name);
            Assert.Equal("n1", locations[3].LastKnownLocation.Name);

            notifier.Report("n2", "");
            // At the destination the time left is zero and the group time is null, with no
            // significant group ahead.
            Assert.Equal(new TimeChangedEventArgs(TimeSpan.Zero, null), times.Last());
            Assert.Null(locations[4].NextSignificantLocationGroup);
        }

        [Fact]
        public void ConditionsAnswerTheirOwnTriggersOnly()
        {
            Route route = SavedAndLoaded(NewRoute("Notified"));
            var phone = App.NewFolder();
            Environment.SetEnvironmentVariable("WAMI_PHONE", phone);
            var notifier = new ReportingNotifier();
            var tracker = new RouteTracker(route, notifier);
            tracker.Initialize();
            var sms = new SMSHandler();
            var manager = new NotificationManager("Jo", tracker, sms, sms);

            // Registers an answer to an incoming SMS with this text; no SMS arrives, so it must
            // write nothing.
            manager.NotifyUserWhenSMSInput(new[] { "5550001" }, "where");
            manager.NotifyUserWhenLocationReached(new[] { "5550002" }, Find(route, "m2"));
            // The tower id places the phone at Mid's Junction, then m2 fires the location
            // condition, and reaching n2 adds no further line.
            notifier.Report("Junction", "7_1");
            notifier.Report("m2", "");
            notifier.Report("n2", "");

            string outbox = Path.Combine(phone, "outbox");
            // Each line is cut just after its last " at ", so the arrival time, which depends on
            // the clock, is left out of the comparison.
            Assert.Equal(new[] { "5550002: Jo is at Mid(m2) and will reach North at " },
                File.ReadAllLines(outbox).Select(l => l.Substring(0, l.LastIndexOf(" at ") + 4)));
        }

        [Fact]
        public void TheCellBroadcastIsReportedWithItsTowerOrByNameAlone()
        {
            var phone = App.NewFolder();
            Environment.SetEnvironmentVariable("WAMI_PHONE", phone);
            var reports = new List<string>();
            using (var notifier = new LocationChangeNotifier())
            {
                notifier.LocationChanged += (s, e) => { lock (reports) reports.Add(e.NewLocation + "|" + e.CellTowerId); };
                notifier.Initialize();
                // With no celltower file yet, the first report has an empty tower id, and the
                // trailing newline is not part of the name.
                File.WriteAllText(Path.Combine(phone, "cellbroadcast"), "Harbour East\n");
                App.WaitFor(() => reports.Count > 0);
                // The tower file is written before the broadcast so that the next report carries
                // it; its space becomes an underscore, as in 1234_56.
                File.WriteAllText(Path.Combine(phone, "celltower"), "1234 56");
                File.WriteAllText(Path.Combine(phone, "cellbroadcast"), "Millbrook");
                App.WaitFor(() => reports.Count > 1);
            }
            // Take(2) checks only the first two reports.
            Assert.Equal(new[] { "Harbour East|", "Millbrook|1234_56" }, reports.Take(2));
        }

        [Fact]
        public void TheCellBroadcastSettingIsReadFromTheRegistry()
        {
            // CreateSubKey opens the key or makes it, and the notification setting then follows
            // its Enable value.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"ControlPanel\CellBroadcast"))
            {
                key.SetValue("Enable", 1);
                Assert.True(LocationChangeNotifier.IsDeviceLocationChangeNotificationEnabled());
                key.SetValue("Enable", 0);
                Assert.False(LocationChangeNotifier.IsDeviceLocationChangeNotificationEnabled());
            }
        }

        [Fact]
        public void SettingsAreWrittenWithDefaultsAndReadBack()
        {
            // Reading App.ConfigFolder runs App's static constructor, which points XDG_CONFIG_HOME
            // at that folder, so Settings reads and writes there even when no window test has run
            // first.
            Assert.NotNull(App.ConfigFolder);
            string file = Path.Combine(App.ConfigFolder, "wami", "wamisettings.xml");
            File.Delete(file);
            // Loading with no file present writes one holding the defaults checked below.
            Settings settings = Settings.Load();
            Assert.True(File.Exists(file));
            Assert.Equal(new object[] { "wami rocks", false, TimeSpan.FromMinutes(30) },
                new object[] { settings.ConfiguredMessageText, settings.AutoRespondToSMS, settings.TimeSpanToDestination });
            settings.ConfiguredUsers = new[] { "5550001" };
            settings.TimeSpanToDestination = TimeSpan.FromMinutes(5);
            settings.Save();
            Assert.Equal(new object[] { "5550001", TimeSpan.FromMinutes(5) },
                new object[] { Settings.Load().ConfiguredUsers.Single(), Settings.Load().TimeSpanToDestination });
        }

        [Fact]
        public void OneSoundPlaysAtATime()
        {
            var phone = App.NewFolder();
            Environment.SetEnvironmentVariable("WAMI_PHONE", phone);
            string sound = Path.Combine(phone, "a.wav");
            // A missing file is refused with InvalidOperationException and logs nothing.
            Assert.Throws<InvalidOperationException>(() => CustomSoundPlayer.PlaySound(sound));
            File.WriteAllText(sound, "");
            CustomSoundPlayer.PlaySound(sound);
            // A second play while one is going adds nothing to the log; play starts again only
            // after StopPlaying.
            CustomSoundPlayer.PlaySound(sound);
            CustomSoundPlayer.StopPlaying();
            CustomSoundPlayer.PlaySound(sound);
            CustomSoundPlayer.StopPlaying();
            // The sound file in the phone folder logs each play and stop as a line of its own.
            Assert.Equal("play " + sound + "\nstop\nplay " + sound + "\nstop\n", File.ReadAllText(Path.Combine(phone, "sound")));
        }
    }
}
