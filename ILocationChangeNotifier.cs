/*
 * Disposable source of LocationChanged events with a separate Initialize step.
 */
using System;

namespace Zenterex.Mobile.WhereAmI
{
    public interface ILocationChangeNotifier : IDisposable
    {
        void Initialize();
        event EventHandler<LocationChangeNotificationEventArgs> LocationChanged;
    }
}
