/*
 * Carries the outcome of an asynchronous send. The status constructor leaves Exception null, and
 * the exception constructor leaves Status at its default value; neither property can change after
 * construction.
 */
using System;

namespace GarraRa.Net
{
    public class SendAsyncCompletedEventArgs : EventArgs
    {
        SendStatus m_status;
        Exception m_exception;

        public SendAsyncCompletedEventArgs(SendStatus status)
        {
            this.Status = status;
        }

        public SendAsyncCompletedEventArgs(Exception ex)
        {
            this.Exception = ex;
        }

        public SendStatus Status
        {
            get { return m_status; }
            private set { m_status = value; }
        }

        public Exception Exception
        {
            get { return m_exception; }
            private set { m_exception = value; }
        }
    }
}
