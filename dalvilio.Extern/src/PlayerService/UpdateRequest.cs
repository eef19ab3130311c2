/*
 * Data-contract update request that adds five members to DataServiceObject's ID, creation time and
 * validity: a BildschirmStatus, a force flag, a MediumNr and two timer flags. Each setter assigns
 * only when the value differs, which gives the same result as a plain assignment. ToString writes
 * the status text and then the ForceUpdate line.
 */
using System;
using System.Text;
using System.Runtime.Serialization;

namespace dalvilio.Extern.PlayerService
{
    [Serializable]
    [DataContract]
    public class UpdateRequest : DataServiceObject
    {
        BildschirmStatus _Statusfield;

        bool _ForceUpdatefield;

        [DataMember]
        public BildschirmStatus Status {
            get => _Statusfield;
            set {
                if (value!=_Statusfield) {
                    _Statusfield = value;
                }
            }
        }

        [DataMember]
        public bool ForceUpdate {
            get => _ForceUpdatefield;
            set {
                if (value!=this._ForceUpdatefield) {
                    this._ForceUpdatefield = value;
                }
            }
        }

        /// <summary>
        /// MediumNr defaults to 9, and the shutdown flag to true, only for objects built with new.
        /// DataContractSerializer skips field initializers, so members missing from incoming data
        /// come back as 0 and false.
        /// </summary>
        private int _MediumNr = 9;

        [DataMember]
        public int MediumNr
        {
            get => this._MediumNr;
            set {
                if (value!=this._MediumNr) {
                    this._MediumNr = value;
                }
            }
        }

        private bool _StartUpTimer;

        [DataMember]
        public bool StartUpTimer
        {
            get => this._StartUpTimer;
            set {
                if (value!=this._StartUpTimer) {
                    this._StartUpTimer = value;
                }
            }
        }

        private bool _ShutdownTimer = true;

        /// <summary>
        /// StartDownTimer reads and writes the _ShutdownTimer field.
        /// </summary>
        [DataMember]
        public bool StartDownTimer
        {
            get => _ShutdownTimer;
            set {
                if (value!=this._ShutdownTimer) {
                    this._ShutdownTimer = value;
                }
            }
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            // Status starts null until it is assigned; it then gives an empty line.
            sb.AppendLine(_Statusfield?.ToString());
            sb.AppendLine($"ForceUpdate: {_ForceUpdatefield}");
            return sb.ToString();
        }
    }
}
