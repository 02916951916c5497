/*
 * Watches the phone's cell broadcast text and the serving cell tower, and raises LocationChanged
 * when the place looks new. Three triggers feed one check: the SystemState change event for the
 * broadcast text, a one-minute timer, and a direct call in Initialize. Each check asks the radio
 * interface layer for tower info. The reply arrives on a native callback, which stores the cell id
 * in a shared field and signals an event that the asking thread waits on. The check runs under a
 * lock, so triggers take turns and listeners are called while it is held.
 */
namespace Zenterex.Mobile.WhereAmI
{
    using System;
    using System.Runtime.InteropServices;
    using System.Threading;

    using Microsoft.Win32;
    using System.Reflection;
    using Microsoft.WindowsMobile.Status;

    public class LocationChangeNotificationEventArgs : EventArgs
    {
        private string newLocation;
        
        private string cellTowerId;

        public LocationChangeNotificationEventArgs(string newLocation, string cellTowerId)
        {
            this.newLocation = newLocation;
            this.cellTowerId = cellTowerId;
        }

        public string NewLocation
        {
            get { return newLocation; }
        }

        public string CellTowerId
        {
            get { return cellTowerId; }
        }
    }

    public class LocationChangeNotifier : ILocationChangeNotifier, IDisposable
    {
        #region dll calls

        /// <summary>
        /// Mirrors the native cell tower record field for field and in order, so PtrToStructure can
        /// copy the callback's data into it; only the cell id and area code are read.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private class RILCELLTOWERINFO
        {
            public uint cbSize;
            public uint dwParams;
            public uint dwMobileCountryCode;
            public uint dwMobileNetworkCode;
            public uint dwLocationAreaCode;
            public uint dwCellID;
            public uint dwBaseStationID;
            public uint dwBroadcastControlChannel;
            public uint dwRxLevel;
            public uint dwRxLevelFull;
            public uint dwRxLevelSub;
            public uint dwRxQuality;
            public uint dwRxQualityFull;
            public uint dwRxQualitySub;
            public uint dwIdleTimeSlot;
            public uint dwTimingAdvance;
            public uint dwGPRSCellID;
            public uint dwGPRSBaseStationID;
            public uint dwNumBCCH;
            public RILCELLTOWERINFO()
            {
            }
        }

        private delegate void RILRESULTCALLBACK(uint dwCode, IntPtr hrCmdID, IntPtr lpData, uint cbData, uint dwParam);
        private delegate void RILNOTIFYCALLBACK(uint dwCode, IntPtr lpData, uint cbData, uint dwParam);

        [DllImport("ril.dll")]
        private static extern IntPtr RIL_Initialize(UInt32 dwIndex, LocationChangeNotifier.RILRESULTCALLBACK pfnResult,
                        LocationChangeNotifier.RILNOTIFYCALLBACK pfnNotify, UInt32 dwNotificationClasses,
                        UInt32 dwParam, out IntPtr lphRil);

        [DllImport("ril.dll")]
        private static extern IntPtr RIL_GetCellTowerInfo(IntPtr hRil);

        [DllImport("ril.dll")]
        private static extern IntPtr RIL_Hangup(IntPtr hRil);

        [DllImport("ril.dll")]
        private static extern IntPtr RIL_Deinitialize(IntPtr hRil);

        #endregion

        #region Fields

        /// <summary>
        /// Set by the result callback, even when it gets no data, and waited on by GetCellTowerId;
        /// as an auto-reset event, each Set releases one wait.
        /// </summary>
        AutoResetEvent cellTowerDataReturned = new AutoResetEvent(false);
        /// <summary>
        /// Written by the result callback and read back as the latest tower id; until the reply
        /// lands, it still holds the previous id.
        /// </summary>
        string currentCellId = "";
        /// <summary>
        /// Kept for the notifier's life, so the collector cannot free the delegate that the radio
        /// layer calls back.
        /// </summary>
        RILRESULTCALLBACK resultCallback;

        private SystemState cellBroadcastChanged;

        bool initialized = false;

        object lockObj = new object();

        private event EventHandler<LocationChangeNotificationEventArgs> locationChanged;

        public event EventHandler<LocationChangeNotificationEventArgs> LocationChanged
        {
            // Synchronized locks the notifier instance while the handler list changes, so adds and
            // removes from different threads do not interleave.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { locationChanged += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { locationChanged -= value; }
        }

        Timer minuteTimer;

        #endregion

        public LocationChangeNotifier()
        {
            resultCallback = RILResultCallback;
        }

        #region Static methods

        public static bool IsDeviceLocationChangeNotificationEnabled()
        {
            try
            {
                // A missing key gives a null RegistryKey, and a non-integer value fails the cast;
                // either exception ends in the catch, and the method answers false.
                using (RegistryKey CellBroadcast = Registry.CurrentUser.OpenSubKey(@"ControlPanel\CellBroadcast"))
                {
                    return (int)CellBroadcast.GetValue("Enable") == 1;
                }
            }
            catch (Exception)
            {
            }
            return false; 
        }

