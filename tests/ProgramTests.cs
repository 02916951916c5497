/*
 * Drives the real main window from end to end through App: each test gets a fresh phone folder,
 * with the sample route copied into its routes folder unless asked otherwise, and acts as the
 * phone and the user would. The phone side is played by writing celltower and cellbroadcast files,
 * with the tower written first so that the broadcast report carries it, and by writing contacts
 * and inbox files, while menus, controls and message boxes are worked on the UI thread. Assertions
 * read labels, open forms, saved settings and the outbox and sound logs. A route picker or message
 * box opens at start, so each test closes or answers it before it uses the main menu.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;
using Zenterex.Mobile.WhereAmI;

namespace Wami.Tests
{
    public class ProgramTests
    {
        [Fact]
        public void StartOpensTheMainWindowWithTheRoutePickerAndCloseEndsIt()
        {
            using (var app = new App())
            {
                Assert.Equal("Where am I?", app.Ui(() => app.Main.Text));
                Assert.Equal(new[] { "Options", "Close" }, app.Ui(() => app.Main.Menu.MenuItems.Cast<MenuItem>().Select(m => m.Text).ToArray()));
                var picker = app.Form<RouteSelectorForm>();
                var routes = app.Control<ListView>(picker, "routesList");
                // The picker lists the copied route file by its name without .txt; the list is
                // polled until it has items.
                Assert.Equal("Route-HarbourLine", App.WaitFor(() => app.Ui(() => routes.Items.Count > 0 ? routes.Items[0].Text : null)));
                app.Click(picker, "Cancel");
                // Cancel hides the picker.
                Assert.True(App.WaitFor(() => app.Ui(() => !picker.Visible)));
                app.Click(app.Main, "Close");
                // Close on the main menu disposes the main window.
                Assert.True(App.WaitFor(() => app.Main.IsDisposed));
            }
        }
    
        [Fact]
        public void SelectRouteSaysWhenThereAreNoRoutes()
        {
            using (var app = new App(sampleRoute: false))
            {
                // With an empty routes folder, a message box appears instead of the picker, and
                // once it closes no picker is left.
                app.Close(app.MessageBox("No routes available to load."));
                Assert.True(App.WaitFor(() => app.Ui(() => !App.OpenForms().OfType<RouteSelectorForm>().Any())));
            }
        }

        [Fact]
        public void SelectRouteAsksForAChoiceThenLoadsTheChosenRoute()
        {
            using (var app = new App())
            {
                var picker = app.Form<RouteSelectorForm>();
                // Ok with nothing selected asks for a choice and keeps the picker open, so
                // LoadSampleRoute can still choose the first route.
                app.Click(picker, "Ok");
                app.Close(app.MessageBox("Please select a route."));

                app.LoadSampleRoute();
                Assert.Equal("Riverside", app.Text(app.Main, "destinationLabel"));
                // No place has been reported yet, so the arrival time stays unknown.
                Assert.Equal("<Unknown>", app.Text(app.Main, "destinationETALabel"));
            }
        }
    
        [Fact]
        public void TrackingShowsTheLocationTheGroupsAheadAndTheirETA()
        {
            using (var app = new App())
            {
                // Both files are written before the route loads, and the loaded route shows this
                // cell's place without a further report.
                app.Write("celltower", "1002 10");
                app.Write("cellbroadcast", "Harbour East");
                app.LoadSampleRoute();
                Assert.Equal("Harbour", App.WaitFor(() => app.Text(app.Main, "locationGroupLabel") == "Harbour" ? "Harbour" : null));
                Assert.Equal("Harbour East", app.Text(app.Main, "locationLabel"));
                // The time to destination is shown in hours and minutes.
                Assert.Equal("1h 7m", app.Text(app.Main, "destinationTimeSpanLabel"));
                // The ETA is a clock time, optionally preceded by two digits and a word.
                Assert.Matches(@"^(\d\d \w+ )?\d\d:\d\d$", app.Text(app.Main, "destinationETALabel"));

                var groups = app.Control<ComboBox>(app.Main, "locationGroupsComboBox");
                // The selector lists the groups ahead of Harbour; Oakfield is preselected although
                // Millbrook comes first, and changing the selection changes the minutes in
                // brackets.
                Assert.Equal(new[] { "Millbrook", "Oakfield", "Riverside" }, app.Ui(() => groups.Items.Cast<LocationGroup>().Select(g => g.Name).ToArray()));
                Assert.Equal("Oakfield", app.Ui(() => groups.Text));
                Assert.EndsWith("(34m)", app.Text(app.Main, "locationGroupETALabel"));
                app.Ui(() => groups.SelectedIndex = 0);
                Assert.EndsWith("(12m)", app.Text(app.Main, "locationGroupETALabel"));

                // A place the route does not know shows grey, with the last known one beside it.
                app.Write("celltower", "9999 99");
                app.Write("cellbroadcast", "Siding 4");
                App.WaitFor(() => app.Text(app.Main, "locationLabel") == "Siding 4");
                Assert.Equal(System.Drawing.Color.Gray, app.Ui(() => app.Control<Label>(app.Main, "locationLabel").ForeColor));
                // The last known label joins group and place as Group (Place).
                Assert.Equal("Harbour (Harbour East)", app.Text(app.Main, "lastKnownLocationLabel"));

                // Past the last group before the destination, the selector hides.
                app.Write("celltower", "3002 30");
                app.Write("cellbroadcast", "Oakfield Park");
                App.WaitFor(() => app.Text(app.Main, "locationGroupLabel") == "Oakfield");
                // From Oakfield Park, 30 minutes are left.
                Assert.Equal("30m", app.Text(app.Main, "destinationTimeSpanLabel"));
                Assert.False(app.Ui(() => groups.Visible));

                // Chosen again in the same cell, the route is told where the phone is.
                app.Click(app.Main, "Options", "Select Route");
                // ChooseFirstRoute waits for the picker that this menu command opens.
                app.ChooseFirstRoute();
                App.WaitFor(() => app.Ui(() => !App.OpenForms().OfType<RouteSelectorForm>().Any()));
                Assert.Equal("30m", App.WaitFor(() => app.Text(app.Main, "destinationTimeSpanLabel") == "30m" ? "30m" : null));
            }
        }
    
        [Fact]
        public void TheFirstGroupAheadShowsUnknownOnceNoSpecialGroupIsLeft()
        {
            using (var app = new App(sampleRoute: false))
            {
                // The test starts with no routes, so the route saved below is the only one listed.
                app.Close(app.MessageBox("No routes available"));
                App.WaitFor(() => app.Ui(() => !App.OpenForms().OfType<RouteSelectorForm>().Any()));
                // SaveNew writes into the routes folder App set for this test, which is where the
                // picker looks.
                RouteManager.SaveNew(ModelTests.NewRoute("Loop"));
                // No celltower file is written, so the place is found by its name alone.
                app.Write("cellbroadcast", "n1");
                app.Click(app.Main, "Options", "Select Route");
                app.ChooseFirstRoute();
                App.WaitFor(() => app.Text(app.Main, "locationGroupLabel") == "North");
                // Mid is the first special group ahead of n1, and its ETA is 6 minutes, the
                // average of its Junction and m2, which are 5 and 7 minutes ahead.
                Assert.Equal("Mid", app.Ui(() => app.Control<ComboBox>(app.Main, "locationGroupsComboBox").Text));
                Assert.EndsWith("(6m)", app.Text(app.Main, "locationGroupETALabel"));

                // Back in the same group with nothing special ahead, the selector is kept.
                app.Write("cellbroadcast", "n2");
                App.WaitFor(() => app.Text(app.Main, "locationLabel") == "n2");
                Assert.Equal("<Unknown>", App.WaitFor(() => app.Text(app.Main, "locationGroupETALabel") == "<Unknown>" ? "<Unknown>" : null));
            }
        }

        [Fact]
        public void AutoSMSRepliesToAListedContactSendingTheConfiguredText()
        {
            using (var app = new App())
            {
                // Each contacts line is name;number, and the entry with no number is left out of
                // the chooser's list.
                app.Write("contacts", "Bob;+15550001\nNo Mobile;\nAnn;+15550002\n");
                app.Write("celltower", "1002 10");
                app.Write("cellbroadcast", "Harbour East");
                app.LoadSampleRoute();

                app.Click(app.Main, "Options", "Configure Auto SMS");
                var configure = app.Form<AutoSMSConfigureForm>();
                Assert.Equal("wami rocks", app.Text(configure, "configuredMessageTextBox"));
                app.Ui(() => app.Control<CheckBox>(configure, "enableCheckBox").Checked = true);
                var addContact = app.Control<LinkLabel>(configure, "changeContactsLabel");
                // The same first contact is chosen twice, and the second time is refused with the
                // message box closed below.
                for (int i = 0; i < 2; i++)
                {
                    app.ClickControl(addContact);
                    var chooser = app.Form<Microsoft.WindowsMobile.Forms.ChooseContactDialog>();
                    var contacts = app.Control<ListBox>(chooser, "contactsList");
                    Assert.Equal(new[] { "Bob (+15550001)", "Ann (+15550002)" }, app.Ui(() => contacts.Items.Cast<object>().Select(c => c.ToString()).ToArray()));
                    app.Ui(() => contacts.SelectedIndex = 0);
                    app.Click(chooser, "OK");
                }
                app.Close(app.MessageBox("+15550001 is already in the selected list of contacts."));
                app.Click(configure, "OK");
                App.WaitFor(() => app.Ui(() => configure.IsDisposed));
                var saved = Settings.Load();
                Assert.True(saved.AutoRespondToSMS);
                // Only one copy of the contact is saved.
                Assert.Equal(new[] { "+15550001" }, saved.ConfiguredUsers);

                // Messages are taken in name order: only the last one is answered.
                System.IO.Directory.CreateDirectory(System.IO.Path.Combine(app.Phone, "inbox"));
                // Inbox files hold the sender, then the text; the first sender is not a configured
                // contact, the second text has an extra "!", and only the third matches both.
                app.Write("inbox/1", "+15550002\nwami rocks");
                app.Write("inbox/2", "+15550001\nwami rocks!");
                app.Write("inbox/3", "+15550001\nwami rocks");
                // The outbox is polled until it has text.
                string outbox = App.WaitFor(() => app.Read("outbox") == "" ? null : app.Read("outbox"));
                // The reply names the owner from the phone folder, the current group and place,
                // and the destination.
                Assert.Matches(@"^\+15550001: Jane is at Harbour\(Harbour East\) and will reach Riverside at .+\n$", outbox);

                // Disabled, nothing is answered.
                app.Click(app.Main, "Options", "Configure Auto SMS");
                configure = app.Form<AutoSMSConfigureForm>();
                app.Ui(() => app.Control<CheckBox>(configure, "enableCheckBox").Checked = false);
                app.Click(configure, "OK");
                App.WaitFor(() => app.Ui(() => configure.IsDisposed));
                app.Write("inbox/4", "+15550001\nwami rocks");
                // A fixed wait, since a reply that never comes cannot be polled for.
                System.Threading.Thread.Sleep(2500);
                Assert.Equal(outbox, app.Read("outbox"));
            }
        }
    
        [Fact]
        public void AlarmSoundsOnceAtTheChosenGroupAndOnceAtTheChosenTimeBeforeArrival()
        {
            using (var app = new App())
            {
                // The picker is cancelled so that no route is loaded.
                app.Click(app.Form<RouteSelectorForm>(), "Cancel");
                app.Click(app.Main, "Options", "Configure Alarm");
                app.Close(app.MessageBox("Configuring Play Sound requires a valid route. Please select a route first."));

                app.Write("celltower", "1002 10");
                app.Write("cellbroadcast", "Harbour East");
                app.Click(app.Main, "Options", "Select Route");
                app.LoadSampleRoute();
                string soundFile = System.IO.Path.Combine(app.Phone, "alarm.wav");
                // An empty alarm file is enough, as in the sound player test.
                app.Write("alarm.wav", "");

                app.Click(app.Main, "Options", "Configure Alarm");
                var configure = app.Form<SoundConfigureForm>();
                Assert.Equal(@"\Windows\Alarm-WakeUp.wma", app.Text(configure, "soundFileTextBox"));
                Assert.Equal(30m, app.Ui(() => app.Control<NumericUpDown>(configure, "minutesUpDown").Value));
                var groups = app.Control<ComboBox>(configure, "locationGroupsComboBox");
                // (none) heads the list of all the route's groups, so index 2 below is Millbrook.
                Assert.Equal(new[] { "(none)", "Harbour", "Millbrook", "Oakfield", "Riverside" }, app.Ui(() => groups.Items.Cast<object>().Select(g => g.ToString()).ToArray()));
                app.Ui(() => app.Control<CheckBox>(configure, "enableCheckBox").Checked = true);
                app.Ui(() => app.Control<TextBox>(configure, "soundFileTextBox").Text = soundFile);
                app.Ui(() => groups.SelectedIndex = 2);
                app.Ui(() => app.Control<NumericUpDown>(configure, "minutesUpDown").Value = 40);
                app.Click(configure, "OK");
                App.WaitFor(() => app.Ui(() => configure.IsDisposed));
                var saved = Settings.Load();
                // The chosen 40 minutes are saved as TimeSpanToDestination.
                Assert.Equal(new object[] { true, soundFile, "Millbrook", System.TimeSpan.FromMinutes(40) },
                    new object[] { saved.PlaySoundsOnEvents, saved.SoundFilePath, saved.SoundPlayLocationGroupName, saved.TimeSpanToDestination });

                app.Write("celltower", "2001 20");
                // Reaching Millbrook opens the alarm window; Stop ends the sound, so the log shows
                // one play, then stop.
                app.Write("cellbroadcast", "Millbrook");
                app.Click(app.Form<SoundPlayForm>(), "Stop");
                string once = "play " + soundFile + "\nstop\n";
                Assert.Equal(once, app.ReadWhen("sound", once));
                App.WaitFor(() => app.Ui(() => !App.OpenForms().OfType<SoundPlayForm>().Any()));

                // 35 minutes before arrival; closing the form stops the sound too.
                app.Write("celltower", "3001 30");
                // Oakfield Junction is within the 40 minutes set, so the alarm sounds a second
                // time.
                app.Write("cellbroadcast", "Oakfield Junction");
                app.Close(app.Form<SoundPlayForm>());
                Assert.Equal(once + once, app.ReadWhen("sound", once + once));
                // After the close, no alarm window is left.
                Assert.Null(app.Ui(() => App.OpenForms().OfType<SoundPlayForm>().FirstOrDefault()));
            }
        }

        [Fact]
        public void AlarmWithAMissingSoundFileSaysSo()
        {
            using (var app = new App())
            {
                app.Write("celltower", "1002 10");
                app.Write("cellbroadcast", "Harbour East");
                // These settings are saved before the route loads and point Millbrook's alarm at a
                // file that does not exist.
                new Settings { PlaySoundsOnEvents = true, SoundFilePath = "/no/such/alarm.wav", SoundPlayLocationGroupName = "Millbrook" }.Save();
                app.LoadSampleRoute();
                app.Write("celltower", "2001 20");
                app.Write("cellbroadcast", "Millbrook");
                // Arriving shows an error window instead of playing, and the sound log stays
                // empty.
                app.Close(app.Form<Form>(f => f.Text == "Could not play sound"));
                Assert.Equal("", app.Read("sound"));
            }
        }

        [Fact]
        public void AboutShowsTheProgramAndItsAuthor()
        {
            using (var app = new App())
            {
                app.Click(app.Form<RouteSelectorForm>(), "Cancel");
                app.Click(app.Main, "Options", "About");
                var about = app.Form<About>();
                Assert.Equal("Where Am I?", app.Text(about, "applicationNameLabel"));
                // The version line is built from the program assembly's version.
                Assert.Equal("Version " + typeof(MainForm).Assembly.GetName().Version, app.Text(about, "versionLabel"));
                Assert.Equal("Location based services based on cell broadcast and cell tower id.", app.Text(about, "descriptionLabel"));
                Assert.Equal("Jane Doe", app.Text(about, "authorLabel"));
                Assert.Equal("jane.doe@mail.example", app.Text(about, "contactInfoLabel"));
                app.Click(about, "OK");
                Assert.True(App.WaitFor(() => app.Ui(() => about.IsDisposed)));
            }
        }

        [Fact]
        public void AFailedRouteLoadWritesACrashLogAndSaysWhere()
        {
            using (var app = new App(sampleRoute: false))
            {
                app.Close(app.MessageBox("No routes available"));
                App.WaitFor(() => app.Ui(() => !App.OpenForms().OfType<RouteSelectorForm>().Any()));
                // A truncated route file makes the load fail with an XmlException.
                System.IO.File.WriteAllText(System.IO.Path.Combine(RouteManager.appDataDirectory, "Route-Broken.txt"), "<Route><Name>");
                app.Click(app.Main, "Options", "Select Route");
                app.ChooseFirstRoute();
                var crashed = app.Form<Form>(f => f.Text == "wami crashed");
                // The config folder is shared by the whole run, so Single() depends on earlier
                // logs having been deleted, as this test does at its end.
                string log = System.IO.Directory.GetFiles(System.IO.Path.Combine(App.ConfigFolder, "wami"), "CrashLog-*.txt").Single();
                Assert.Contains("The crash log has been saved at " + log, App.MessageText(crashed));
                Assert.Contains("XmlException", System.IO.File.ReadAllText(log));
                app.Close(crashed);
                // The log is removed so that a later run of this check in the same process finds
                // only its own log.
                System.IO.File.Delete(log);
            }
        }
    }
}
