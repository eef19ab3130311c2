namespace dalvilio.PlayerserviceConnector.playerservice
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="ArrayOfGuid", Namespace="http://tempuri.org/", ItemName="guid")]
    [System.SerializableAttribute()]
    public class ArrayOfGuid : System.Collections.Generic.List<System.Guid>
    {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PlayerEvent", Namespace="http://tempuri.org/")]
    [System.SerializableAttribute()]
    public partial class PlayerEvent : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged
    {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private System.Guid EventIdField;
        
        private System.DateTime EventTimeField;
        
        private int EventTypeField;
        
        private dalvilio.PlayerserviceConnector.playerservice.PlayerEventInfo EventInfoField;
        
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
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Guid EventId
        {
            get
            {
                return this.EventIdField;
            }
            set
            {
                if ((this.EventIdField.Equals(value) != true))
                {
                    this.EventIdField = value;
                    this.RaisePropertyChanged("EventId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=1)]
        public System.DateTime EventTime
        {
            get
            {
                return this.EventTimeField;
            }
            set
            {
                if ((this.EventTimeField.Equals(value) != true))
                {
                    this.EventTimeField = value;
                    this.RaisePropertyChanged("EventTime");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=2)]
        public int EventType
        {
            get
            {
                return this.EventTypeField;
            }
            set
            {
                if ((this.EventTypeField.Equals(value) != true))
                {
                    this.EventTypeField = value;
                    this.RaisePropertyChanged("EventType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public dalvilio.PlayerserviceConnector.playerservice.PlayerEventInfo EventInfo
        {
            get
            {
                return this.EventInfoField;
            }
            set
            {
                if ((object.ReferenceEquals(this.EventInfoField, value) != true))
                {
                    this.EventInfoField = value;
                    this.RaisePropertyChanged("EventInfo");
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
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PlayerEventInfo", Namespace="http://tempuri.org/")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(dalvilio.PlayerserviceConnector.playerservice.AdHocEventInfo))]
    public partial class PlayerEventInfo : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged
    {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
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
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AdHocEventInfo", Namespace="http://tempuri.org/")]
    [System.SerializableAttribute()]
    public partial class AdHocEventInfo : dalvilio.PlayerserviceConnector.playerservice.PlayerEventInfo
    {
        
        private System.Guid AdHocContentIdField;
        
        private System.Guid AdHocContainerIdField;
        
        private System.Guid AdHocBlockIdField;
        
        private System.Guid SpotIdField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Guid AdHocContentId
        {
            get
            {
                return this.AdHocContentIdField;
            }
            set
            {
                if ((this.AdHocContentIdField.Equals(value) != true))
                {
                    this.AdHocContentIdField = value;
                    this.RaisePropertyChanged("AdHocContentId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=1)]
        public System.Guid AdHocContainerId
        {
            get
            {
                return this.AdHocContainerIdField;
            }
            set
            {
                if ((this.AdHocContainerIdField.Equals(value) != true))
                {
                    this.AdHocContainerIdField = value;
                    this.RaisePropertyChanged("AdHocContainerId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=2)]
        public System.Guid AdHocBlockId
        {
            get
            {
                return this.AdHocBlockIdField;
            }
            set
            {
                if ((this.AdHocBlockIdField.Equals(value) != true))
                {
                    this.AdHocBlockIdField = value;
                    this.RaisePropertyChanged("AdHocBlockId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=3)]
        public System.Guid SpotId
        {
            get
            {
                return this.SpotIdField;
            }
            set
            {
                if ((this.SpotIdField.Equals(value) != true))
                {
                    this.SpotIdField = value;
                    this.RaisePropertyChanged("SpotId");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Week", Namespace="http://tempuri.org/")]
    [System.SerializableAttribute()]
    public partial class Week
    {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DataServiceGetUpdateFile", Namespace="http://tempuri.org/")]
    [System.SerializableAttribute()]
    public partial class DataServiceGetUpdateFile
    {
    }
}
