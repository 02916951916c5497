/*
 * Holds one stop on a route: its location, the travel time from the stop before, its index from
 * the start and links to its neighbours. In XML, the location is written as its Guid and the time
 * as text. The links, the index and the Location object are not written; Route rebuilds them when
 * it relinks the points.
 */
namespace Zenterex.Mobile.WhereAmI
{
    using System;
    using System.Xml.Serialization;

    [Serializable]
    public class RoutePoint : IComparable<RoutePoint>
    {
        #region Properties

        Location location;
        TimeSpan timeFromPreviousRoutePoint;
        int relativeIndexInRoute;

        private Guid locationId;
        [XmlElement("LocationId")]
        public Guid LocationId
        {
            get { return locationId; }
            set { locationId = value; }
        }

        [XmlIgnore]
        public Location Location
        {
            get { return location; }
            // Setting keeps LocationId in step, so a null value throws when its Id is read.
            internal set
            {
                location = value;
                this.LocationId = value.Id;
            }
        }

        [XmlIgnore]
        public int RelativeIndexInRoute
        {
            get { return relativeIndexInRoute; }
            set { relativeIndexInRoute = value; }
        }

        public TimeSpan TimeFromPreviousRoutePoint
        {
            get { return timeFromPreviousRoutePoint; }
        }

        [XmlElement("TimeOffset")]
        public string SerializedTimeFromPreviousRoutePoint
        {
            // Round-trips through TimeSpan text; five minutes is written and read as "00:05:00".
            get { return timeFromPreviousRoutePoint.ToString(); }
            set { timeFromPreviousRoutePoint = TimeSpan.Parse(value); }
        }

        RoutePoint next;
        internal RoutePoint Next
        {
            get { return next; }
            set { next = value; }
        }

        RoutePoint previous;
        internal RoutePoint Previous
        {
            get { return previous; }
            set { previous = value; }
        }

        #endregion

        public RoutePoint(Location location, TimeSpan timeFromPreviousRoutePoint)
        {
            this.Location = location;
            this.timeFromPreviousRoutePoint = timeFromPreviousRoutePoint;
        }

        public RoutePoint()
        {
        }

        /// <summary>
        /// Orders points by index alone, so points from different routes compare only by position.
        /// </summary>
        public int CompareTo(RoutePoint other)
        {
            return this.RelativeIndexInRoute.CompareTo(other.RelativeIndexInRoute);
        }
    }
}
