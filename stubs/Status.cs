// Stand-in for the phone's Microsoft.WindowsMobile.Status: reads the files owner and cellbroadcast.
using System;
using System.Threading;

namespace Microsoft.WindowsMobile.Status
{
    public enum SystemProperty
    {
        PhoneCellBroadcast
    }

    public delegate void ChangeEventHandler(object sender, ChangeEventArgs args);

    public class ChangeEventArgs : EventArgs
    {
        public ChangeEventArgs(object newValue)
        {
            NewValue = newValue;
        }

        public object NewValue { get; private set; }
    }

    /// <summary>
    /// Watches the cellbroadcast file of the phone folder it was made in, about once a second, and
    /// raises Changed with the new text when the text changes, on the thread that made it when that
    /// thread has a SynchronizationContext (a message loop), else on the timer's thread.
    /// </summary>
    public class SystemState : IDisposable
    {
        readonly string folder = Phone.Folder;
        readonly SynchronizationContext context = SynchronizationContext.Current;
        string value;
        Timer timer;

        public static string OwnerName
        {
            get { return Phone.Read(Phone.Folder, "owner"); }
        }

        public static string PhoneCellBroadcast
        {
            get { return Phone.Read(Phone.Folder, "cellbroadcast"); }
        }

        public event ChangeEventHandler Changed;

        public SystemState(SystemProperty property, bool trackStateChanges)
        {
            value = Phone.Read(folder, "cellbroadcast");
            if (trackStateChanges)
                timer = new Timer(Poll, null, 1000, 1000);
        }

        void Poll(object state)
        {
            // A look that is still running when the next one is due lets that one pass.
            if (!Monitor.TryEnter(folder)) return;
            try
            {
                string newValue = Phone.Read(folder, "cellbroadcast");
                if (newValue == value) return;
                value = newValue;
                SendOrPostCallback raise = _ => { if (Changed != null) Changed(this, new ChangeEventArgs(newValue)); };
                if (context != null) context.Post(raise, null);
                else raise(null);
            }
            finally
            {
                Monitor.Exit(folder);
            }
        }

        public void Dispose()
        {
            if (timer != null) timer.Dispose();
        }
    }
}
