/*
 * Named, optionally special group of locations that keeps each member's LocationGroup
 * back-reference in step with its own list. Adding or inserting a location points it at this
 * group, and removing it sets the reference to null.
 */
using System;
using System.Collections.Generic;

namespace Zenterex.Mobile.WhereAmI
{
    [Serializable]
    public class LocationGroup
    {
        string name;
        bool isSpecial;
        List<Location> locations = new List<Location>();

        public LocationGroup(string name) : this(name, false)
        { }

        public LocationGroup(string name, bool isSpecial)
        {
            this.name = name;
            this.isSpecial = isSpecial;
        }

        public LocationGroup() { }

        public bool IsSpecial
        {
            get { return isSpecial; }
            set { isSpecial = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public Location[] Locations
        {
            // Returns a new array on each read, so changing that array does not change the group.
            get { return locations.ToArray(); }
            set
            {
                // The setter replaces the whole list and detaches the old members first, so a null
                // value throws only after the old members have already been removed.
                RemoveAllLocations();
                foreach (var location in value)
                {
                    AddLocation(location);
                }
            }
        }

        public void AddLocation(Location location)
        {
            locations.Add(location);
            location.LocationGroup = this;
        }

        public void InsertFirst(Location location)
        {
            locations.Insert(0, location);
            location.LocationGroup = this;
        }

        public void RemoveLocation(Location location)
        {
            location.LocationGroup = null;
            locations.Remove(location);
        }

        public void RemoveAllLocations()
        {
            // Back-references are cleared before Clear, because once the list is empty there is
            // nothing left to walk.
            foreach (var location in locations)
            {
                location.LocationGroup = null;
            }

            locations.Clear();
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
