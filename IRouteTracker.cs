/*
 * Route progress contract: time and location events, time spans to location groups, and the last
 * known location with its time to the destination group.
 */
using System;

namespace Zenterex.Mobile.WhereAmI
{
    public interface IRouteTracker
    {
        event EventHandler<TimeChangedEventArgs> TimeChanged;
        event EventHandler<LocationChangedEventArgs> LocationChanged;

        bool CanCalculateTimeSpan();
        TimeSpan GetTimeSpanFor(LocationGroup locationGroup);

        LocationGroup DestinationLocationGroup { get; }

        void GetLastKnownInfo(out Location lastKnownLocation, out TimeSpan timeSpanToDestination);
    }
}
