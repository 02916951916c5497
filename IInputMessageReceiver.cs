/*
 * Contract for a message source that can be enabled, disabled and given a message text, and that
 * raises InputMessageReceived.
 */
using System;

namespace Zenterex.Mobile.WhereAmI
{
    public interface IInputMessageReceiver
    {
        void Enable();
        void Disable();
        void ReceiveOnlyMessage(string message);
        
        event EventHandler<InputMessageReceivedEventArgs> InputMessageReceived;
    }
}
