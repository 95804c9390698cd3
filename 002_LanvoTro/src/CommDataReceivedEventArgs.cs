/*
 * Event data carrying one chunk of received text and the local time it was read, raised through
 * the communication manager's DataReceivedEvent.
 */
using System;

namespace LanvoTro
{
    public class CommDataReceivedEventArgs : EventArgs
    {
        string _string;
        DateTime _timeStamp;
        public CommDataReceivedEventArgs(string receivedString, DateTime timeStamp)
        {
            _string = receivedString;
            _timeStamp = timeStamp;
        }

        public string String
        {
            get { return _string; }
        }

        public DateTime TimeStamp
        {
            get { return _timeStamp; }
        }
    }
}