        #endregion 

        #region Public interface

        /// <summary>
        /// The timer restarts on every call, including repeated ones, and the current place is
        /// raised again for a new listener. The cell broadcast subscription is created only once.
        /// </summary>
        public void Initialize()
        {
            if (minuteTimer != null) minuteTimer.Dispose();
            // Emptying the stored id makes the next check compare against nothing, so any
            // non-empty tower id is reported as new.
            currentCellId = "";
            // A zero due time makes the first tick come at once on a pool thread, alongside the
            // direct call below; the lock keeps the two from overlapping.
            minuteTimer = new Timer(PeriodicLocationWatch, null, TimeSpan.Zero, TimeSpan.FromMinutes(1.0));

            TryRaiseLocationChanged(SystemState.PhoneCellBroadcast);
            if (initialized) return;
            cellBroadcastChanged = new SystemState(SystemProperty.PhoneCellBroadcast, true);
            cellBroadcastChanged.Changed += new ChangeEventHandler(this.cellBroadcastChanged_Changed); 
            initialized = true;
        }

        void cellBroadcastChanged_Changed(object sender, ChangeEventArgs args)
        {
            TryRaiseLocationChanged((string)args.NewValue);
        }

        #endregion

        #region Private methods

        private void TryRaiseLocationChanged(string location)
        {
            string oldId;
            string cellId;
            
            lock (lockObj)
            {
                // The old id has to be copied before GetCellTowerId, because the callback
                // overwrites this same field with the new one.
                oldId = currentCellId;
                cellId = GetCellTowerId();
                if (ShouldRaiseLocationChange(location, cellId, oldId))
                {
                    RaiseLocationChanged(location, cellId);
                }
            }
        }

        private void RaiseLocationChanged(string location, string cellId)
        {
            if (locationChanged != null) locationChanged(this, new LocationChangeNotificationEventArgs(location, cellId));
        }

        private bool ShouldRaiseLocationChange(string location, string newId, string oldId)
        {
            // Worked cases: no text and no tower id gives false; text with no id now or before
            // gives true; otherwise only a changed id counts, so "4021_17" after "4021_17" raises
            // nothing, and after "" it raises.
            if (string.IsNullOrEmpty(location) && string.IsNullOrEmpty(newId)) return false;

            if (string.IsNullOrEmpty(newId) && string.IsNullOrEmpty(oldId)) return true;

            return (newId != oldId);
        }

        private string GetCellTowerId()
        {
            IntPtr lphRil = IntPtr.Zero;
            try
            {
                IntPtr hr = RIL_Initialize(1, resultCallback, null, 0, 0, out lphRil);

                // A non-zero result or a null handle counts as failure; the empty string is
                // returned and the stored id is left untouched.
                if (hr != IntPtr.Zero || lphRil == IntPtr.Zero) return "";

                hr = RIL_GetCellTowerInfo(lphRil);
                // The wait happens only on a non-negative result; on a negative one, the currently
                // stored id is returned as is.
                if (hr.ToInt32() >= 0)
                {
                    cellTowerDataReturned.WaitOne();
                }
                return currentCellId;
            }
            finally
            {
                // Once RIL_Initialize has set the handle, it is released even if a later step
                // throws.
                if (lphRil != IntPtr.Zero)
                {
                    RIL_Deinitialize(lphRil);
                }
            }
        }

        void PeriodicLocationWatch(object state)
        {
            try
            {
                TryRaiseLocationChanged(SystemState.PhoneCellBroadcast);
            }
            catch (Exception ex)
            {
                // The crash is reported under the assembly's name and then rethrown, so it is not
                // swallowed on the timer thread.
                CrashHandler.HandleCrash(Assembly.GetExecutingAssembly().GetName().Name, ex);
                throw;
            }
        }

        void RILResultCallback(uint dwCode, IntPtr hrCmdID, IntPtr lpData, uint cbData, uint dwParam)
        {
            try
            {
                RILCELLTOWERINFO cellTower = new RILCELLTOWERINFO();
                // Returning here still reaches the finally block, so the waiting thread is
                // released and reads the id unchanged.
                if (lpData == IntPtr.Zero) return;

                Marshal.PtrToStructure(lpData, cellTower);
                // Example: cell 4021 in area 17 is stored as "4021_17".
                this.currentCellId = cellTower.dwCellID + "_" + cellTower.dwLocationAreaCode;
            }
            finally
            {
                cellTowerDataReturned.Set();
            }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            if (cellBroadcastChanged != null)
            {
                cellBroadcastChanged.Dispose();
            }
            if (minuteTimer != null) minuteTimer.Dispose();
        }

        #endregion
    }
}
