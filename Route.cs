/*
 * Keeps one route as a chain of points; each point holds a location and the travel time from the
 * point before. Lookup maps go from location to point, from name to locations, from cell tower id
 * to location and from id to location. Location groups fill these maps through InsertNewLocation,
 * and AddNextRoutePoint appends points, links them and numbers them from zero. Time and next-stop
 * queries walk the chain forward from a known location's point. After XML reading, the groups must
 * be set before FixupRoutePoints runs, since it resolves each point's location through the id map
 * they fill.
 */
namespace Zenterex.Mobile.WhereAmI
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Serialization;

    [Serializable]
    public class Route
    {
        RoutePoint startingPoint;
        RoutePoint lastAddedPoint;

        RoutePoint[] deserializedRoutePoints;

        /// <summary>
        /// A location placed on the route twice maps to its last added point, because
        /// AddNextRoutePoint overwrites the entry.
        /// </summary>
        private Dictionary<Location, RoutePoint> locationRoutePointMap = new Dictionary<Location, RoutePoint>();
        private List<LocationGroup> locationGroups = new List<LocationGroup>();
        private Dictionary<string, List<Location>> locations = new Dictionary<string, List<Location>>();
        /// <summary>
        /// Filled with Add, so a second location with the same non-empty tower id throws
        /// ArgumentException.
        /// </summary>
        private Dictionary<string, Location> cellTowerIdLocations = new Dictionary<string, Location>();

        private Dictionary<Guid, Location> idLocationMap = new Dictionary<Guid, Location>();

        #region Properties

        private string name;
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        private ModeOfTravel modeOfTravel;
        public ModeOfTravel ModeOfTravel
        {
            get { return modeOfTravel; }
            set { this.modeOfTravel = value; }
        }

        private string operatorName;
        public string OperatorName
        {
            get { return operatorName; }
            set { operatorName = value; }
        }

        public LocationGroup[] LocationGroups
        {
            get { return locationGroups.ToArray(); }
            // Setting adds each group to those already held and registers its locations; groups
            // already held are kept, not replaced.
            set
            {
                foreach (LocationGroup group in value)
                {
                    AddLocationGroup(group);
                }
            }
        }

        /// <summary>
        /// The setter only parks the array, and the chain is built later by FixupRoutePoints. The
        /// getter walks the chain, so every point comes in route order.
        /// </summary>
        public RoutePoint[] RoutePoints
        {
            get
            {
                List<RoutePoint> points = new List<RoutePoint>();
                for (RoutePoint point = startingPoint; point != null; point = point.Next) points.Add(point);
                return points.ToArray();
            }
            set { this.deserializedRoutePoints = value; }
        }

        [XmlIgnore]
        public Location Start
        {
            // Needs at least one point; on an empty route the dereference throws
            // NullReferenceException.
            get { return startingPoint.Location; }
        }

        [XmlIgnore]
        public Location Destination
        {
            get { return lastAddedPoint.Location; }
        }

        [XmlIgnore]
        public LocationGroup StartGroup
        {
            get { return Start.LocationGroup; }
        }

        [XmlIgnore]
        public LocationGroup DestinationGroup
        {
            get { return Destination.LocationGroup; }
        }

        #endregion

        internal Route(string name)
            : this(name, ModeOfTravel.Rail)
        {

        }

        internal Route(string name, ModeOfTravel modeOfTravel)
        {
            this.Name = name;
            this.ModeOfTravel = modeOfTravel;
            OperatorName = "";
        }

        public Route()
        {
        }

        public Location GetNextLocation(Location lastKnownLocation)
        {
            // Throws KeyNotFoundException for a location not on the route, and yields null at the
            // last point.
            RoutePoint nextRoutePoint = this.locationRoutePointMap[lastKnownLocation].Next;
            return nextRoutePoint == null ? null : nextRoutePoint.Location;
        }

        public LocationGroup GetNextMajorLocationGroup(Location lastKnownLocation)
        {
            // The search starts at the known point itself, but the predicate rules out that
            // point's own group, so the result is the first later point in another group marked
            // IsSpecial.
            RoutePoint routepoint = FindRoutePoint(lastKnownLocation, delegate(Location location)
            {
                return location.LocationGroup != lastKnownLocation.LocationGroup &&
                        location.LocationGroup.IsSpecial;
            });

            return routepoint == null ? null : routepoint.Location.LocationGroup;
        }

        /// <summary>
        /// A group is returned once for each run of its points in a row, so a group left and later
        /// re-entered comes back again.
        /// </summary>
        public IEnumerable<LocationGroup> GetLocationGroupsAfter(Location lastKnownLocation)
        {
            // Runs lazily, so the lookup and walk happen on first enumeration. Example: groups A A
            // B B A C, starting from a point in A, yield B, A, C.
            LocationGroup lastFoundGroup = lastKnownLocation.LocationGroup;
            RoutePoint routePoint = this.locationRoutePointMap[lastKnownLocation];
            while (routePoint != null)
            {
                LocationGroup currentGroup = routePoint.Location.LocationGroup;
                if (lastFoundGroup != currentGroup)
                {
                    lastFoundGroup = currentGroup;
                    yield return currentGroup;
                }
                routePoint = routePoint.Next;
            }
        }

        private RoutePoint FindRoutePoint(Location start, Predicate<Location> predicate)
        {
            for (RoutePoint currentPoint = locationRoutePointMap[start];
                currentPoint != null;
                currentPoint = currentPoint.Next)
            {
                if (predicate(currentPoint.Location))
                {
                    return currentPoint;
                }
            }
            return null;
        }

        public void AddNextRoutePoint(Location location, TimeSpan timeToTravelFromPreviousRoutePoint)
        {
            AddNextRoutePoint(new RoutePoint(location, timeToTravelFromPreviousRoutePoint));
        }

        internal void AddNextRoutePoint(RoutePoint routePoint)
        {
            // The first point added becomes the start with index 0; each later one is linked after
            // the previous point and takes its index plus one, so the third point gets 2.
            if (startingPoint == null)
            {
                startingPoint = routePoint;
                startingPoint.RelativeIndexInRoute = 0;
            }

            if (lastAddedPoint != null)
            {
                lastAddedPoint.Next = routePoint;
                routePoint.Previous = lastAddedPoint;
                routePoint.RelativeIndexInRoute = lastAddedPoint.RelativeIndexInRoute + 1;
            }
            lastAddedPoint = routePoint;
            locationRoutePointMap[routePoint.Location] = lastAddedPoint;
        }

        public TimeSpan GetAverageTimeTaken(Location from, IEnumerable<Location> to)
        {
            RoutePoint fromPoint = locationRoutePointMap[from];
            
            // SkipWhile drops only the leading targets at or before the start point, so `to` is
            // expected in route order; it is lazy and is evaluated again by both Any and Average.
            IEnumerable<Location> locationFilter =
                to.SkipWhile(location => fromPoint.RelativeIndexInRoute >= locationRoutePointMap[location].RelativeIndexInRoute);
            
            if (!locationFilter.Any())
            {
                return TimeSpan.Zero;
            }

            // Example: from index 2, targets at 1, 3 and 5 taking 10 and 30 minutes: the first is
            // skipped and the average is 20 minutes.
            double average =
                locationFilter.Average(location => GetTimeTaken(from, location).TotalMilliseconds);
            return TimeSpan.FromMilliseconds(average);
        }

        public TimeSpan GetTimeTaken(Location from, Location to)
        {
            if (from == to) return TimeSpan.Zero;
            
            RoutePoint fromPos;
            if (!locationRoutePointMap.TryGetValue(from, out fromPos))
            {
                throw new InvalidOperationException("Location " + from + " not found in Route " + Name);
            }

            RoutePoint next = null;
            TimeSpan total = TimeSpan.Zero;
            bool found = false;
            
            // Adds each following point's hop time until the target is met. Example: hops of 5, 7
            // and 3 minutes from A through B, C and D give 12 minutes from A to C; a target behind
            // `from` is never met and throws.
            while ((next = fromPos.Next) != null)
            {
                total = total.Add(next.TimeFromPreviousRoutePoint);
                if (next.Location == to)
                {
                    found = true;
                    break;
                }
                fromPos = next;
            }
            if (!found)
                throw new InvalidOperationException("Location " + to + " not found in Route " + Name + " after location " + from);
            
            return total;
        }

        public void AddLocationGroup(LocationGroup locationGroup)
        {
            this.locationGroups.Add(locationGroup);
            foreach (Location loc in locationGroup.Locations)
            {
                InsertNewLocation(loc);
            }
        }

        public void Disassociate(LocationGroup locationGroup)
        {
            this.locationGroups.Remove(locationGroup);
            locationGroup.RemoveAllLocations();
        }

        /// <summary>
        /// Unlike AddLocationGroup, this adds only the group and puts none of its locations into
        /// the lookup maps.
        /// </summary>
        public void Associate(LocationGroup locationGroup)
        {
            this.locationGroups.Add(locationGroup);
        }

        public Location Associate(LocationGroup group, string loc)
        {
            Location location = null;
            List<Location> locationsForStation;
            // A known name reuses the first location stored for it; an unknown name creates and
            // registers a new location before it joins the group.
            if (!this.locations.TryGetValue(loc, out locationsForStation))
            {
                location = new Location(loc);
                InsertNewLocation(location);
            }
            else
            {
                location = locationsForStation[0];
            }
            group.AddLocation(location);
            return location;
        }

        private void InsertNewLocation(Location location)
        {
            // A repeated Id overwrites the id entry, while the name list keeps every location that
            // shares a name.
            this.idLocationMap[location.Id] = location;

            List<Location> locationsForName;
            if (!this.locations.TryGetValue(location.Name, out locationsForName))
            {
                locationsForName = new List<Location>();
                this.locations[location.Name] = locationsForName;
            }
            locationsForName.Add(location);
            if (!string.IsNullOrEmpty(location.CellTowerId)) cellTowerIdLocations.Add(location.CellTowerId, location);
        }

        public bool TryGetFirstLocationWithNameAndCellTowerId(string locationName, string cellTowerId, out Location location)
        {
            location = null;
            List<Location> locationCandidates;
            if (this.TryGetLocation(locationName, cellTowerId, out locationCandidates))
            {
                location = locationCandidates.First();
                return true;
            }
            return false;
        }

        public bool TryGetLocation(string locationName, string cellTowerId, out List<Location> location)
        {
            // A known tower id wins over the name and yields a one-item list; otherwise the list
            // handed out is the map's own list for that name, not a copy.
            if (!string.IsNullOrEmpty(cellTowerId))
            {
                Location stationLocation;
                if (cellTowerIdLocations.TryGetValue(cellTowerId, out stationLocation))
                {
                    location = new List<Location> { stationLocation };
                    return true;
                }
            }
            return this.locations.TryGetValue(locationName, out location);
        }

        public bool TryGetClosestLocation(string locationName, string cellTowerId, Location lastKnownLocation, out Location location)
        {
            location = null;
            List<Location> locationCandidates;
            if (!this.TryGetLocation(locationName, cellTowerId, out locationCandidates)) return false;

            // Choice order: a lone candidate, then the only candidate in the last known location's
            // group, then the nearest point at or after the last known one. Example: last known at
            // index 4 with candidates at 2, 6 and 9 picks 6.
            if (locationCandidates.Count() == 1)
            {
                location = locationCandidates[0];
                return true;
            }

            List<Location> forTheSameLocationGroup =
                locationCandidates.FindAll(candidate => candidate.LocationGroup == lastKnownLocation.LocationGroup);
            if (forTheSameLocationGroup.Count() == 1)
            {
                location = forTheSameLocationGroup[0];
                return true;
            }

            Location closestLocation = null;
            int closestDistance = int.MaxValue;
            foreach (Location candidate in locationCandidates)
            {
                RoutePoint lastKnownLocationPoint = locationRoutePointMap[lastKnownLocation];
                RoutePoint candidatePoint = locationRoutePointMap[candidate];
                int currentDistance = candidatePoint.RelativeIndexInRoute - lastKnownLocationPoint.RelativeIndexInRoute;
                if (currentDistance < 0) continue; // the point is to the back of the train

                if (currentDistance < closestDistance)
                {
                    closestLocation = candidatePoint.Location;
                    closestDistance = currentDistance;
                }
            }
            // Returns true even when no candidate lies ahead, with location left null.
            location = closestLocation;
            return true;
        }

        public void GetTimeOffsets(LocationGroup locationGroup, out TimeSpan start, out TimeSpan end)
        {
            start = end = TimeSpan.Zero;
            if (locationGroup.Locations.Length == 0) return;
            // Uses the group's first and last locations, so these must be in route order or
            // GetTimeTaken throws. Example: 40 minutes from the start to the first location and 5
            // across the group give start 40 and end 45.
            Location startLocation = locationGroup.Locations[0];
            Location endLocation = locationGroup.Locations[locationGroup.Locations.Length - 1];
            start = GetTimeTaken(Start, startLocation);
            end = start.Add(GetTimeTaken(startLocation, endLocation));
        }

        public override string ToString()
        {
            return Name;
        }

        internal void FixupRoutePoints()
        {
            // Each point takes its location from the id map and is appended in array order; the
            // array is dropped afterwards, so this is one call per deserialized route.
            foreach (RoutePoint routePoint in deserializedRoutePoints)
            {
                routePoint.Location = idLocationMap[routePoint.LocationId];
                AddNextRoutePoint(routePoint);
            }
            deserializedRoutePoints = null;
        }
    }
}
