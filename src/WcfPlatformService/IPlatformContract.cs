namespace VALRELIO.Services.TrustManagement.Services.WcfPlatformService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="VALRELIO.Services.TrustManagement.DistributedServices.IPlatformContract", ConfigurationName="WcfPlatformService.IPlatformContract")]
    public interface IPlatformContract {
        
        [System.ServiceModel.OperationContractAttribute(Action="VALRELIO.Services.TrustManagement.DistributedServices.IPlatformContract/IPlatformContract/" +
            "RegistToTrustCenter", ReplyAction="VALRELIO.Services.TrustManagement.DistributedServices.IPlatformContract/IPlatformContract/" +
            "RegistToTrustCenterResponse")]
        bool RegistToTrustCenter(VALRELIO.Services.TrustManagement.Services.WcfPlatformService.Platform _platformDTO);
        
        [System.ServiceModel.OperationContractAttribute(Action="VALRELIO.Services.TrustManagement.DistributedServices.IPlatformContract/IPlatformContract/" +
            "UpdateLocalToTrustCenter", ReplyAction="VALRELIO.Services.TrustManagement.DistributedServices.IPlatformContract/IPlatformContract/" +
            "UpdateLocalToTrustCenterResponse")]
        bool UpdateLocalToTrustCenter(VALRELIO.Services.TrustManagement.Services.WcfPlatformService.Platform _platformDTO);
        
        [System.ServiceModel.OperationContractAttribute(Action="VALRELIO.Services.TrustManagement.DistributedServices.IPlatformContract/IPlatformContract/" +
            "JoinTrustCenter", ReplyAction="VALRELIO.Services.TrustManagement.DistributedServices.IPlatformContract/IPlatformContract/" +
            "JoinTrustCenterResponse")]
        bool JoinTrustCenter(string _platformCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="VALRELIO.Services.TrustManagement.DistributedServices.IPlatformContract/IPlatformContract/" +
            "GetAllPlatform", ReplyAction="VALRELIO.Services.TrustManagement.DistributedServices.IPlatformContract/IPlatformContract/" +
            "GetAllPlatformResponse")]
        VALRELIO.Services.TrustManagement.Services.WcfPlatformService.Platform[] GetAllPlatform(string currentPlatformCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="VALRELIO.Services.TrustManagement.DistributedServices.IPlatformContract/IPlatformContract/" +
            "AcceptTrustRequest", ReplyAction="VALRELIO.Services.TrustManagement.DistributedServices.IPlatformContract/IPlatformContract/" +
            "AcceptTrustRequestResponse")]
        bool AcceptTrustRequest(string requestPlatCode, string replayPlatCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="VALRELIO.Services.TrustManagement.DistributedServices.IPlatformContract/IPlatformContract/" +
            "TrustCenterRegistRelation", ReplyAction="VALRELIO.Services.TrustManagement.DistributedServices.IPlatformContract/IPlatformContract/" +
            "TrustCenterRegistRelationResponse")]
        bool TrustCenterRegistRelation(string requestPlatCode, string replayPlatCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="VALRELIO.Services.TrustManagement.DistributedServices.IPlatformContract/IPlatformContract/" +
            "ChangeLocalRelationState", ReplyAction="VALRELIO.Services.TrustManagement.DistributedServices.IPlatformContract/IPlatformContract/" +
            "ChangeLocalRelationStateResponse")]
        bool ChangeLocalRelationState(string requestPlatCode, string replayPlatCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="VALRELIO.Services.TrustManagement.DistributedServices.IPlatformContract/IPlatformContract/" +
            "ChangeTrustCenterRelationState", ReplyAction="VALRELIO.Services.TrustManagement.DistributedServices.IPlatformContract/IPlatformContract/" +
            "ChangeTrustCenterRelationStateResponse")]
        bool ChangeTrustCenterRelationState(string requestPlatCode, string replayPlatCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="VALRELIO.Services.TrustManagement.DistributedServices.IPlatformContract/IPlatformContract/" +
            "RelieveTrust", ReplyAction="VALRELIO.Services.TrustManagement.DistributedServices.IPlatformContract/IPlatformContract/" +
            "RelieveTrustResponse")]
        bool RelieveTrust(string requestCode, string replayPlatCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="VALRELIO.Services.TrustManagement.DistributedServices.IPlatformContract/IPlatformContract/" +
            "RelievePlatform", ReplyAction="VALRELIO.Services.TrustManagement.DistributedServices.IPlatformContract/IPlatformContract/" +
            "RelievePlatformResponse")]
        bool RelievePlatform(string platformCode);
    }
}
