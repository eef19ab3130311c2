using System;

namespace dalvilio.webshot.IPC
{
    /// <summary>
    /// Describes common webshot interaction messages
    /// </summary>
    [Serializable]
    public class WebShotMessage
    {
        /// <summary>
        /// Carries the job in both directions: the request and the completed result.
        /// </summary>
        public Job RenderJob;
        /// <summary>
        /// Describes the webshot-command.
        /// </summary>
        public enum Commands
        {
            /// <summary>
            /// Values are implicit after RequestJob = 0; reordering them changes the meaning of
            /// messages already exchanged between processes.
            /// </summary>
            RequestJob =0, //send from ipcclient to ipcserver
            JobComplete,    //send from ipcserver to ipcclient
            Close          //send from ipcserver to ipcclient
        }

        public Commands Command;
    }


}
