using System;
using System.Xml.Serialization;

namespace Zenterex.Mobile.WhereAmI
{
    /// <summary>
    /// A station on a route, or a place the route does not know. RoutePoint refers to it by Id, so
    /// the Id is kept in the XML.
    /// </summary>
    [Serializable]
    public class Location
    {
        Guid id;
        string name;
        string cellTowerId;
        LocationGroup locationGroup;

        public Location(string name)
        {
            this.id = Guid.NewGuid();
            this.name = name;
        }

        public Location() { }

        public Guid Id
        {
            get { return id; }
            set { id = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// "cell_area", as LocationChangeNotifier builds it.
        /// </summary>
        public string CellTowerId
        {
            get { return cellTowerId; }
            set { cellTowerId = value; }
        }

        /// <summary>
        /// Set by LocationGroup. It is not written to XML, where the group already holds the
        /// location.
        /// </summary>
        [XmlIgnore]
        public LocationGroup LocationGroup
        {
            get { return locationGroup; }
            set { locationGroup = value; }
        }

        /// <summary>
        /// Only a location of one of the route's groups is recognized.
        /// </summary>
        public bool IsRecognized
        {
            get { return locationGroup != null; }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
