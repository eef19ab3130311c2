/*
 * Data-contract message that reports two lists of SocTime entries for one Kennung: on-times and
 * shutdown times. It inherits its ID, creation time and two-minute validity from
 * DataServiceObject.
 */
using System;
using System.Collections.Generic;

using dalvilio.Extern.Objects;
namespace dalvilio.Extern.PlayerService
{
    [Serializable]
    [System.Runtime.Serialization.DataContract()]
    public class SocTimeReporting : DataServiceObject
    {
        [System.Runtime.Serialization.DataMember()]
        private Guid _Kennung;

        /// <summary>
        /// Neither list is created here, so both read null until they are assigned or filled by
        /// deserialization.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        private List<Objects.SocTime> _SocOnTimes;

        [System.Runtime.Serialization.DataMember()]
        private List<Objects.SocTime> _SocShutdownTimes;

        public Guid Kennung {
            get => this._Kennung;
            set => this._Kennung = value;
        }

        public List<Objects.SocTime> SocOnTimes {
            get => this._SocOnTimes;
            set => this._SocOnTimes = value;
        }

        public List<Objects.SocTime> SocShutdownTimes {
            get => this._SocShutdownTimes;
            set => this._SocShutdownTimes = value;
        }
    }
}
