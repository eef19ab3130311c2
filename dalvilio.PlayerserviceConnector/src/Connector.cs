using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using dalvilio.Extern.PlayerService;
using dalvilio.Extensions;
using dalvilio.IOEx.Serializing;
using dalvilio.Settings.Configuration;
using dalvilio.IOEx.IP;
using NLog;

namespace dalvilio.PlayerserviceConnector
{
    public class Connector
    {
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();

        #region Felder

        private playerservice.DataServiceSoapClient _client;

        private bool _useProxyfield;

        #endregion

        #region Properties

        /// <summary>
        /// Proxy benutzen oder nicht
        /// </summary>
        public bool UseProxy
        {
            get { return _useProxyfield; }
            set
            {
                if (value != _useProxyfield)
                {
                    _useProxyfield = value;
                    _client = GetClient();
                }
            }
        }

        public string ServiceUrl
        {
            get { return _ServiceUrlfield; }
            set
            {
                if (value != _ServiceUrlfield)
                {
                    _ServiceUrlfield = value;
                    _client = GetClient();
                }
            }
        }

        private string _ServiceUrlfield = String.Empty;

        #endregion

        #region Singleton

        private static volatile Connector _instance;
        private static readonly object SyncRoot = new object();

        /// <summary>
        /// Gibt die Instanz des Connectors
        /// </summary>
        /// Falls die Instanz null ist wird sie erstellt.
        public static Connector Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (SyncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new Connector();
                        }
                    }
                }

                return _instance;
            }
        }

        #endregion

        public Connector()
        {
            UseProxy = ProxyManager.Instance.UseProxy;

            ServiceUrl = Config<PlayerConfig>.Settings.PlayerSettings.PlayerServiceUrl;

            if (UseProxy && ProxyManager.Instance.CheckIfProxyMustUse())
            {
                ProxyManager.Instance.SetDefaultProxy();
            }
        }

        /// <summary>
        /// Gibt einen Vorgang an den Server durch
        /// </summary>
        /// <param name="kennung">zu verarbeitende Kennung</param>
        /// <param name="forcekennung">zwangskennung</param>
        /// <param name="name">der Displayname</param>
        public void PlayerStart(string kennung, string forcekennung, string name)
        {
            try
            {
                _client.PlayerStartAsync(kennung, forcekennung, name);
            }
            catch (Exception e)
            {
                ClassLogger.Error(e);
            }
        }

        public IEnumerable<Guid> SubmitEvents(IEnumerable<PlayerEvent> events)
        {
            try
            {
                if (events == null)
                {
                    throw new ArgumentException("playerevents null");
                }
                var list = events as IList<PlayerEvent> ?? events.ToList();
                if (!list.Any())
                {
                    return new List<Guid>();
                }
                var playerEvents =
                    list.Select(
                        e =>
                            new playerservice.PlayerEvent
                            {
                                EventId = e.EventId,
                                EventInfo = new playerservice.AdHocEventInfo
                                {
                                    AdHocBlockId = e.EventInfo.AdHocBlockId,
                                    AdHocContainerId = e.EventInfo.AdHocContainerId,
                                    AdHocContentId = e.EventInfo.AdHocContentId,
                                    SpotId = e.EventInfo.SpotId
                                },
                                EventType = e.EventType,
                                EventTime = e.EventTime
                            });
                return _client.SendEvents(playerEvents.ToArray());
            }
            catch (Exception e)
            {
                ClassLogger.Warn(e);
                return new List<Guid>();
            }
        }

        public UpdateResponse Update(UpdateRequest req)
        {
            try
            {
                var requestBytes = Serializing.SerializeSerObject(req).ToByte();
                try
                {
                    return Serializing.DeserializeSerObject(_client.Update(requestBytes).ToByteString(), typeof(UpdateResponse)) as UpdateResponse;
                }
                catch (Exception e)
                {
                    ClassLogger.Error("Fehler beim Webservice aufruf. {0}", e.Message);
                    return null;
                }
            }
            catch (Exception e)
            {
                ClassLogger.Error(e);
                return null;
            }

        }



        /// <summary>
        /// Erstellt den WCF Client
        /// </summary>
        /// <returns></returns>
        private playerservice.DataServiceSoapClient GetClient()
        {
            try
            {
                ClassLogger.Info("Playerserviceurl: {0}", ServiceUrl);
                if (String.IsNullOrEmpty(ServiceUrl))
                {
                    return null;
                }
                var address = new Uri(ServiceUrl).AbsoluteUri;
                var endpointAddress = new EndpointAddress(address);
                BasicHttpBinding endpointBinding;
                if (UseProxy)
                {
                    if (!ProxyManager.Instance.CheckIfProxyMustUse())
                    {
                        endpointBinding = new BasicHttpBinding
                        {
                            MaxReceivedMessageSize = int.MaxValue,
                            UseDefaultWebProxy = false,
                            BypassProxyOnLocal = true,
                            ReaderQuotas =
                            {
                                MaxArrayLength = Int32.MaxValue,
                                MaxStringContentLength = Int32.MaxValue
                            },
                            Security =
                            {
                                Mode = address.StartsWith("https") ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None
                            }
                        };
                    }
                    else
                    {
                        ProxyManager.Instance.SetDefaultProxy();
                        endpointBinding = new BasicHttpBinding
                        {
                            MaxReceivedMessageSize = int.MaxValue,
                            UseDefaultWebProxy = UseProxy,
                            BypassProxyOnLocal = true,
                            ReaderQuotas =
                            {
                                MaxArrayLength = Int32.MaxValue,
                                MaxStringContentLength = Int32.MaxValue
                            },
                            Security =
                            {
                                Mode = address.StartsWith("https") ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None
                            }
                        };
                    }
                }
                else
                {
                    ProxyManager.Instance.SetDefaultProxy();
                    endpointBinding = new BasicHttpBinding
                    {
                        MaxReceivedMessageSize = int.MaxValue,
                        UseDefaultWebProxy = UseProxy,
                        BypassProxyOnLocal = true,
                        ReaderQuotas =
                        {
                            MaxArrayLength = Int32.MaxValue,
                            MaxStringContentLength = Int32.MaxValue
                        },
                        Security =
                        {
                            Mode = address.StartsWith("https") ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None
                        }
                    };
                }
                _client = new playerservice.DataServiceSoapClient(endpointBinding, endpointAddress);
                return _client;
            }
            catch (Exception e)
            {
                ClassLogger.ErrorException("Fehler bei GetClient", e);
                return null;
            }
        }
    }

    namespace playerservice
    {
        /// <remarks/>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.SerializableAttribute()]
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.Runtime.Serialization.DataContractAttribute(Name = "DataServiceCheckUpdateRequest", Namespace = "http://tempuri.org/")]
        public class DataServiceCheckUpdateRequest : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged
        {
            [System.NonSerializedAttribute()]
            private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

            private System.DateTime LastPlayedSpotField;

            private long BildschirmInhaltVersionsnummerField;

            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private playerservice.BildschirmStatus BildschirmInfoField;

            private int LaufzeitField;

            [global::System.ComponentModel.BrowsableAttribute(false)]
            public System.Runtime.Serialization.ExtensionDataObject ExtensionData
            {
                get
                {
                    return this.extensionDataField;
                }
                set
                {
                    this.extensionDataField = value;
                }
            }

            /// <remarks/>
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired = true)]
            public System.DateTime LastPlayedSpot
            {
                get
                {
                    return this.LastPlayedSpotField;
                }
                set
                {
                    if ((this.LastPlayedSpotField.Equals(value) != true))
                    {
                        this.LastPlayedSpotField = value;
                        this.RaisePropertyChanged("LastPlayedSpot");
                    }
                }
            }

            /// <remarks/>
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired = true, Order = 1)]
            public long BildschirmInhaltVersionsnummer
            {
                get
                {
                    return this.BildschirmInhaltVersionsnummerField;
                }
                set
                {
                    if ((this.BildschirmInhaltVersionsnummerField.Equals(value) != true))
                    {
                        this.BildschirmInhaltVersionsnummerField = value;
                        this.RaisePropertyChanged("BildschirmInhaltVersionsnummer");
                    }
                }
            }

            /// <remarks/>
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 2)]
            public BildschirmStatus BildschirmInfo
            {
                get
                {
                    return this.BildschirmInfoField;
                }
                set
                {
                    if ((object.ReferenceEquals(this.BildschirmInfoField, value) != true))
                    {
                        this.BildschirmInfoField = value;
                        this.RaisePropertyChanged("BildschirmInfo");
                    }
                }
            }

            /// <remarks/>
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired = true, Order = 3)]
            public int Laufzeit
            {
                get
                {
                    return this.LaufzeitField;
                }
                set
                {
                    if ((this.LaufzeitField.Equals(value) != true))
                    {
                        this.LaufzeitField = value;
                        this.RaisePropertyChanged("Laufzeit");
                    }
                }
            }

            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

            protected void RaisePropertyChanged(string propertyName)
            {
                System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
                if ((propertyChanged != null))
                {
                    propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
                }
            }
        }

        /// <remarks/>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.SerializableAttribute()]
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.Runtime.Serialization.DataContractAttribute(Name = "BildschirmStatus", Namespace = "http://tempuri.org/")]
        public class BildschirmStatus : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged
        {
            [System.NonSerializedAttribute()]
            private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

            private System.Guid BildschirmStatusIdField;

            private System.Guid LizenzIdField;

            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private string IPAdresseField;

            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private string MacAdresseField;

            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private string AppVersionField;

            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private string AppCPUUsageField;

            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private string AppMemoryField;

            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private string ComLocalHostnameField;

            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private string ComLocalIPAddressField;

            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private string OSFullNameField;

            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private string OSPlatformField;

            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private string OSVersionField;

            private int AufloesungHoeheField;

            private int AufloesungBreiteField;

            private System.DateTime DateField;

            private int LaufzeitInSekundenField;

            private System.DateTime StartupTimeField;

            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private string AppNameField;

            private int BilschirmVersionsnummerField;

            private double AverageDownloadspeedField;

            [global::System.ComponentModel.BrowsableAttribute(false)]
            public System.Runtime.Serialization.ExtensionDataObject ExtensionData
            {
                get
                {
                    return this.extensionDataField;
                }
                set
                {
                    this.extensionDataField = value;
                }
            }

            /// <remarks/>
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired = true)]
            public System.Guid BildschirmStatusId
            {
                get
                {
                    return this.BildschirmStatusIdField;
                }
                set
                {
                    if ((this.BildschirmStatusIdField.Equals(value) != true))
                    {
                        this.BildschirmStatusIdField = value;
                        this.RaisePropertyChanged("BildschirmStatusId");
                    }
                }
            }

            /// <remarks/>
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired = true)]
            public System.Guid LizenzId
            {
                get
                {
                    return this.LizenzIdField;
                }
                set
                {
                    if ((this.LizenzIdField.Equals(value) != true))
                    {
                        this.LizenzIdField = value;
                        this.RaisePropertyChanged("LizenzId");
                    }
                }
            }

            /// <remarks/>
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 2)]
            public string IPAdresse
            {
                get
                {
                    return this.IPAdresseField;
                }
                set
                {
                    if ((object.ReferenceEquals(this.IPAdresseField, value) != true))
                    {
                        this.IPAdresseField = value;
                        this.RaisePropertyChanged("IPAdresse");
                    }
                }
            }

            /// <remarks/>
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 3)]
            public string MacAdresse
            {
                get
                {
                    return this.MacAdresseField;
                }
                set
                {
                    if ((object.ReferenceEquals(this.MacAdresseField, value) != true))
                    {
                        this.MacAdresseField = value;
                        this.RaisePropertyChanged("MacAdresse");
                    }
                }
            }

            /// <remarks/>
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 4)]
            public string AppVersion
            {
                get
                {
                    return this.AppVersionField;
                }
                set
                {
                    if ((object.ReferenceEquals(this.AppVersionField, value) != true))
                    {
                        this.AppVersionField = value;
                        this.RaisePropertyChanged("AppVersion");
                    }
                }
            }

            /// <remarks/>
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 5)]
            public string AppCPUUsage
            {
                get
                {
                    return this.AppCPUUsageField;
                }
                set
                {
                    if ((object.ReferenceEquals(this.AppCPUUsageField, value) != true))
                    {
                        this.AppCPUUsageField = value;
                        this.RaisePropertyChanged("AppCPUUsage");
                    }
                }
            }

            /// <remarks/>
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 6)]
            public string AppMemory
            {
                get
                {
                    return this.AppMemoryField;
                }
                set
                {
                    if ((object.ReferenceEquals(this.AppMemoryField, value) != true))
                    {
                        this.AppMemoryField = value;
                        this.RaisePropertyChanged("AppMemory");
                    }
                }
            }

            /// <remarks/>
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 7)]
            public string ComLocalHostname
            {
                get
                {
                    return this.ComLocalHostnameField;
                }
                set
                {
                    if ((object.ReferenceEquals(this.ComLocalHostnameField, value) != true))
                    {
                        this.ComLocalHostnameField = value;
                        this.RaisePropertyChanged("ComLocalHostname");
                    }
                }
            }

            /// <remarks/>
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 8)]
            public string ComLocalIPAddress
            {
                get
                {
                    return this.ComLocalIPAddressField;
                }
                set
                {
                    if ((object.ReferenceEquals(this.ComLocalIPAddressField, value) != true))
                    {
                        this.ComLocalIPAddressField = value;
                        this.RaisePropertyChanged("ComLocalIPAddress");
                    }
                }
            }

            /// <remarks/>
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 9)]
            public string OSFullName
            {
                get
                {
                    return this.OSFullNameField;
                }
                set
                {
                    if ((object.ReferenceEquals(this.OSFullNameField, value) != true))
                    {
                        this.OSFullNameField = value;
                        this.RaisePropertyChanged("OSFullName");
                    }
                }
            }

            /// <remarks/>
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 10)]
            public string OSPlatform
            {
                get
                {
                    return this.OSPlatformField;
                }
                set
                {
                    if ((object.ReferenceEquals(this.OSPlatformField, value) != true))
                    {
                        this.OSPlatformField = value;
                        this.RaisePropertyChanged("OSPlatform");
                    }
                }
            }

            /// <remarks/>
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 11)]
            public string OSVersion
            {
                get
                {
                    return this.OSVersionField;
                }
                set
                {
                    if ((object.ReferenceEquals(this.OSVersionField, value) != true))
                    {
                        this.OSVersionField = value;
                        this.RaisePropertyChanged("OSVersion");
                    }
                }
            }

            /// <remarks/>
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired = true, Order = 12)]
            public int AufloesungHoehe
            {
                get
                {
                    return this.AufloesungHoeheField;
                }
                set
                {
                    if ((this.AufloesungHoeheField.Equals(value) != true))
                    {
                        this.AufloesungHoeheField = value;
                        this.RaisePropertyChanged("AufloesungHoehe");
                    }
                }
            }

            /// <remarks/>
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired = true, Order = 13)]
            public int AufloesungBreite
            {
                get
                {
                    return this.AufloesungBreiteField;
                }
                set
                {
                    if ((this.AufloesungBreiteField.Equals(value) != true))
                    {
                        this.AufloesungBreiteField = value;
                        this.RaisePropertyChanged("AufloesungBreite");
                    }
                }
            }

            /// <remarks/>
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired = true, Order = 14)]
            public System.DateTime Date
            {
                get
                {
                    return this.DateField;
                }
                set
                {
                    if ((this.DateField.Equals(value) != true))
                    {
                        this.DateField = value;
                        this.RaisePropertyChanged("Date");
                    }
                }
            }

            /// <remarks/>
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired = true, Order = 15)]
            public int LaufzeitInSekunden
            {
                get
                {
                    return this.LaufzeitInSekundenField;
                }
                set
                {
                    if ((this.LaufzeitInSekundenField.Equals(value) != true))
                    {
                        this.LaufzeitInSekundenField = value;
                        this.RaisePropertyChanged("LaufzeitInSekunden");
                    }
                }
            }

            /// <remarks/>
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired = true, Order = 16)]
            public System.DateTime StartupTime
            {
                get
                {
                    return this.StartupTimeField;
                }
                set
                {
                    if ((this.StartupTimeField.Equals(value) != true))
                    {
                        this.StartupTimeField = value;
                        this.RaisePropertyChanged("StartupTime");
                    }
                }
            }

            /// <remarks/>
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 17)]
            public string AppName
            {
                get
                {
                    return this.AppNameField;
                }
                set
                {
                    if ((object.ReferenceEquals(this.AppNameField, value) != true))
                    {
                        this.AppNameField = value;
                        this.RaisePropertyChanged("AppName");
                    }
                }
            }

            /// <remarks/>
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired = true, Order = 18)]
            public int BilschirmVersionsnummer
            {
                get
                {
                    return this.BilschirmVersionsnummerField;
                }
                set
                {
                    if ((this.BilschirmVersionsnummerField.Equals(value) != true))
                    {
                        this.BilschirmVersionsnummerField = value;
                        this.RaisePropertyChanged("BilschirmVersionsnummer");
                    }
                }
            }

            /// <remarks/>
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired = true, Order = 19)]
            public double AverageDownloadspeed
            {
                get
                {
                    return this.AverageDownloadspeedField;
                }
                set
                {
                    if ((this.AverageDownloadspeedField.Equals(value) != true))
                    {
                        this.AverageDownloadspeedField = value;
                        this.RaisePropertyChanged("AverageDownloadspeed");
                    }
                }
            }

            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

            protected void RaisePropertyChanged(string propertyName)
            {
                System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
                if ((propertyChanged != null))
                {
                    propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
                }
            }
        }

        /// <remarks/>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.SerializableAttribute()]
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.Runtime.Serialization.DataContractAttribute(Name = "DataServiceCheckUpdateResponse", Namespace = "http://tempuri.org/")]
        public class DataServiceCheckUpdateResponse : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged
        {

            [System.NonSerializedAttribute()]
            private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

            private long BildschirmupdatenumberField;

            private System.DateTime ResponseDateField;

            private bool ResultField;

            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private string BildschirmNameField;

            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private string BildschirmIdField;

            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private string MandantNameField;

            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private string MandantIdField;

            private System.DateTime ServerTimeUtcField;

            [global::System.ComponentModel.BrowsableAttribute(false)]
            public System.Runtime.Serialization.ExtensionDataObject ExtensionData
            {
                get
                {
                    return this.extensionDataField;
                }
                set
                {
                    this.extensionDataField = value;
                }
            }

            /// <remarks/>
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired = true)]
            public long Bildschirmupdatenumber
            {
                get
                {
                    return this.BildschirmupdatenumberField;
                }
                set
                {
                    if ((this.BildschirmupdatenumberField.Equals(value) != true))
                    {
                        this.BildschirmupdatenumberField = value;
                        this.RaisePropertyChanged("Bildschirmupdatenumber");
                    }
                }
            }

            /// <remarks/>
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired = true)]
            public System.DateTime ResponseDate
            {
                get
                {
                    return this.ResponseDateField;
                }
                set
                {
                    if ((this.ResponseDateField.Equals(value) != true))
                    {
                        this.ResponseDateField = value;
                        this.RaisePropertyChanged("ResponseDate");
                    }
                }
            }

            /// <remarks/>
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired = true)]
            public bool Result
            {
                get
                {
                    return this.ResultField;
                }
                set
                {
                    if ((this.ResultField.Equals(value) != true))
                    {
                        this.ResultField = value;
                        this.RaisePropertyChanged("Result");
                    }
                }
            }

            /// <remarks/>
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 3)]
            public string BildschirmName
            {
                get
                {
                    return this.BildschirmNameField;
                }
                set
                {
                    if ((object.ReferenceEquals(this.BildschirmNameField, value) != true))
                    {
                        this.BildschirmNameField = value;
                        this.RaisePropertyChanged("BildschirmName");
                    }
                }
            }

            /// <remarks/>
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 4)]
            public string BildschirmId
            {
                get
                {
                    return this.BildschirmIdField;
                }
                set
                {
                    if ((object.ReferenceEquals(this.BildschirmIdField, value) != true))
                    {
                        this.BildschirmIdField = value;
                        this.RaisePropertyChanged("BildschirmId");
                    }
                }
            }

            /// <remarks/>
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 5)]
            public string MandantName
            {
                get
                {
                    return this.MandantNameField;
                }
                set
                {
                    if ((object.ReferenceEquals(this.MandantNameField, value) != true))
                    {
                        this.MandantNameField = value;
                        this.RaisePropertyChanged("MandantName");
                    }
                }
            }

            /// <remarks/>
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 6)]
            public string MandantId
            {
                get
                {
                    return this.MandantIdField;
                }
                set
                {
                    if ((object.ReferenceEquals(this.MandantIdField, value) != true))
                    {
                        this.MandantIdField = value;
                        this.RaisePropertyChanged("MandantId");
                    }
                }
            }

            /// <remarks/>
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired = true, Order = 7)]
            public System.DateTime ServerTimeUtc
            {
                get
                {
                    return this.ServerTimeUtcField;
                }
                set
                {
                    if ((this.ServerTimeUtcField.Equals(value) != true))
                    {
                        this.ServerTimeUtcField = value;
                        this.RaisePropertyChanged("ServerTimeUtc");
                    }
                }
            }

            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

            protected void RaisePropertyChanged(string propertyName)
            {
                System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
                if ((propertyChanged != null))
                {
                    propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
                }
            }
        }

        /// <remarks/>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.SerializableAttribute()]
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.Runtime.Serialization.DataContractAttribute(Name = "DataServiceGetUpdateRequest", Namespace = "http://tempuri.org/")]
        public class DataServiceGetUpdateRequest : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged
        {
            [System.NonSerializedAttribute()]
            private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

            private int BildschirmInhaltVersionsnummerField;

            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private playerservice.BildschirmStatus BildschirmInfoField;

            [global::System.ComponentModel.BrowsableAttribute(false)]
            public System.Runtime.Serialization.ExtensionDataObject ExtensionData
            {
                get
                {
                    return this.extensionDataField;
                }
                set
                {
                    this.extensionDataField = value;
                }
            }

            /// <remarks/>
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired = true)]
            public int BildschirmInhaltVersionsnummer
            {
                get
                {
                    return this.BildschirmInhaltVersionsnummerField;
                }
                set
                {
                    if ((this.BildschirmInhaltVersionsnummerField.Equals(value) != true))
                    {
                        this.BildschirmInhaltVersionsnummerField = value;
                        this.RaisePropertyChanged("BildschirmInhaltVersionsnummer");
                    }
                }
            }

            /// <remarks/>
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 1)]
            public BildschirmStatus BildschirmInfo
            {
                get
                {
                    return this.BildschirmInfoField;
                }
                set
                {
                    if ((object.ReferenceEquals(this.BildschirmInfoField, value) != true))
                    {
                        this.BildschirmInfoField = value;
                        this.RaisePropertyChanged("BildschirmInfo");
                    }
                }
            }

            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

            protected void RaisePropertyChanged(string propertyName)
            {
                System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
                if ((propertyChanged != null))
                {
                    propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
                }
            }
        }

        /// <remarks/>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.SerializableAttribute()]
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.Runtime.Serialization.DataContractAttribute(Name = "DataServiceGetUpdateResponse", Namespace = "http://tempuri.org/")]
        public class DataServiceGetUpdateResponse : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged
        {

            [System.NonSerializedAttribute()]
            private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private DataServiceGetUpdateFile[] FilesField;

            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private DataServiceGetUpdateFile[] ConfigFilesField;

            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private DataServiceGetUpdateFile[] AdhocPlaylistsField;

            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private DataServiceGetUpdateFile[] DefaultPlaylistsField;

            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private DataServiceGetUpdateFile[] IdlePlaylistsField;

            private System.Guid BildschirmlizenzIdField;

            private int BildschirmVersionsnummerField;

            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private playerservice.Week StartzeitenField;

            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private playerservice.Week EndzeitenField;

            [global::System.ComponentModel.BrowsableAttribute(false)]
            public System.Runtime.Serialization.ExtensionDataObject ExtensionData
            {
                get
                {
                    return this.extensionDataField;
                }
                set
                {
                    this.extensionDataField = value;
                }
            }

            /// <remarks/>
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
            public DataServiceGetUpdateFile[] Files
            {
                get
                {
                    return this.FilesField;
                }
                set
                {
                    if ((object.ReferenceEquals(this.FilesField, value) != true))
                    {
                        this.FilesField = value;
                        this.RaisePropertyChanged("Files");
                    }
                }
            }

            /// <remarks/>
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 1)]
            public DataServiceGetUpdateFile[] ConfigFiles
            {
                get
                {
                    return this.ConfigFilesField;
                }
                set
                {
                    if ((object.ReferenceEquals(this.ConfigFilesField, value) != true))
                    {
                        this.ConfigFilesField = value;
                        this.RaisePropertyChanged("ConfigFiles");
                    }
                }
            }

            /// <remarks/>
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 2)]
            public DataServiceGetUpdateFile[] AdhocPlaylists
            {
                get
                {
                    return this.AdhocPlaylistsField;
                }
                set
                {
                    if ((object.ReferenceEquals(this.AdhocPlaylistsField, value) != true))
                    {
                        this.AdhocPlaylistsField = value;
                        this.RaisePropertyChanged("AdhocPlaylists");
                    }
                }
            }

            /// <remarks/>
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 3)]
            public DataServiceGetUpdateFile[] DefaultPlaylists
            {
                get
                {
                    return this.DefaultPlaylistsField;
                }
                set
                {
                    if ((object.ReferenceEquals(this.DefaultPlaylistsField, value) != true))
                    {
                        this.DefaultPlaylistsField = value;
                        this.RaisePropertyChanged("DefaultPlaylists");
                    }
                }
            }

            /// <remarks/>
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 4)]
            public DataServiceGetUpdateFile[] IdlePlaylists
            {
                get
                {
                    return this.IdlePlaylistsField;
                }
                set
                {
                    if ((object.ReferenceEquals(this.IdlePlaylistsField, value) != true))
                    {
                        this.IdlePlaylistsField = value;
                        this.RaisePropertyChanged("IdlePlaylists");
                    }
                }
            }

            /// <remarks/>
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired = true, Order = 5)]
            public System.Guid BildschirmlizenzId
            {
                get
                {
                    return this.BildschirmlizenzIdField;
                }
                set
                {
                    if ((this.BildschirmlizenzIdField.Equals(value) != true))
                    {
                        this.BildschirmlizenzIdField = value;
                        this.RaisePropertyChanged("BildschirmlizenzId");
                    }
                }
            }

            /// <remarks/>
            [System.Runtime.Serialization.DataMemberAttribute(IsRequired = true, Order = 6)]
            public int BildschirmVersionsnummer
            {
                get
                {
                    return this.BildschirmVersionsnummerField;
                }
                set
                {
                    if ((this.BildschirmVersionsnummerField.Equals(value) != true))
                    {
                        this.BildschirmVersionsnummerField = value;
                        this.RaisePropertyChanged("BildschirmVersionsnummer");
                    }
                }
            }

            /// <remarks/>
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 7)]
            public playerservice.Week Startzeiten
            {
                get
                {
                    return this.StartzeitenField;
                }
                set
                {
                    if ((object.ReferenceEquals(this.StartzeitenField, value) != true))
                    {
                        this.StartzeitenField = value;
                        this.RaisePropertyChanged("Startzeiten");
                    }
                }
            }

            /// <remarks/>
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 8)]
            public playerservice.Week Endzeiten
            {
                get
                {
                    return this.EndzeitenField;
                }
                set
                {
                    if ((object.ReferenceEquals(this.EndzeitenField, value) != true))
                    {
                        this.EndzeitenField = value;
                        this.RaisePropertyChanged("Endzeiten");
                    }
                }
            }

            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

            protected void RaisePropertyChanged(string propertyName)
            {
                System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
                if ((propertyChanged != null))
                {
                    propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
                }
            }
        }
    }
}
