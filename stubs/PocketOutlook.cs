// Stand-in for the phone's Microsoft.WindowsMobile.PocketOutlook: contacts come from the file
// contacts, incoming SMS from the folder inbox, and sent SMS go to the file outbox.
using System;
using System.IO;
using System.Threading;

namespace Microsoft.WindowsMobile.PocketOutlook
{
    public enum ContactProperty
    {
        MobileTelephoneNumber
    }

    public class Contact
    {
        public string Name { get; set; }
        public string MobileTelephoneNumber { get; set; }

        public override string ToString()
        {
            return Name + " (" + MobileTelephoneNumber + ")";
        }
    }

    public class Recipient
    {
        public Recipient(string address)
        {
            Address = address;
        }

        public string Address { get; private set; }
    }

    public class SmsMessage
    {
        public SmsMessage(string to, string body)
        {
            To = to;
            Body = body;
        }

        internal SmsMessage(Recipient from, string body)
        {
            From = from;
            Body = body;
        }

        public Recipient From { get; private set; }
        public string To { get; private set; }
        public string Body { get; private set; }

        /// <summary>
        /// Appends "number: text" to the outbox file.
        /// </summary>
        public void Send()
        {
            Phone.Append("outbox", To + ": " + Body);
        }
    }
}

namespace Microsoft.WindowsMobile.PocketOutlook.MessageInterception
{
    public enum InterceptionAction
    {
        NotifyAndDelete
    }

    public enum MessageProperty
    {
        Body
    }

    public enum MessagePropertyComparisonType
    {
        Equal
    }

    public class MessageCondition
    {
        readonly string value;
        readonly bool caseSensitive;

        public MessageCondition(MessageProperty property, MessagePropertyComparisonType comparisonType, string value, bool caseSensitive)
        {
            this.value = value;
            this.caseSensitive = caseSensitive;
        }

        internal bool Matches(SmsMessage message)
        {
            return string.Equals(message.Body, value,
                caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
        }
    }

    public class MessageInterceptorEventArgs : EventArgs
    {
        public MessageInterceptorEventArgs(SmsMessage message)
        {
            Message = message;
        }

        public SmsMessage Message { get; private set; }
    }

    public delegate void MessageInterceptorEventHandler(object sender, MessageInterceptorEventArgs e);

    /// <summary>
    /// Looks in the inbox folder of the phone folder it was made in about once a second. Each file
    /// is one SMS, its first line the sender and the rest the text; every file is taken out of the
    /// folder, and those that meet MessageCondition (or all, without one) raise MessageReceived, on
    /// the thread that made it when that thread has a SynchronizationContext, else on the timer's
    /// thread. Files already in the folder when it is made are taken out unread, as on the phone an
    /// SMS that came while nothing intercepted stays in the inbox.
    /// </summary>
    public class MessageInterceptor : IDisposable
    {
        readonly string inbox = Path.Combine(Phone.Folder, "inbox");
        readonly SynchronizationContext context = SynchronizationContext.Current;
        Timer timer;

        public MessageInterceptor(InterceptionAction action)
        {
            if (Directory.Exists(inbox))
                foreach (string file in Directory.GetFiles(inbox))
                    File.Delete(file);
            timer = new Timer(Poll, null, 1000, 1000);
        }

        public MessageCondition MessageCondition { get; set; }

        public event MessageInterceptorEventHandler MessageReceived;

        void Poll(object state)
        {
            if (!Directory.Exists(inbox) || !Monitor.TryEnter(inbox)) return;
            try
            {
                string[] files = Directory.GetFiles(inbox);
                Array.Sort(files, StringComparer.Ordinal);
                foreach (string file in files)
                {
                    string[] lines = File.ReadAllText(file).Replace("\r", "").Split(new[] { '\n' }, 2);
                    File.Delete(file);
                    var message = new SmsMessage(new Recipient(lines[0].Trim()), lines.Length > 1 ? lines[1].TrimEnd('\n') : "");
                    SendOrPostCallback raise = _ =>
                    {
                        MessageCondition condition = MessageCondition;
                        if ((condition == null || condition.Matches(message)) && MessageReceived != null)
                            MessageReceived(this, new MessageInterceptorEventArgs(message));
                    };
                    if (context != null) context.Post(raise, null);
                    else raise(null);
                }
            }
            finally
            {
                Monitor.Exit(inbox);
            }
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }
}
