/*
 * Records one player event with an ID, a time, an integer type code and an AdHocEventInfo for its
 * details. All four are plain get/set properties, and EventInfo stays null until it is assigned.
 */
using System;
namespace dalvilio.Extern.PlayerService
{
	public class PlayerEvent
	{
		private Guid _eventId;

		private DateTime _eventTime;

		private int _eventType;

		private AdHocEventInfo _eventInfo;

		public Guid EventId
		{
			get
			{
				return this._eventId;
			}
			set
			{
				this._eventId = value;
			}
		}

		public DateTime EventTime
		{
			get
			{
				return this._eventTime;
			}
			set
			{
				this._eventTime = value;
			}
		}

		public int EventType
		{
			get
			{
				return this._eventType;
			}
			set
			{
				this._eventType = value;
			}
		}

		public AdHocEventInfo EventInfo
		{
			get
			{
				return this._eventInfo;
			}
			set
			{
				this._eventInfo = value;
			}
		}
	}
}
