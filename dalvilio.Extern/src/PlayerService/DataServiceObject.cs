/*
 * Base class for data-contract messages that stamps each new instance with a fresh Guid and its
 * UTC creation time.
 */
using System;
using System.Runtime.Serialization;
namespace dalvilio.Extern.PlayerService
{
	[Serializable]
	[DataContract]
	public class DataServiceObject
	{
		public Guid ID
		{
			get
			{
				return this._id;
			}
		}

		public bool IsValid
		{
			get
			{
				// IsValid is true for up to two minutes after _time, measured in UTC.
				return DateTime.UtcNow - this._time <= TimeSpan.FromMinutes(2.0);
			}
		}

		protected DateTime GetCreatedTime()
		{
			return this._time;
		}

		/// <summary>
		/// Only these private fields are data members, so serialization carries the ID and creation
		/// time. DataContractSerializer does not run these initializers when reading, so a
		/// deserialized object keeps the sender's values.
		/// </summary>
		[DataMember]
		private DateTime _time = DateTime.UtcNow;

		[DataMember]
		private Guid _id = Guid.NewGuid();
	}

}
