using System;

namespace OBREZA.JobServer.Manager.App
{
    /// <summary>
    /// This is how you can signal an update, addition, or removal
    /// of a Job Server connection.
    /// </summary>
    internal class JobServerEventArgs : EventArgs
    {
        public Api.JobServer JobServer { get; set; }
        public JobServerEventType EventType { get; set; }
        public string Message { get; set; }

        /// <summary>
        /// ServerConnections passes a null message on every event it raises, so handlers must
        /// accept a null Message.
        /// </summary>
        public JobServerEventArgs(Api.JobServer js, JobServerEventType type, string msg)
        {
            this.JobServer = js;
            this.EventType = type;
            this.Message = msg;
        }
    }
}
