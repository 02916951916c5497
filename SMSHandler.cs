/*
 * Connects the app to the phone's SMS. Enable creates an interceptor that notifies and then
 * deletes each matching incoming SMS, and each text message is forwarded as InputMessageReceived
 * with the sender's address and the body; Disable unhooks and disposes the interceptor.
 * ReceiveOnlyMessage stores the body condition and applies it at once or at the next Enable, so
 * the two may be called in either order. Notify sends one SMS per user with the message's text.
 */
using System;
using Microsoft.WindowsMobile.PocketOutlook;
using Microsoft.WindowsMobile.PocketOutlook.MessageInterception;

namespace Zenterex.Mobile.WhereAmI
{
    /// <summary>
    /// Receives and sends SMS through the phone. While enabled, an interceptor takes the incoming
    /// SMS whose text is exactly the one given to ReceiveOnlyMessage.
    /// </summary>
    public class SMSHandler : IInputMessageReceiver, INotifier
    {
        MessageInterceptor interceptor;
        MessageCondition condition;

        public event EventHandler<InputMessageReceivedEventArgs> InputMessageReceived;

        public void Enable()
        {
            // A second Enable keeps the one interceptor, so no message is raised twice.
            if (interceptor != null) return;

            interceptor = new MessageInterceptor(InterceptionAction.NotifyAndDelete);
            interceptor.MessageCondition = condition;
            interceptor.MessageReceived += new MessageInterceptorEventHandler(interceptor_MessageReceived);
        }

        public void Disable()
        {
            if (interceptor == null) return;

            interceptor.MessageReceived -= new MessageInterceptorEventHandler(interceptor_MessageReceived);
            interceptor.Dispose();
            interceptor = null;
        }

        public void ReceiveOnlyMessage(string message)
        {
            // The last argument asks for a case-sensitive exact match. Until this is called,
            // Enable passes a null condition.
            condition = new MessageCondition(MessageProperty.Body, MessagePropertyComparisonType.Equal, message, true);
            if (interceptor != null) interceptor.MessageCondition = condition;
        }

        void interceptor_MessageReceived(object sender, MessageInterceptorEventArgs e)
        {
            // Intercepted messages that are not SmsMessage are ignored.
            SmsMessage sms = e.Message as SmsMessage;
            if (sms != null && InputMessageReceived != null)
                InputMessageReceived(this, new InputMessageReceivedEventArgs(sms.From.Address, sms.Body));
        }

        public void Notify(string[] users, NotificationMessage message)
        {
            foreach (string user in users)
            {
                // An empty array sends nothing; a null array throws when foreach starts.
                new SmsMessage(user, message.ToString()).Send();
            }
        }
    }
}
