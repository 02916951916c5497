/*
 * Bundles the data of one location change: the current location, the next significant group, the
 * groups after it, and the last known location. The watcher reads it in its LocationChanged
 * handler. Equals compares two instances field by field, and expands both group sequences into
 * lists before comparing them element by element.
 */
namespace Zenterex.Mobile.WhereAmI
{
    using System;
    using System.Collections.Generic;

    public class LocationChangedEventArgs : EventArgs
    {
        Location location;

        LocationGroup nextSignificantLocationGroup;

        /// <summary>
        /// Only the reference is stored. If the caller passes a lazy sequence, every enumeration of
        /// this property walks it again.
        /// </summary>
        IEnumerable<LocationGroup> locationGroupsAfter;

        Location lastKnownLocation;

        public LocationGroup NextSignificantLocationGroup
        {
            get { return nextSignificantLocationGroup; }
        }

        public IEnumerable<LocationGroup> LocationGroupsAfter
        {
            get { return locationGroupsAfter; }
        }

        public Location Location
        {
            get { return location; }
        }

        public Location LastKnownLocation
        {
            get { return lastKnownLocation; }
        }

        public LocationChangedEventArgs(Location location, LocationGroup nextSignificantLocationGroup, IEnumerable<LocationGroup> locationGroupsAfter, Location lastKnownLocation)
        {
            this.location = location;
            this.locationGroupsAfter = locationGroupsAfter;
            this.nextSignificantLocationGroup = nextSignificantLocationGroup;
            this.lastKnownLocation = lastKnownLocation;
        }

        public override bool Equals(object obj)
        {
            // The same instance is equal at once, without copying either group sequence.
            if (this == obj) return true;
            LocationChangedEventArgs otherEventArgs = obj as LocationChangedEventArgs;
            // Null, or any other type, is never equal.
            if (otherEventArgs == null) return false;

            // The groups are compared in order. Both sequences are enumerated, so a lazy
            // GetLocationGroupsAfter walk runs again here.
            bool locationGroupsAfterEquals = false;
            if (locationGroupsAfter != null &&
                otherEventArgs.locationGroupsAfter != null)
            {
                List<LocationGroup> listContents = new List<LocationGroup>(locationGroupsAfter);
                List<LocationGroup> otherListContents = new List<LocationGroup>(otherEventArgs.locationGroupsAfter);
                locationGroupsAfterEquals = ListEquals(listContents, otherListContents);
            }
            else
            {
                // This is true only when both sequences are null.
                locationGroupsAfterEquals = locationGroupsAfter == null && otherEventArgs.locationGroupsAfter == null;
            }

            // The locations and the next group are compared with ==, while the elements of the
            // group sequences are compared with Equals in ListEquals.
            return this.location == otherEventArgs.location &&
                this.nextSignificantLocationGroup == otherEventArgs.nextSignificantLocationGroup &&
                locationGroupsAfterEquals &&
                this.lastKnownLocation == otherEventArgs.lastKnownLocation;
        }

        /// <summary>
        /// Compares by position using Equals, and treats nulls at the same position as equal.
        /// </summary>
        private bool ListEquals<T>(List<T> l1, List<T> l2)
        {
            // Checking the lengths first keeps l2[i] in range inside the loop.
            if (l1.Count != l2.Count) return false;

            for (int i = 0; i < l1.Count; i++)
            {
                if (l1[i]!=null)
                {
                    // For example, [A, null] against [A, null] is equal, but [A, null] against [A,
                    // B] fails at index 1 because l2[1] is not null.
                    if (!l1[i].Equals(l2[i])) return false;
                }
                else if (l2[i] != null)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
