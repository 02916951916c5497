/*
 * Carries the time left to the destination and, when known, to the next significant location
 * group, for the tracker's TimeChanged event.
 */
namespace Zenterex.Mobile.WhereAmI
{
    using System;

    public class TimeChangedEventArgs : EventArgs
    {
        TimeSpan timeToDestination;

        public TimeSpan TimeToDestination
        {
            get { return timeToDestination; }
        }

        TimeSpan? timeToNextSignificantLocationGroup;

        public TimeSpan? TimeToNextSignificantLocationGroup
        {
            get { return timeToNextSignificantLocationGroup; }
        }

        public TimeChangedEventArgs(TimeSpan timeToDestination, TimeSpan? timeToNextSignificantLocationGroup)
        {
            this.timeToDestination = timeToDestination;
            this.timeToNextSignificantLocationGroup = timeToNextSignificantLocationGroup;
        }

        public override bool Equals(object obj)
        {
            if (this == obj) return true;
            TimeChangedEventArgs otherEventArgs = obj as TimeChangedEventArgs;
            if (otherEventArgs == null) return false;

            // Compares both times by value; for the nullable one, two nulls count as equal, and
            // null never equals a value.
            return this.timeToDestination == otherEventArgs.timeToDestination &&
                   this.timeToNextSignificantLocationGroup == otherEventArgs.timeToNextSignificantLocationGroup;
        }
    }
}
