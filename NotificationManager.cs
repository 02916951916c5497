/*
 * Sends position updates to users when a rule registered for them matches an incoming message or a
 * tracked location change. Rules live in userPredicateMap, one per user. Both event handlers wrap
 * their event in a NotificationTrigger and pass it to ProcessTrigger. ProcessTrigger gathers every
 * matching user and sends them all one message built from the tracker's last known location and
 * time to destination. Incoming messages are ignored while no tracker is set, and location events
 * arrive only after RouteTracker is assigned.
 */
using System;
using System.Collections.Generic;

namespace Zenterex.Mobile.WhereAmI
{
    public class NotificationManager
    {
        string ownerName;
        IRouteTracker tracker;
        IInputMessageReceiver receiver;
        INotifier notifier;

        /// <summary>
        /// Each trigger carries exactly one of the two inputs and leaves the other null, which is
        /// how each rule tells the two kinds apart.
        /// </summary>
        class NotificationTrigger
        {
            InputMessageReceivedEventArgs inputMessageReceived;
            Location newLocation;

            public InputMessageReceivedEventArgs InputMessageReceived
            {
                get { return inputMessageReceived; }
                set { inputMessageReceived = value; }
            }

            public Location NewLocation
            {
                get { return newLocation; }
                set { newLocation = value; }
            }
        }

        /// <summary>
        /// Keyed by user, so registering a rule of either kind for a user who already has one
        /// replaces the old rule.
        /// </summary>
        Dictionary<string, Func<NotificationTrigger, bool>> userPredicateMap = new Dictionary<string, Func<NotificationTrigger, bool>>();

        public NotificationManager(string ownerName, IInputMessageReceiver receiver, INotifier notifier)
        {
            this.ownerName = ownerName;
            this.notifier = notifier;

            this.receiver = receiver;
            this.receiver.InputMessageReceived += 
                new EventHandler<InputMessageReceivedEventArgs>(receiver_InputMessageReceived);
        }

        public NotificationManager(string ownerName, IRouteTracker tracker, IInputMessageReceiver receiver, INotifier notifier)
            : this(ownerName, receiver, notifier)
        {
            this.RouteTracker = tracker;
        }

        public void Enable()
        {
            receiver.Enable();
        }

        public void Disable()
        {
            receiver.Disable();
        }

        void receiver_InputMessageReceived(object sender, InputMessageReceivedEventArgs e)
        {
            // GetMessage reads from the tracker, so without one there is nothing to report.
            if (tracker == null) return;

            NotificationTrigger trigger = new NotificationTrigger
            {
                InputMessageReceived = e
            };

            ProcessTrigger(trigger);
        }

        public void NotifyUserWhenSMSInput(string[] users, string smsText)
        {
            foreach (string user in users)
            {
                if (string.IsNullOrEmpty(user)) continue;

                // Copied so that each lambda captures its own user; older C# compilers share the
                // foreach variable across iterations.
                string localUser = user;

                // The sender is matched by substring, so user 12345 matches a sender of +4412345,
                // while the text must match exactly, including case.
                userPredicateMap[user] = trigger => trigger.InputMessageReceived != null &&
                    trigger.InputMessageReceived.From.Contains(localUser) && trigger.InputMessageReceived.Message == smsText;
            }

            receiver.ReceiveOnlyMessage(smsText);
        }

        public void NotifyUserWhenLocationReached(string[] users, Location location)
        {
            foreach (string user in users)
            {
                // Compares by reference with the location of each tracker location change; SMS
                // triggers carry no location.
                userPredicateMap[user] = trigger => location == trigger.NewLocation;
            }
        }

        public IRouteTracker RouteTracker
        {
            get { return tracker; }
            set
            {
                // Detaching from the old tracker first stops a replaced tracker from still firing
                // notifications here.
                if (tracker != null)
                    tracker.LocationChanged -= new EventHandler<LocationChangedEventArgs>(tracker_LocationChanged);
                tracker = value;
                if (tracker != null)
                    tracker.LocationChanged += new EventHandler<LocationChangedEventArgs>(tracker_LocationChanged);
            }
        }

        void tracker_LocationChanged(object sender, LocationChangedEventArgs e)
        {
            ProcessTrigger(new NotificationTrigger { NewLocation = e.Location });
        }

        void ProcessTrigger(NotificationTrigger trigger)
        {
            List<string> forUsers = new List<string>();

            foreach (var kv in userPredicateMap)
            {
                if (kv.Value(trigger))
                {
                    forUsers.Add(kv.Key);
                }
            }

            if (forUsers.Count == 0) return;

            // One message is built and shared by all matched users.
            NotificationMessage message = GetMessage();
            if (message != null)
                notifier.Notify(forUsers.ToArray(), message);
        }

        NotificationMessage GetMessage()
        {
            Location lastKnownLocation;
            TimeSpan timeSpanToDestination;
            tracker.GetLastKnownInfo(out lastKnownLocation, out timeSpanToDestination);

            // When no location is known, no notification goes out, even to users whose rules
            // matched.
            if (lastKnownLocation == null) return null;

            // DestinationTime is the current time plus the span, so 10:00 plus 25 minutes gives
            // 10:25. DestinationLocationGroup is expected to be set.
            return new NotificationMessage
            {
                OwnerName = ownerName,
                LocationName = lastKnownLocation.Name,
                LocationGroupName = lastKnownLocation.IsRecognized ?
                lastKnownLocation.LocationGroup.Name : null,
                DestinationLocationGroupName = tracker.DestinationLocationGroup.Name,
                DestinationTimeSpan = timeSpanToDestination,
                DestinationTime = DateTime.Now.Add(timeSpanToDestination)
            };
        }
    }
}
