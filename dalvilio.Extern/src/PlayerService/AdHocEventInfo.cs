/*
 * Holds the four Guids that link an ad hoc event to its content, container, block and spot. It
 * derives from the empty PlayerEventInfo and is the type that PlayerEvent.EventInfo stores. Each
 * property is a plain get/set over its field, and every Guid starts as Guid.Empty.
 */
using System;
namespace dalvilio.Extern.PlayerService
{
	public class AdHocEventInfo : PlayerEventInfo
	{
		private Guid _adhocContentId;

		private Guid _adhocContainerId;

		private Guid _adhocBlockId;

		private Guid _spotId;

		public Guid AdHocContentId
		{
			get
			{
				return this._adhocContentId;
			}
			set
			{
				this._adhocContentId = value;
			}
		}

		public Guid AdHocContainerId
		{
			get
			{
				return this._adhocContainerId;
			}
			set
			{
				this._adhocContainerId = value;
			}
		}

		public Guid AdHocBlockId
		{
			get
			{
				return this._adhocBlockId;
			}
			set
			{
				this._adhocBlockId = value;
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
	}
}
