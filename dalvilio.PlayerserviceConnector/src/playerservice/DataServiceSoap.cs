namespace dalvilio.PlayerserviceConnector.playerservice
{
    using System.Xml.Serialization;
    using System;
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="playerservice.DataServiceSoap")]
    public interface DataServiceSoap
    {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/PlayerStart", ReplyAction="*")]
        dalvilio.PlayerserviceConnector.playerservice.PlayerStartResponse PlayerStart(dalvilio.PlayerserviceConnector.playerservice.PlayerStartRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/PlayerStart", ReplyAction="*")]
        System.IAsyncResult BeginPlayerStart(dalvilio.PlayerserviceConnector.playerservice.PlayerStartRequest request, System.AsyncCallback callback, object asyncState);
        
        dalvilio.PlayerserviceConnector.playerservice.PlayerStartResponse EndPlayerStart(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Update", ReplyAction="*")]
        dalvilio.PlayerserviceConnector.playerservice.UpdateResponse Update(dalvilio.PlayerserviceConnector.playerservice.UpdateRequest request);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/Update", ReplyAction="*")]
        System.IAsyncResult BeginUpdate(dalvilio.PlayerserviceConnector.playerservice.UpdateRequest request, System.AsyncCallback callback, object asyncState);
        
        dalvilio.PlayerserviceConnector.playerservice.UpdateResponse EndUpdate(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/CheckUpdate", ReplyAction="*")]
        dalvilio.PlayerserviceConnector.playerservice.CheckUpdateResponse CheckUpdate(dalvilio.PlayerserviceConnector.playerservice.CheckUpdateRequest request);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/CheckUpdate", ReplyAction="*")]
        System.IAsyncResult BeginCheckUpdate(dalvilio.PlayerserviceConnector.playerservice.CheckUpdateRequest request, System.AsyncCallback callback, object asyncState);
        
        dalvilio.PlayerserviceConnector.playerservice.CheckUpdateResponse EndCheckUpdate(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetUpdates", ReplyAction="*")]
        dalvilio.PlayerserviceConnector.playerservice.GetUpdatesResponse GetUpdates(dalvilio.PlayerserviceConnector.playerservice.GetUpdatesRequest request);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/GetUpdates", ReplyAction="*")]
        System.IAsyncResult BeginGetUpdates(dalvilio.PlayerserviceConnector.playerservice.GetUpdatesRequest request, System.AsyncCallback callback, object asyncState);
        
        dalvilio.PlayerserviceConnector.playerservice.GetUpdatesResponse EndGetUpdates(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Bildschirmausschalten", ReplyAction="*")]
        dalvilio.PlayerserviceConnector.playerservice.BildschirmausschaltenResponse Bildschirmausschalten(dalvilio.PlayerserviceConnector.playerservice.BildschirmausschaltenRequest request);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/Bildschirmausschalten", ReplyAction="*")]
        System.IAsyncResult BeginBildschirmausschalten(dalvilio.PlayerserviceConnector.playerservice.BildschirmausschaltenRequest request, System.AsyncCallback callback, object asyncState);
        
        dalvilio.PlayerserviceConnector.playerservice.BildschirmausschaltenResponse EndBildschirmausschalten(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SendEvents", ReplyAction="*")]
        dalvilio.PlayerserviceConnector.playerservice.SendEventsResponse SendEvents(dalvilio.PlayerserviceConnector.playerservice.SendEventsRequest request);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/SendEvents", ReplyAction="*")]
        System.IAsyncResult BeginSendEvents(dalvilio.PlayerserviceConnector.playerservice.SendEventsRequest request, System.AsyncCallback callback, object asyncState);
        
        dalvilio.PlayerserviceConnector.playerservice.SendEventsResponse EndSendEvents(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Test", ReplyAction="*")]
        dalvilio.PlayerserviceConnector.playerservice.TestResponse Test(dalvilio.PlayerserviceConnector.playerservice.TestRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/Test", ReplyAction="*")]
        System.IAsyncResult BeginTest(dalvilio.PlayerserviceConnector.playerservice.TestRequest request, System.AsyncCallback callback, object asyncState);
        
        dalvilio.PlayerserviceConnector.playerservice.TestResponse EndTest(System.IAsyncResult result);
    }
}
