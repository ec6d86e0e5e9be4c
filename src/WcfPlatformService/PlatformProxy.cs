namespace VALRELIO.Services.TrustManagement.Services.WcfPlatformService
{
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Platform", Namespace="http://schemas.datacontract.org/2004/07/VALRELIO.Services.TrustManagement.DistributedSe" +
        "rvices.DTO")]
    public class Platform : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsTrustCenterField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PlatformCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long PlatformIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PlatformInternetField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PlatformIntranetField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PlatformNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long PlatformkeyIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Platform[] RelationPlatformsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TrustCenterWebSiteField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsTrustCenter {
            get {
                return this.IsTrustCenterField;
            }
            set {
                if ((this.IsTrustCenterField.Equals(value) != true)) {
                    this.IsTrustCenterField = value;
                    this.RaisePropertyChanged("IsTrustCenter");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PlatformCode {
            get {
                return this.PlatformCodeField;
            }
            set {
                if ((object.ReferenceEquals(this.PlatformCodeField, value) != true)) {
                    this.PlatformCodeField = value;
                    this.RaisePropertyChanged("PlatformCode");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long PlatformID {
            get {
                return this.PlatformIDField;
            }
            set {
                if ((this.PlatformIDField.Equals(value) != true)) {
                    this.PlatformIDField = value;
                    this.RaisePropertyChanged("PlatformID");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PlatformInternet {
            get {
                return this.PlatformInternetField;
            }
            set {
                if ((object.ReferenceEquals(this.PlatformInternetField, value) != true)) {
                    this.PlatformInternetField = value;
                    this.RaisePropertyChanged("PlatformInternet");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PlatformIntranet {
            get {
                return this.PlatformIntranetField;
            }
            set {
                if ((object.ReferenceEquals(this.PlatformIntranetField, value) != true)) {
                    this.PlatformIntranetField = value;
                    this.RaisePropertyChanged("PlatformIntranet");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PlatformName {
            get {
                return this.PlatformNameField;
            }
            set {
                if ((object.ReferenceEquals(this.PlatformNameField, value) != true)) {
                    this.PlatformNameField = value;
                    this.RaisePropertyChanged("PlatformName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long PlatformkeyID {
            get {
                return this.PlatformkeyIDField;
            }
            set {
                if ((this.PlatformkeyIDField.Equals(value) != true)) {
                    this.PlatformkeyIDField = value;
                    this.RaisePropertyChanged("PlatformkeyID");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Platform[] RelationPlatforms {
            get {
                return this.RelationPlatformsField;
            }
            set {
                if ((object.ReferenceEquals(this.RelationPlatformsField, value) != true)) {
                    this.RelationPlatformsField = value;
                    this.RaisePropertyChanged("RelationPlatforms");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TrustCenterWebSite {
            get {
                return this.TrustCenterWebSiteField;
            }
            set {
                if ((object.ReferenceEquals(this.TrustCenterWebSiteField, value) != true)) {
                    this.TrustCenterWebSiteField = value;
                    this.RaisePropertyChanged("TrustCenterWebSite");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class PlatformContractClient : System.ServiceModel.ClientBase<IPlatformContract>, IPlatformContract {

        public PlatformContractClient() {
        }
        
        public PlatformContractClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public bool RegistToTrustCenter(Platform _platformDTO) {
            return base.Channel.RegistToTrustCenter(_platformDTO);
        }
        
        public bool UpdateLocalToTrustCenter(Platform _platformDTO) {
            return base.Channel.UpdateLocalToTrustCenter(_platformDTO);
        }
        
        public bool JoinTrustCenter(string _platformCode) {
            return base.Channel.JoinTrustCenter(_platformCode);
        }
        
        public Platform[] GetAllPlatform(string currentPlatformCode) {
            return base.Channel.GetAllPlatform(currentPlatformCode);
        }
        
        public bool AcceptTrustRequest(string requestPlatCode, string replayPlatCode) {
            return base.Channel.AcceptTrustRequest(requestPlatCode, replayPlatCode);
        }
        
        public bool TrustCenterRegistRelation(string requestPlatCode, string replayPlatCode) {
            return base.Channel.TrustCenterRegistRelation(requestPlatCode, replayPlatCode);
        }
        
        public bool ChangeLocalRelationState(string requestPlatCode, string replayPlatCode) {
            return base.Channel.ChangeLocalRelationState(requestPlatCode, replayPlatCode);
        }
        
        public bool ChangeTrustCenterRelationState(string requestPlatCode, string replayPlatCode) {
            return base.Channel.ChangeTrustCenterRelationState(requestPlatCode, replayPlatCode);
        }
        
        public bool RelieveTrust(string requestCode, string replayPlatCode) {
            return base.Channel.RelieveTrust(requestCode, replayPlatCode);
        }
        
        public bool RelievePlatform(string platformCode) {
            return base.Channel.RelievePlatform(platformCode);
        }
    }
}
