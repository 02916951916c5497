using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using Zenterex.Mobile.WhereAmI;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Wami.Tests
{
    /// <summary>
    /// Shows MainForm on the UI thread, as Program.Main runs it, with the phone stand-in's
    /// folder, the routes folder and the settings in fresh temporary folders.
    /// </summary>
    sealed class App : IDisposable
    {
        public static readonly string ConfigFolder = NewFolder();
        public readonly string Phone = NewFolder();
        public MainForm Main;

        /// <summary>
        /// One UI thread with one message loop shows every test's window in turn, as the program
        /// has one: Mono posts to the loop of the thread that made the first control. The tests
        /// reach that thread through this control, which keeps its handle while windows come and go.
        /// </summary>
        static Control uiThread;

        static App()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", ConfigFolder);
        }

        static Control StartUiThread()
        {
            Control control = null;
            var made = new ManualResetEvent(false);
            new Thread(() =>
            {
                control = new Control();
                control.CreateControl();
                made.Set();
                while (true)
                {
                    try
                    {
                        Application.Run();
                    }
                    catch (Exception e)
                    {
                        // Mono's controls now and then throw inside their own layout or painting
                        // when another thread has a message box open; the loop goes on, and a test
                        // whose window broke fails on what it checks.
                        Console.Error.WriteLine(e);
                    }
                }
            }) { IsBackground = true }.Start();
            made.WaitOne();
            return control;
        }

        public App(bool sampleRoute = true)
        {
            File.Delete(Path.Combine(ConfigFolder, "wami", "wamisettings.xml"));
            Environment.SetEnvironmentVariable("WAMI_PHONE", Phone);
            File.WriteAllText(Path.Combine(Phone, "owner"), "Jane");
            RouteManager.appDataDirectory = Path.Combine(Phone, "Routes");
            Directory.CreateDirectory(RouteManager.appDataDirectory);
            if (sampleRoute) File.Copy(SampleRoute, Path.Combine(RouteManager.appDataDirectory, "Route-HarbourLine.txt"));

            var created = new ManualResetEvent(false);
            if (uiThread == null) uiThread = StartUiThread();
            uiThread.BeginInvoke(new Action(() =>
            {
                Main = new MainForm();
                created.Set();
                Main.Show();
            }));
            Assert.True(created.WaitOne(30000), "the main window was not made");
            WaitFor(() => Main.IsHandleCreated);
        }

        public static string SampleRoute
        {
            get { return Path.Combine(Path.GetDirectoryName(typeof(App).Assembly.Location), "Route-HarbourLine.txt"); }
        }

        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "wami-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        public void Write(string file, string text)
        {
            File.WriteAllText(Path.Combine(Phone, file), text);
        }

        public string Read(string file)
        {
            string path = Path.Combine(Phone, file);
            return File.Exists(path) ? File.ReadAllText(path) : "";
        }

        /// <summary>
        /// The file's text once it is the expected text, or as it is after the wait.
        /// </summary>
        public string ReadWhen(string file, string expected)
        {
            return WaitFor(() => Read(file) == expected ? expected : null) ?? Read(file);
        }

        /// <summary>
        /// Runs on the UI thread and waits for the result.
        /// </summary>
        public T Ui<T>(Func<T> func)
        {
            return (T)uiThread.Invoke(func);
        }

        public static T WaitFor<T>(Func<T> probe, int seconds = 10)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (true)
            {
                T value = probe();
                if (!Equals(value, default(T)) || DateTime.Now > end) return value;
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// The open form of that type, waiting for it to show; null when none shows.
        /// </summary>
        public T Form<T>(Func<T, bool> where = null) where T : Form
        {
            return WaitFor(() => Ui(() => OpenForms().OfType<T>()
                .FirstOrDefault(f => f.Visible && f.IsHandleCreated && (where == null || where(f)))));
        }

        /// <summary>
        /// The open forms; a message box opened on another thread may change the list meanwhile.
        /// </summary>
        public static Form[] OpenForms()
        {
            while (true)
            {
                try
                {
                    return Application.OpenForms.Cast<Form>().ToArray();
                }
                catch (InvalidOperationException)
                {
                }
            }
        }

        public Form MessageBox(string startingWith)
        {
            return Form<Form>(f => MessageText(f).StartsWith(startingWith));
        }

        public static string MessageText(Form form)
        {
            FieldInfo field = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            return field == null ? "" : (string)field.GetValue(form) ?? "";
        }

        /// <summary>
        /// Clicks a menu command as a user would: it runs later on the UI thread, so a dialog that
        /// it opens does not hold the test.
        /// </summary>
        public void Click(Form form, params string[] path)
        {
            Menu menu = Ui(() => (Menu)form.Menu);
            foreach (string text in path)
                menu = Ui(() => menu.MenuItems.Cast<MenuItem>().First(m => m.Text == text));
            uiThread.BeginInvoke(new Action(() => ((MenuItem)menu).PerformClick()));
        }

        /// <summary>
        /// Clicks a control, such as a link label, later on the UI thread.
        /// </summary>
        public void ClickControl(Control control)
        {
            MethodInfo onClick = typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance);
            uiThread.BeginInvoke(new Action(() => onClick.Invoke(control, new object[] { EventArgs.Empty })));
        }

        public void Close(Form form)
        {
            form.BeginInvoke(new Action(form.Close));
        }

        public T Control<T>(Form form, string name) where T : Control
        {
            return Ui(() => (T)form.Controls.Find(name, true).Single());
        }

        public string Text(Form form, string name)
        {
            return Ui(() => form.Controls.Find(name, true).Single().Text);
        }

        public void ChooseFirstRoute()
        {
            var picker = Form<RouteSelectorForm>();
            var routes = Control<ListView>(picker, "routesList");
            WaitFor(() => Ui(() => routes.Items.Count > 0));
            Ui(() => routes.Items[0].Selected = true);
            Click(picker, "Ok");
        }

        public void LoadSampleRoute()
        {
            ChooseFirstRoute();
            WaitFor(() => Text(Main, "routeNameLabel") == "ETA for Harbour Line");
        }

        public void Dispose()
        {
            // A message box shown on another thread keeps the main window from closing while it is
            // open, so the windows left are asked again until all of them have closed; the next
            // test starts only then.
            for (int tries = 0; tries < 100 && !(Main.IsDisposed && OpenForms().Length == 0); tries++)
            {
                foreach (Form form in OpenForms().Reverse())
                {
                    try
                    {
                        Close(form);
                    }
                    catch (InvalidOperationException)
                    {
                        // the window has closed already
                    }
                }
                Thread.Sleep(100);
            }
            // The real program ends here; these tests go on in the same process, so the closed
            // window's notifier and sound handlers are let go.
            var notifier = typeof(MainForm).GetField("locationChangeNotifier", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Main) as IDisposable;
            if (notifier != null) notifier.Dispose();
            CustomSoundPlayer.StopPlaying();
            foreach (string name in new[] { "PlayingSound", "StoppedPlaying" })
                typeof(CustomSoundPlayer).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
    }
}
