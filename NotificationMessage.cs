/*
 * Plain data for one position update, with value equality and a one-line text form for sending.
 */
using System;

namespace Zenterex.Mobile.WhereAmI
{
    public class NotificationMessage
    {
        public string OwnerName { get; set; }
        public string LocationName { get; set; }
        public string LocationGroupName { get; set; }
        public string DestinationLocationGroupName { get; set; }
        public TimeSpan DestinationTimeSpan { get; set; }
        public DateTime DestinationTime { get; set; }

        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(this, obj)) return true;
            var other = obj as NotificationMessage;
            if (object.ReferenceEquals(other, null)) return false;

            // DestinationTime is left out, so two messages with the same span that were built at
            // different moments compare equal.
            return other.OwnerName == this.OwnerName &&
                other.LocationGroupName == this.LocationGroupName &&
                other.LocationName == this.LocationName &&
                other.DestinationLocationGroupName == this.DestinationLocationGroupName &&
                other.DestinationTimeSpan == this.DestinationTimeSpan;
        }

        public override string ToString()
        {
            // A zero span gives only the position, as in "Owner is at Home(Gate)", or "Owner is at
            // Gate" when there is no group. Otherwise the destination group and arrival time are
            // appended.
            if (DestinationTimeSpan == TimeSpan.Zero)
            {
                return string.Format("{0} is at {1}", this.OwnerName,
                    this.LocationGroupName != null ? this.LocationGroupName + "(" + LocationName + ")" : LocationName);
            }
            else
            {
                // The arrival time uses the current culture's default date and time format.
                return string.Format("{0} is at {1} and will reach {2} at {3}",
                    this.OwnerName,
                    this.LocationGroupName != null ? this.LocationGroupName + "(" + LocationName + ")" : LocationName,
                    DestinationLocationGroupName,
                    DestinationTime.ToString());
            }
        }
    }
}
