/*
 * Carries one received message to InputMessageReceived handlers: the sender's address and the
 * text. Both are fixed by the constructor and read-only afterwards.
 */
using System;

namespace Zenterex.Mobile.WhereAmI
{
    public class InputMessageReceivedEventArgs : EventArgs
    {
        string from;
        string message;

        public InputMessageReceivedEventArgs(string from, string message)
        {
            this.from = from;
            this.message = message;
        }

        /// <summary>
        /// The sender's address.
        /// </summary>
        public string From
        {
            get { return from; }
        }

        public string Message
        {
            get { return message; }
        }
    }
}
