/*
 * Contract for sending one NotificationMessage to a set of users.
 */
using Microsoft.WindowsMobile.PocketOutlook;
using System.Windows.Forms;

namespace Zenterex.Mobile.WhereAmI
{
    public interface INotifier
    {
        void Notify(string[] users, NotificationMessage message);
    }
}
