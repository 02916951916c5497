/*
 * Follows the user along one Route. Once Initialize subscribes to the notifier, each reported
 * place name and cell tower id is matched to a route location: before any match the whole route is
 * searched, and after that the search is relative to the last match. A match becomes
 * lastKnownLocation, the state that all the time methods read. An unmatched report is wrapped in a
 * new Location that belongs to no group and leaves lastKnownLocation as it was. Each report raises
 * LocationChanged and then, through RecalculateTime, TimeChanged.
 */
namespace Zenterex.Mobile.WhereAmI
{
    using System;
    using System.Linq;

    /// <summary>
    /// Finds each place the notifier reports on one route, and raises the location and the times
    /// from the last recognized location on.
    /// </summary>
    public class RouteTracker : IRouteTracker
    {
        Route route;
        ILocationChangeNotifier locationChangeNotifier;
        Location lastKnownLocation;

        public event EventHandler<TimeChangedEventArgs> TimeChanged;
        public event EventHandler<LocationChangedEventArgs> LocationChanged;

        public RouteTracker(Route route, ILocationChangeNotifier locationChangeNotifier)
        {
            this.route = route;
            this.locationChangeNotifier = locationChangeNotifier;
        }

        public LocationGroup DestinationLocationGroup
        {
            get { return route.DestinationGroup; }
        }

        public LocationGroup[] LocationGroups
        {
            get { return route.LocationGroups; }
        }

        /// <summary>
        /// Handlers attached before this call receive the notifier's first report.
        /// </summary>
        public void Initialize()
        {
            // Subscribing before notifier.Initialize means that a report raised from inside
            // Initialize also reaches this tracker.
            locationChangeNotifier.LocationChanged += new EventHandler<LocationChangeNotificationEventArgs>(locationChangeNotifier_LocationChanged);
            locationChangeNotifier.Initialize();
        }

        public bool CanCalculateTimeSpan()
        {
            return lastKnownLocation != null;
        }

        public TimeSpan GetTimeSpanFor(LocationGroup locationGroup)
        {
            // Callers check CanCalculateTimeSpan first, because the time is measured from
            // lastKnownLocation to the group's locations.
            return route.GetAverageTimeTaken(lastKnownLocation, locationGroup.Locations);
        }

        public void GetLastKnownInfo(out Location lastKnownLocation, out TimeSpan timeSpanToDestination)
        {
            lastKnownLocation = this.lastKnownLocation;
            // This tests the out parameter, which now holds the field's value; with no known
            // location the time is TimeSpan.Zero.
            timeSpanToDestination = lastKnownLocation == null ?
                TimeSpan.Zero : route.GetTimeTaken(lastKnownLocation, route.Destination);
        }

        /// <summary>
        /// Raises TimeChanged for the last known location; nothing happens before one is known.
        /// </summary>
        public void RecalculateTime()
        {
            Location from = lastKnownLocation;
            // It also returns when nothing is attached, so the route lookups are skipped.
            if (from == null || TimeChanged == null) return;

            LocationGroup nextSignificantLocationGroup = route.GetNextMajorLocationGroup(from);
            // The second time is null when the route has no major group after from.
            TimeChanged(this, new TimeChangedEventArgs(route.GetTimeTaken(from, route.Destination),
                nextSignificantLocationGroup == null ? (TimeSpan?)null : GetTimeSpanFor(nextSignificantLocationGroup)));
        }

        void locationChangeNotifier_LocationChanged(object sender, LocationChangeNotificationEventArgs e)
        {
            // A null name becomes empty, so both lookups and the new Location get a string.
            string name = e.NewLocation ?? string.Empty;
            Location previous = lastKnownLocation;
            Location location;
            // previous stays null until a first match, so every report before that searches the
            // whole route for the first fitting location.
            bool found = previous == null ?
                route.TryGetFirstLocationWithNameAndCellTowerId(name, e.CellTowerId, out location) :
                route.TryGetClosestLocation(name, e.CellTowerId, previous, out location);
            // An unmatched place gets a fresh Id and no group, so it is not recognized. Times keep
            // running from the last recognized place.
            if (!found || location == null)
            {
                location = new Location(name);
            }
            else
            {
                lastKnownLocation = location;
            }

            if (LocationChanged != null)
            {
                // from may differ from location. For example, after A is matched and then unknown
                // X arrives, the event carries X, but the next group and the groups after are
                // taken from A, and previous is A.
                Location from = lastKnownLocation;
                LocationChanged(this, new LocationChangedEventArgs(location,
                    from == null ? null : route.GetNextMajorLocationGroup(from),
                    from == null ? new LocationGroup[0] : route.GetLocationGroupsAfter(from).Distinct().ToArray(),
                    previous));
            }

            // This runs after LocationChanged, so handlers see the new location before the new
            // times.
            RecalculateTime();
        }
    }
}
