/*
 * Runs caller-supplied actions once each when a route tracker reports a matching location group or
 * time to destination. Predicate and action pairs are kept in two dictionaries. On each
 * LocationChanged or TimeChanged event, the handler tests every stored predicate against the new
 * value, runs the actions whose predicates pass and then drops those pairs.
 */
namespace Zenterex.Mobile.WhereAmI
{
    using System;
    using System.Collections.Generic;
    using System.Media;

    public class LocationAndETAWatcher
    {
        IRouteTracker tracker;

        bool playedSoundForEvent = false;
        bool enabled;
        /// <summary>
        /// Keyed by the predicate delegate, so adding again with an equal delegate (same method and
        /// target) replaces the earlier action instead of adding a second one.
        /// </summary>
        private Dictionary<Predicate<LocationGroup>, Action> actionsForLocationGroupChanges = new Dictionary<Predicate<LocationGroup>, Action>();

        private Dictionary<Predicate<TimeSpan>, Action> actionsForTimeToDestinationChanges = new Dictionary<Predicate<TimeSpan>, Action>();

        /// <summary>
        /// Disable runs first, on the earlier tracker, so that no handlers are left on it or attached twice.
        /// </summary>
        public void Initialize(IRouteTracker tracker)
        {
            this.Disable();
            this.tracker = tracker;
            // Clearing here drops every action registered before this call, including those set up
            // against the earlier tracker.
            this.actionsForLocationGroupChanges.Clear();
            this.actionsForTimeToDestinationChanges.Clear();
            this.Enable();
        }

        public void Disable()
        {
            enabled = false;
            if (tracker != null)
            {
                // A fresh delegate still removes the earlier subscription, because delegates for
                // the same method on the same instance compare equal.
                this.tracker.LocationChanged -= new EventHandler<LocationChangedEventArgs>(tracker_LocationChanged);
                this.tracker.TimeChanged -= new EventHandler<TimeChangedEventArgs>(tracker_TimeChanged);
            }
        }

        public void Enable()
        {
            enabled = true;
            this.tracker.LocationChanged += new EventHandler<LocationChangedEventArgs>(tracker_LocationChanged);
            this.tracker.TimeChanged += new EventHandler<TimeChangedEventArgs>(tracker_TimeChanged);
        }

        public void AddSingleShotActionForLocationChange(Predicate<LocationGroup> predicate, Action action)
        {
            actionsForLocationGroupChanges[predicate] = action;
        }

        public void AddSingleShotActionForETA(Predicate<TimeSpan> predicate, Action action)
        {
            actionsForTimeToDestinationChanges[predicate] = action;
        }

        void tracker_TimeChanged(object sender, TimeChangedEventArgs e)
        {
            ExecuteOneShotActions(e.TimeToDestination, actionsForTimeToDestinationChanges);
        }

        void tracker_LocationChanged(object sender, LocationChangedEventArgs e)
        {
            // Unrecognized locations are ignored, so location predicates only see a recognized
            // group.
            if (e.Location.IsRecognized)
            {
                ExecuteOneShotActions(e.Location.LocationGroup, actionsForLocationGroupChanges);
            }
        }

        /// <summary>
        /// Matching keys are gathered first and removed after the loop, because removing from a
        /// Dictionary while enumerating it throws. Example: a predicate of at most ten minutes
        /// fires on an update of 9:30 and is gone before the next one.
        /// </summary>
        private void ExecuteOneShotActions<T>(T t, Dictionary<Predicate<T>, Action> actionsCollection)
        {
            List<Predicate<T>> doneActions = new List<Predicate<T>>();
            foreach (KeyValuePair<Predicate<T>, Action> kvp in actionsCollection)
            {
                if (kvp.Key(t))
                {
                    kvp.Value();
                    doneActions.Add(kvp.Key);
                }
            }
            foreach (Predicate<T> doneAction in doneActions)
            {
                actionsCollection.Remove(doneAction);
            }
        }
    }
}
