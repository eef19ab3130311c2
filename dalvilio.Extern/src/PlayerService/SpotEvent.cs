/*
 * Records a spot event as an event ID, a Kennung ID, a spot ID and the event time. Each is a plain
 * get/set property that defaults to Guid.Empty or DateTime.MinValue.
 */
using System;

namespace dalvilio.Extern.PlayerService
{
	public class SpotEvent
	{
		private Guid _eventId;

		private Guid _kennungId;

		private Guid _spotId;

		private DateTime _eventTime;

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

		public Guid KennungId
		{
			get
			{
				return this._kennungId;
			}
			set
			{
				this._kennungId = value;
			}
		}

		public Guid SpotId
		{
			get
			{
				return this._spotId;
			}
			set
			{
				this._spotId = value;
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
	}
}
