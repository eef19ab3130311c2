/*
 * Empty base class for player event details; AdHocEventInfo derives from it.
 */
namespace dalvilio.Extern.PlayerService
{
	public class PlayerEventInfo
	{
	}
}
