/*
 * Defines the serializable messages exchanged over IPC. ClientMessage carries a command together
 * with optional week schedules, console settings, an update response or an update error.
 * ServerMessage carries a command and an update-check flag.
 */
using System;
using System.Text;
using dalvilio.Extern.Objects;
using dalvilio.Extern.PlayerService;

namespace dalvilio.Player.Datamanagement.IPC
{
    /// <summary>
    /// Serializable lets formatter-based serialization copy every field, so the type of each field,
    /// including Week, ConsoleGuiSettings and UpdateResponse, must be serializable as well.
    /// </summary>
    [Serializable]
    public class ClientMessage
    {
        public Extern.Objects.Week Shutdown;

        public Extern.Objects.Week Startup;

        public ConsoleGuiSettings ConsoleSettings;

        public Exception UpdateException;

        public bool GotError;

        public enum Command
        {
            SetTimes,
            UpdateConsole,
            UpdateComplete,
            UpdateStarted,
            UpdateError
        }

        public bool Force;

        public UpdateResponse Response;

        public Command MyCommand;


        /// <summary>
        /// Builds a multi-line dump of the non-null parts, each written through its own ToString
        /// between the opening and closing brace lines. MyCommand, Force and GotError are not
        /// included.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("ClientMessage{");
            if (Shutdown != null)
            {
                sb.Append(Shutdown.ToString());
            }
            if (Startup != null)
            {
                sb.Append(Startup.ToString());
            }
            if (ConsoleSettings != null)
            {
                sb.Append(ConsoleSettings.ToString());
            }
            if (UpdateException != null)
            {
                sb.Append(UpdateException.ToString());
            }
            if (Response != null)
            {
                sb.Append(Response.ToString());
            }
            sb.AppendLine("}");
            return sb.ToString();
        }
    }

    [Serializable]
    public class ServerMessage
    {
        /// <summary>
        /// The members carry no explicit values, so their numbers follow declaration order from 0.
        /// Inserting or reordering members changes the number a serialized Command holds.
        /// </summary>
        public enum Commands
        {
            /// <summary>
            /// Start
            /// </summary>
            Start,
            /// <summary>
            /// Stop
            /// </summary>
            Stop,
            /// <summary>
            /// Close
            /// </summary>
            Close,
            /// <summary>
            /// CheckUpdate
            /// </summary>
            CheckUpdate,
            /// <summary>
            /// ProxyChanged
            /// </summary>
            ProxyChanged,
            /// <summary>
            /// ForceNext
            /// </summary>
            ForceNext
        }

        public bool CheckForUpdate;

        public Commands Command;
    }
}
