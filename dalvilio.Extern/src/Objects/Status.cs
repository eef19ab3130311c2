/*
 * Groups the two enumerations for a screen's front or visibility state and its connection state;
 * ConsoleGuiSettings defaults to IsInBackground and NoConnection.
 */
namespace dalvilio.Extern.Objects
{
    public class Status
    {
        public enum FrontState
        {
            IsInFront,
            IsInBackground,
            Show,
            Hide,
            Normal,
            Dekativ
        }

        public enum ConnectionState
        {
            IsConnected,
            NoConnection,
            Unknown,
            Undefined
        }
    }
}
