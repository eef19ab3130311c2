namespace dalvilio.PlayerserviceConnector.playerservice {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class DataServiceSoapClient : System.ServiceModel.ClientBase<DataServiceSoap>, DataServiceSoap {
        
        private System.ServiceModel.ClientBase<DataServiceSoap>.BeginOperationDelegate onBeginPlayerStartDelegate;
        
        private System.ServiceModel.ClientBase<DataServiceSoap>.EndOperationDelegate onEndPlayerStartDelegate;
        
        private System.Threading.SendOrPostCallback onPlayerStartCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataServiceSoap>.BeginOperationDelegate onBeginUpdateDelegate;
        
        private System.ServiceModel.ClientBase<DataServiceSoap>.EndOperationDelegate onEndUpdateDelegate;
        
        private System.Threading.SendOrPostCallback onUpdateCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataServiceSoap>.BeginOperationDelegate onBeginCheckUpdateDelegate;
        
        private System.ServiceModel.ClientBase<DataServiceSoap>.EndOperationDelegate onEndCheckUpdateDelegate;
        
        private System.Threading.SendOrPostCallback onCheckUpdateCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataServiceSoap>.BeginOperationDelegate onBeginGetUpdatesDelegate;
        
        private System.ServiceModel.ClientBase<DataServiceSoap>.EndOperationDelegate onEndGetUpdatesDelegate;
        
        private System.Threading.SendOrPostCallback onGetUpdatesCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataServiceSoap>.BeginOperationDelegate onBeginBildschirmausschaltenDelegate;
        
        private System.ServiceModel.ClientBase<DataServiceSoap>.EndOperationDelegate onEndBildschirmausschaltenDelegate;
        
        private System.Threading.SendOrPostCallback onBildschirmausschaltenCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataServiceSoap>.BeginOperationDelegate onBeginSendEventsDelegate;
        
        private System.ServiceModel.ClientBase<DataServiceSoap>.EndOperationDelegate onEndSendEventsDelegate;
        
        private System.Threading.SendOrPostCallback onSendEventsCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataServiceSoap>.BeginOperationDelegate onBeginTestDelegate;
        
        private System.ServiceModel.ClientBase<DataServiceSoap>.EndOperationDelegate onEndTestDelegate;
        
        private System.Threading.SendOrPostCallback onTestCompletedDelegate;
        
        
        public DataServiceSoapClient() {
        }
        
        public DataServiceSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public DataServiceSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public DataServiceSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public DataServiceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> PlayerStartCompleted;
        
        public event System.EventHandler<dalvilio.PlayerserviceConnector.playerservice.UpdateCompletedEventArgs> UpdateCompleted;
        
        public event System.EventHandler<dalvilio.PlayerserviceConnector.playerservice.CheckUpdateCompletedEventArgs> CheckUpdateCompleted;
        
        public event System.EventHandler<dalvilio.PlayerserviceConnector.playerservice.GetUpdatesCompletedEventArgs> GetUpdatesCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> BildschirmausschaltenCompleted;
        
        public event System.EventHandler<dalvilio.PlayerserviceConnector.playerservice.SendEventsCompletedEventArgs> SendEventsCompleted;
        
        public event System.EventHandler<dalvilio.PlayerserviceConnector.playerservice.TestCompletedEventArgs> TestCompleted;
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        dalvilio.PlayerserviceConnector.playerservice.PlayerStartResponse dalvilio.PlayerserviceConnector.playerservice.DataServiceSoap.PlayerStart(dalvilio.PlayerserviceConnector.playerservice.PlayerStartRequest request) {
            return base.Channel.PlayerStart(request);
        }
        
        public void PlayerStart(string kennung, string forcekennung, string name) {
            dalvilio.PlayerserviceConnector.playerservice.PlayerStartRequest inValue = new dalvilio.PlayerserviceConnector.playerservice.PlayerStartRequest();
            inValue.Body = new dalvilio.PlayerserviceConnector.playerservice.PlayerStartRequestBody();
            inValue.Body.kennung = kennung;
            inValue.Body.forcekennung = forcekennung;
            inValue.Body.name = name;
            dalvilio.PlayerserviceConnector.playerservice.PlayerStartResponse retVal = ((dalvilio.PlayerserviceConnector.playerservice.DataServiceSoap)(this)).PlayerStart(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult dalvilio.PlayerserviceConnector.playerservice.DataServiceSoap.BeginPlayerStart(dalvilio.PlayerserviceConnector.playerservice.PlayerStartRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginPlayerStart(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginPlayerStart(string kennung, string forcekennung, string name, System.AsyncCallback callback, object asyncState) {
            dalvilio.PlayerserviceConnector.playerservice.PlayerStartRequest inValue = new dalvilio.PlayerserviceConnector.playerservice.PlayerStartRequest();
            inValue.Body = new dalvilio.PlayerserviceConnector.playerservice.PlayerStartRequestBody();
            inValue.Body.kennung = kennung;
            inValue.Body.forcekennung = forcekennung;
            inValue.Body.name = name;
            return ((dalvilio.PlayerserviceConnector.playerservice.DataServiceSoap)(this)).BeginPlayerStart(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        dalvilio.PlayerserviceConnector.playerservice.PlayerStartResponse dalvilio.PlayerserviceConnector.playerservice.DataServiceSoap.EndPlayerStart(System.IAsyncResult result) {
            return base.Channel.EndPlayerStart(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public void EndPlayerStart(System.IAsyncResult result) {
            dalvilio.PlayerserviceConnector.playerservice.PlayerStartResponse retVal = ((dalvilio.PlayerserviceConnector.playerservice.DataServiceSoap)(this)).EndPlayerStart(result);
        }
        
        private System.IAsyncResult OnBeginPlayerStart(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string kennung = ((string)(inValues[0]));
            string forcekennung = ((string)(inValues[1]));
            string name = ((string)(inValues[2]));
            return this.BeginPlayerStart(kennung, forcekennung, name, callback, asyncState);
        }
        
        private object[] OnEndPlayerStart(System.IAsyncResult result) {
            this.EndPlayerStart(result);
            return null;
        }
        
        private void OnPlayerStartCompleted(object state) {
            if ((this.PlayerStartCompleted != null)) {
                System.ServiceModel.ClientBase<DataServiceSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataServiceSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.PlayerStartCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void PlayerStartAsync(string kennung, string forcekennung, string name) {
            this.PlayerStartAsync(kennung, forcekennung, name, null);
        }
        
        public void PlayerStartAsync(string kennung, string forcekennung, string name, object userState) {
            if ((this.onBeginPlayerStartDelegate == null)) {
                this.onBeginPlayerStartDelegate = new System.ServiceModel.ClientBase<DataServiceSoap>.BeginOperationDelegate(this.OnBeginPlayerStart);
            }
            if ((this.onEndPlayerStartDelegate == null)) {
                this.onEndPlayerStartDelegate = new System.ServiceModel.ClientBase<DataServiceSoap>.EndOperationDelegate(this.OnEndPlayerStart);
            }
            if ((this.onPlayerStartCompletedDelegate == null)) {
                this.onPlayerStartCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnPlayerStartCompleted);
            }
            base.InvokeAsync(this.onBeginPlayerStartDelegate, new object[] {
                        kennung,
                        forcekennung,
                        name}, this.onEndPlayerStartDelegate, this.onPlayerStartCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        dalvilio.PlayerserviceConnector.playerservice.UpdateResponse dalvilio.PlayerserviceConnector.playerservice.DataServiceSoap.Update(dalvilio.PlayerserviceConnector.playerservice.UpdateRequest request) {
            return base.Channel.Update(request);
        }
        
        public byte[] Update(byte[] req) {
            dalvilio.PlayerserviceConnector.playerservice.UpdateRequest inValue = new dalvilio.PlayerserviceConnector.playerservice.UpdateRequest();
            inValue.Body = new dalvilio.PlayerserviceConnector.playerservice.UpdateRequestBody();
            inValue.Body.req = req;
            dalvilio.PlayerserviceConnector.playerservice.UpdateResponse retVal = ((dalvilio.PlayerserviceConnector.playerservice.DataServiceSoap)(this)).Update(inValue);
            return retVal.Body.UpdateResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult dalvilio.PlayerserviceConnector.playerservice.DataServiceSoap.BeginUpdate(dalvilio.PlayerserviceConnector.playerservice.UpdateRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginUpdate(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginUpdate(byte[] req, System.AsyncCallback callback, object asyncState) {
            dalvilio.PlayerserviceConnector.playerservice.UpdateRequest inValue = new dalvilio.PlayerserviceConnector.playerservice.UpdateRequest();
            inValue.Body = new dalvilio.PlayerserviceConnector.playerservice.UpdateRequestBody();
            inValue.Body.req = req;
            return ((dalvilio.PlayerserviceConnector.playerservice.DataServiceSoap)(this)).BeginUpdate(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        dalvilio.PlayerserviceConnector.playerservice.UpdateResponse dalvilio.PlayerserviceConnector.playerservice.DataServiceSoap.EndUpdate(System.IAsyncResult result) {
            return base.Channel.EndUpdate(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public byte[] EndUpdate(System.IAsyncResult result) {
            dalvilio.PlayerserviceConnector.playerservice.UpdateResponse retVal = ((dalvilio.PlayerserviceConnector.playerservice.DataServiceSoap)(this)).EndUpdate(result);
            return retVal.Body.UpdateResult;
        }
        
        private System.IAsyncResult OnBeginUpdate(object[] inValues, System.AsyncCallback callback, object asyncState) {
            byte[] req = ((byte[])(inValues[0]));
            return this.BeginUpdate(req, callback, asyncState);
        }
        
        private object[] OnEndUpdate(System.IAsyncResult result) {
            byte[] retVal = this.EndUpdate(result);
            return new object[] {
                    retVal};
        }
        
        private void OnUpdateCompleted(object state) {
            if ((this.UpdateCompleted != null)) {
                System.ServiceModel.ClientBase<DataServiceSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataServiceSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.UpdateCompleted(this, new dalvilio.PlayerserviceConnector.playerservice.UpdateCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void UpdateAsync(byte[] req) {
            this.UpdateAsync(req, null);
        }
        
        public void UpdateAsync(byte[] req, object userState) {
            if ((this.onBeginUpdateDelegate == null)) {
                this.onBeginUpdateDelegate = new System.ServiceModel.ClientBase<DataServiceSoap>.BeginOperationDelegate(this.OnBeginUpdate);
            }
            if ((this.onEndUpdateDelegate == null)) {
                this.onEndUpdateDelegate = new System.ServiceModel.ClientBase<DataServiceSoap>.EndOperationDelegate(this.OnEndUpdate);
            }
            if ((this.onUpdateCompletedDelegate == null)) {
                this.onUpdateCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnUpdateCompleted);
            }
            base.InvokeAsync(this.onBeginUpdateDelegate, new object[] {
                        req}, this.onEndUpdateDelegate, this.onUpdateCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        dalvilio.PlayerserviceConnector.playerservice.CheckUpdateResponse dalvilio.PlayerserviceConnector.playerservice.DataServiceSoap.CheckUpdate(dalvilio.PlayerserviceConnector.playerservice.CheckUpdateRequest request) {
            return base.Channel.CheckUpdate(request);
        }
        
        public dalvilio.PlayerserviceConnector.playerservice.DataServiceCheckUpdateResponse CheckUpdate(dalvilio.PlayerserviceConnector.playerservice.DataServiceCheckUpdateRequest cRequest) {
            dalvilio.PlayerserviceConnector.playerservice.CheckUpdateRequest inValue = new dalvilio.PlayerserviceConnector.playerservice.CheckUpdateRequest();
            inValue.Body = new dalvilio.PlayerserviceConnector.playerservice.CheckUpdateRequestBody();
            inValue.Body.cRequest = cRequest;
            dalvilio.PlayerserviceConnector.playerservice.CheckUpdateResponse retVal = ((dalvilio.PlayerserviceConnector.playerservice.DataServiceSoap)(this)).CheckUpdate(inValue);
            return retVal.Body.CheckUpdateResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult dalvilio.PlayerserviceConnector.playerservice.DataServiceSoap.BeginCheckUpdate(dalvilio.PlayerserviceConnector.playerservice.CheckUpdateRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginCheckUpdate(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginCheckUpdate(dalvilio.PlayerserviceConnector.playerservice.DataServiceCheckUpdateRequest cRequest, System.AsyncCallback callback, object asyncState) {
            dalvilio.PlayerserviceConnector.playerservice.CheckUpdateRequest inValue = new dalvilio.PlayerserviceConnector.playerservice.CheckUpdateRequest();
            inValue.Body = new dalvilio.PlayerserviceConnector.playerservice.CheckUpdateRequestBody();
            inValue.Body.cRequest = cRequest;
            return ((dalvilio.PlayerserviceConnector.playerservice.DataServiceSoap)(this)).BeginCheckUpdate(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        dalvilio.PlayerserviceConnector.playerservice.CheckUpdateResponse dalvilio.PlayerserviceConnector.playerservice.DataServiceSoap.EndCheckUpdate(System.IAsyncResult result) {
            return base.Channel.EndCheckUpdate(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public dalvilio.PlayerserviceConnector.playerservice.DataServiceCheckUpdateResponse EndCheckUpdate(System.IAsyncResult result) {
            dalvilio.PlayerserviceConnector.playerservice.CheckUpdateResponse retVal = ((dalvilio.PlayerserviceConnector.playerservice.DataServiceSoap)(this)).EndCheckUpdate(result);
            return retVal.Body.CheckUpdateResult;
        }
        
        private System.IAsyncResult OnBeginCheckUpdate(object[] inValues, System.AsyncCallback callback, object asyncState) {
            dalvilio.PlayerserviceConnector.playerservice.DataServiceCheckUpdateRequest cRequest = ((dalvilio.PlayerserviceConnector.playerservice.DataServiceCheckUpdateRequest)(inValues[0]));
            return this.BeginCheckUpdate(cRequest, callback, asyncState);
        }
        
        private object[] OnEndCheckUpdate(System.IAsyncResult result) {
            dalvilio.PlayerserviceConnector.playerservice.DataServiceCheckUpdateResponse retVal = this.EndCheckUpdate(result);
            return new object[] {
                    retVal};
        }
        
        private void OnCheckUpdateCompleted(object state) {
            if ((this.CheckUpdateCompleted != null)) {
                System.ServiceModel.ClientBase<DataServiceSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataServiceSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.CheckUpdateCompleted(this, new dalvilio.PlayerserviceConnector.playerservice.CheckUpdateCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void CheckUpdateAsync(dalvilio.PlayerserviceConnector.playerservice.DataServiceCheckUpdateRequest cRequest) {
            this.CheckUpdateAsync(cRequest, null);
        }
        
        public void CheckUpdateAsync(dalvilio.PlayerserviceConnector.playerservice.DataServiceCheckUpdateRequest cRequest, object userState) {
            if ((this.onBeginCheckUpdateDelegate == null)) {
                this.onBeginCheckUpdateDelegate = new System.ServiceModel.ClientBase<DataServiceSoap>.BeginOperationDelegate(this.OnBeginCheckUpdate);
            }
            if ((this.onEndCheckUpdateDelegate == null)) {
                this.onEndCheckUpdateDelegate = new System.ServiceModel.ClientBase<DataServiceSoap>.EndOperationDelegate(this.OnEndCheckUpdate);
            }
            if ((this.onCheckUpdateCompletedDelegate == null)) {
                this.onCheckUpdateCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnCheckUpdateCompleted);
            }
            base.InvokeAsync(this.onBeginCheckUpdateDelegate, new object[] {
                        cRequest}, this.onEndCheckUpdateDelegate, this.onCheckUpdateCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        dalvilio.PlayerserviceConnector.playerservice.GetUpdatesResponse dalvilio.PlayerserviceConnector.playerservice.DataServiceSoap.GetUpdates(dalvilio.PlayerserviceConnector.playerservice.GetUpdatesRequest request) {
            return base.Channel.GetUpdates(request);
        }
        
        public dalvilio.PlayerserviceConnector.playerservice.DataServiceGetUpdateResponse GetUpdates(dalvilio.PlayerserviceConnector.playerservice.DataServiceGetUpdateRequest request) {
            dalvilio.PlayerserviceConnector.playerservice.GetUpdatesRequest inValue = new dalvilio.PlayerserviceConnector.playerservice.GetUpdatesRequest();
            inValue.Body = new dalvilio.PlayerserviceConnector.playerservice.GetUpdatesRequestBody();
            inValue.Body.request = request;
            dalvilio.PlayerserviceConnector.playerservice.GetUpdatesResponse retVal = ((dalvilio.PlayerserviceConnector.playerservice.DataServiceSoap)(this)).GetUpdates(inValue);
            return retVal.Body.GetUpdatesResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult dalvilio.PlayerserviceConnector.playerservice.DataServiceSoap.BeginGetUpdates(dalvilio.PlayerserviceConnector.playerservice.GetUpdatesRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetUpdates(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGetUpdates(dalvilio.PlayerserviceConnector.playerservice.DataServiceGetUpdateRequest request, System.AsyncCallback callback, object asyncState) {
            dalvilio.PlayerserviceConnector.playerservice.GetUpdatesRequest inValue = new dalvilio.PlayerserviceConnector.playerservice.GetUpdatesRequest();
            inValue.Body = new dalvilio.PlayerserviceConnector.playerservice.GetUpdatesRequestBody();
            inValue.Body.request = request;
            return ((dalvilio.PlayerserviceConnector.playerservice.DataServiceSoap)(this)).BeginGetUpdates(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        dalvilio.PlayerserviceConnector.playerservice.GetUpdatesResponse dalvilio.PlayerserviceConnector.playerservice.DataServiceSoap.EndGetUpdates(System.IAsyncResult result) {
            return base.Channel.EndGetUpdates(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public dalvilio.PlayerserviceConnector.playerservice.DataServiceGetUpdateResponse EndGetUpdates(System.IAsyncResult result) {
            dalvilio.PlayerserviceConnector.playerservice.GetUpdatesResponse retVal = ((dalvilio.PlayerserviceConnector.playerservice.DataServiceSoap)(this)).EndGetUpdates(result);
            return retVal.Body.GetUpdatesResult;
        }
        
        private System.IAsyncResult OnBeginGetUpdates(object[] inValues, System.AsyncCallback callback, object asyncState) {
            dalvilio.PlayerserviceConnector.playerservice.DataServiceGetUpdateRequest request = ((dalvilio.PlayerserviceConnector.playerservice.DataServiceGetUpdateRequest)(inValues[0]));
            return this.BeginGetUpdates(request, callback, asyncState);
        }
        
        private object[] OnEndGetUpdates(System.IAsyncResult result) {
            dalvilio.PlayerserviceConnector.playerservice.DataServiceGetUpdateResponse retVal = this.EndGetUpdates(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetUpdatesCompleted(object state) {
            if ((this.GetUpdatesCompleted != null)) {
                System.ServiceModel.ClientBase<DataServiceSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataServiceSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.GetUpdatesCompleted(this, new dalvilio.PlayerserviceConnector.playerservice.GetUpdatesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetUpdatesAsync(dalvilio.PlayerserviceConnector.playerservice.DataServiceGetUpdateRequest request) {
            this.GetUpdatesAsync(request, null);
        }
        
        public void GetUpdatesAsync(dalvilio.PlayerserviceConnector.playerservice.DataServiceGetUpdateRequest request, object userState) {
            if ((this.onBeginGetUpdatesDelegate == null)) {
                this.onBeginGetUpdatesDelegate = new System.ServiceModel.ClientBase<DataServiceSoap>.BeginOperationDelegate(this.OnBeginGetUpdates);
            }
            if ((this.onEndGetUpdatesDelegate == null)) {
                this.onEndGetUpdatesDelegate = new System.ServiceModel.ClientBase<DataServiceSoap>.EndOperationDelegate(this.OnEndGetUpdates);
            }
            if ((this.onGetUpdatesCompletedDelegate == null)) {
                this.onGetUpdatesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetUpdatesCompleted);
            }
            base.InvokeAsync(this.onBeginGetUpdatesDelegate, new object[] {
                        request}, this.onEndGetUpdatesDelegate, this.onGetUpdatesCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        dalvilio.PlayerserviceConnector.playerservice.BildschirmausschaltenResponse dalvilio.PlayerserviceConnector.playerservice.DataServiceSoap.Bildschirmausschalten(dalvilio.PlayerserviceConnector.playerservice.BildschirmausschaltenRequest request) {
            return base.Channel.Bildschirmausschalten(request);
        }
        
        public void Bildschirmausschalten(dalvilio.PlayerserviceConnector.playerservice.DataServiceGetUpdateRequest request) {
            dalvilio.PlayerserviceConnector.playerservice.BildschirmausschaltenRequest inValue = new dalvilio.PlayerserviceConnector.playerservice.BildschirmausschaltenRequest();
            inValue.Body = new dalvilio.PlayerserviceConnector.playerservice.BildschirmausschaltenRequestBody();
            inValue.Body.request = request;
            dalvilio.PlayerserviceConnector.playerservice.BildschirmausschaltenResponse retVal = ((dalvilio.PlayerserviceConnector.playerservice.DataServiceSoap)(this)).Bildschirmausschalten(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult dalvilio.PlayerserviceConnector.playerservice.DataServiceSoap.BeginBildschirmausschalten(dalvilio.PlayerserviceConnector.playerservice.BildschirmausschaltenRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginBildschirmausschalten(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginBildschirmausschalten(dalvilio.PlayerserviceConnector.playerservice.DataServiceGetUpdateRequest request, System.AsyncCallback callback, object asyncState) {
            dalvilio.PlayerserviceConnector.playerservice.BildschirmausschaltenRequest inValue = new dalvilio.PlayerserviceConnector.playerservice.BildschirmausschaltenRequest();
            inValue.Body = new dalvilio.PlayerserviceConnector.playerservice.BildschirmausschaltenRequestBody();
            inValue.Body.request = request;
            return ((dalvilio.PlayerserviceConnector.playerservice.DataServiceSoap)(this)).BeginBildschirmausschalten(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        dalvilio.PlayerserviceConnector.playerservice.BildschirmausschaltenResponse dalvilio.PlayerserviceConnector.playerservice.DataServiceSoap.EndBildschirmausschalten(System.IAsyncResult result) {
            return base.Channel.EndBildschirmausschalten(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public void EndBildschirmausschalten(System.IAsyncResult result) {
            dalvilio.PlayerserviceConnector.playerservice.BildschirmausschaltenResponse retVal = ((dalvilio.PlayerserviceConnector.playerservice.DataServiceSoap)(this)).EndBildschirmausschalten(result);
        }
        
        private System.IAsyncResult OnBeginBildschirmausschalten(object[] inValues, System.AsyncCallback callback, object asyncState) {
            dalvilio.PlayerserviceConnector.playerservice.DataServiceGetUpdateRequest request = ((dalvilio.PlayerserviceConnector.playerservice.DataServiceGetUpdateRequest)(inValues[0]));
            return this.BeginBildschirmausschalten(request, callback, asyncState);
        }
        
        private object[] OnEndBildschirmausschalten(System.IAsyncResult result) {
            this.EndBildschirmausschalten(result);
            return null;
        }
        
        private void OnBildschirmausschaltenCompleted(object state) {
            if ((this.BildschirmausschaltenCompleted != null)) {
                System.ServiceModel.ClientBase<DataServiceSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataServiceSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.BildschirmausschaltenCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void BildschirmausschaltenAsync(dalvilio.PlayerserviceConnector.playerservice.DataServiceGetUpdateRequest request) {
            this.BildschirmausschaltenAsync(request, null);
        }
        
        public void BildschirmausschaltenAsync(dalvilio.PlayerserviceConnector.playerservice.DataServiceGetUpdateRequest request, object userState) {
            if ((this.onBeginBildschirmausschaltenDelegate == null)) {
                this.onBeginBildschirmausschaltenDelegate = new System.ServiceModel.ClientBase<DataServiceSoap>.BeginOperationDelegate(this.OnBeginBildschirmausschalten);
            }
            if ((this.onEndBildschirmausschaltenDelegate == null)) {
                this.onEndBildschirmausschaltenDelegate = new System.ServiceModel.ClientBase<DataServiceSoap>.EndOperationDelegate(this.OnEndBildschirmausschalten);
            }
            if ((this.onBildschirmausschaltenCompletedDelegate == null)) {
                this.onBildschirmausschaltenCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnBildschirmausschaltenCompleted);
            }
            base.InvokeAsync(this.onBeginBildschirmausschaltenDelegate, new object[] {
                        request}, this.onEndBildschirmausschaltenDelegate, this.onBildschirmausschaltenCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        dalvilio.PlayerserviceConnector.playerservice.SendEventsResponse dalvilio.PlayerserviceConnector.playerservice.DataServiceSoap.SendEvents(dalvilio.PlayerserviceConnector.playerservice.SendEventsRequest request) {
            return base.Channel.SendEvents(request);
        }
        
        public dalvilio.PlayerserviceConnector.playerservice.ArrayOfGuid SendEvents(dalvilio.PlayerserviceConnector.playerservice.PlayerEvent[] req) {
            dalvilio.PlayerserviceConnector.playerservice.SendEventsRequest inValue = new dalvilio.PlayerserviceConnector.playerservice.SendEventsRequest();
            inValue.Body = new dalvilio.PlayerserviceConnector.playerservice.SendEventsRequestBody();
            inValue.Body.req = req;
            dalvilio.PlayerserviceConnector.playerservice.SendEventsResponse retVal = ((dalvilio.PlayerserviceConnector.playerservice.DataServiceSoap)(this)).SendEvents(inValue);
            return retVal.Body.SendEventsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult dalvilio.PlayerserviceConnector.playerservice.DataServiceSoap.BeginSendEvents(dalvilio.PlayerserviceConnector.playerservice.SendEventsRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSendEvents(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginSendEvents(dalvilio.PlayerserviceConnector.playerservice.PlayerEvent[] req, System.AsyncCallback callback, object asyncState) {
            dalvilio.PlayerserviceConnector.playerservice.SendEventsRequest inValue = new dalvilio.PlayerserviceConnector.playerservice.SendEventsRequest();
            inValue.Body = new dalvilio.PlayerserviceConnector.playerservice.SendEventsRequestBody();
            inValue.Body.req = req;
            return ((dalvilio.PlayerserviceConnector.playerservice.DataServiceSoap)(this)).BeginSendEvents(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        dalvilio.PlayerserviceConnector.playerservice.SendEventsResponse dalvilio.PlayerserviceConnector.playerservice.DataServiceSoap.EndSendEvents(System.IAsyncResult result) {
            return base.Channel.EndSendEvents(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public dalvilio.PlayerserviceConnector.playerservice.ArrayOfGuid EndSendEvents(System.IAsyncResult result) {
            dalvilio.PlayerserviceConnector.playerservice.SendEventsResponse retVal = ((dalvilio.PlayerserviceConnector.playerservice.DataServiceSoap)(this)).EndSendEvents(result);
            return retVal.Body.SendEventsResult;
        }
        
        private System.IAsyncResult OnBeginSendEvents(object[] inValues, System.AsyncCallback callback, object asyncState) {
            dalvilio.PlayerserviceConnector.playerservice.PlayerEvent[] req = ((dalvilio.PlayerserviceConnector.playerservice.PlayerEvent[])(inValues[0]));
            return this.BeginSendEvents(req, callback, asyncState);
        }
        
        private object[] OnEndSendEvents(System.IAsyncResult result) {
            dalvilio.PlayerserviceConnector.playerservice.ArrayOfGuid retVal = this.EndSendEvents(result);
            return new object[] {
                    retVal};
        }
        
        private void OnSendEventsCompleted(object state) {
            if ((this.SendEventsCompleted != null)) {
                System.ServiceModel.ClientBase<DataServiceSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataServiceSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.SendEventsCompleted(this, new dalvilio.PlayerserviceConnector.playerservice.SendEventsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void SendEventsAsync(dalvilio.PlayerserviceConnector.playerservice.PlayerEvent[] req) {
            this.SendEventsAsync(req, null);
        }
        
        public void SendEventsAsync(dalvilio.PlayerserviceConnector.playerservice.PlayerEvent[] req, object userState) {
            if ((this.onBeginSendEventsDelegate == null)) {
                this.onBeginSendEventsDelegate = new System.ServiceModel.ClientBase<DataServiceSoap>.BeginOperationDelegate(this.OnBeginSendEvents);
            }
            if ((this.onEndSendEventsDelegate == null)) {
                this.onEndSendEventsDelegate = new System.ServiceModel.ClientBase<DataServiceSoap>.EndOperationDelegate(this.OnEndSendEvents);
            }
            if ((this.onSendEventsCompletedDelegate == null)) {
                this.onSendEventsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnSendEventsCompleted);
            }
            base.InvokeAsync(this.onBeginSendEventsDelegate, new object[] {
                        req}, this.onEndSendEventsDelegate, this.onSendEventsCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        dalvilio.PlayerserviceConnector.playerservice.TestResponse dalvilio.PlayerserviceConnector.playerservice.DataServiceSoap.Test(dalvilio.PlayerserviceConnector.playerservice.TestRequest request) {
            return base.Channel.Test(request);
        }
        
        public string Test() {
            dalvilio.PlayerserviceConnector.playerservice.TestRequest inValue = new dalvilio.PlayerserviceConnector.playerservice.TestRequest();
            inValue.Body = new dalvilio.PlayerserviceConnector.playerservice.TestRequestBody();
            dalvilio.PlayerserviceConnector.playerservice.TestResponse retVal = ((dalvilio.PlayerserviceConnector.playerservice.DataServiceSoap)(this)).Test(inValue);
            return retVal.Body.TestResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult dalvilio.PlayerserviceConnector.playerservice.DataServiceSoap.BeginTest(dalvilio.PlayerserviceConnector.playerservice.TestRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginTest(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginTest(System.AsyncCallback callback, object asyncState) {
            dalvilio.PlayerserviceConnector.playerservice.TestRequest inValue = new dalvilio.PlayerserviceConnector.playerservice.TestRequest();
            inValue.Body = new dalvilio.PlayerserviceConnector.playerservice.TestRequestBody();
            return ((dalvilio.PlayerserviceConnector.playerservice.DataServiceSoap)(this)).BeginTest(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        dalvilio.PlayerserviceConnector.playerservice.TestResponse dalvilio.PlayerserviceConnector.playerservice.DataServiceSoap.EndTest(System.IAsyncResult result) {
            return base.Channel.EndTest(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string EndTest(System.IAsyncResult result) {
            dalvilio.PlayerserviceConnector.playerservice.TestResponse retVal = ((dalvilio.PlayerserviceConnector.playerservice.DataServiceSoap)(this)).EndTest(result);
            return retVal.Body.TestResult;
        }
        
        private System.IAsyncResult OnBeginTest(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return this.BeginTest(callback, asyncState);
        }
        
        private object[] OnEndTest(System.IAsyncResult result) {
            string retVal = this.EndTest(result);
            return new object[] {
                    retVal};
        }
        
        private void OnTestCompleted(object state) {
            if ((this.TestCompleted != null)) {
                System.ServiceModel.ClientBase<DataServiceSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataServiceSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.TestCompleted(this, new dalvilio.PlayerserviceConnector.playerservice.TestCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void TestAsync() {
            this.TestAsync(null);
        }
        
        public void TestAsync(object userState) {
            if ((this.onBeginTestDelegate == null)) {
                this.onBeginTestDelegate = new System.ServiceModel.ClientBase<DataServiceSoap>.BeginOperationDelegate(this.OnBeginTest);
            }
            if ((this.onEndTestDelegate == null)) {
                this.onEndTestDelegate = new System.ServiceModel.ClientBase<DataServiceSoap>.EndOperationDelegate(this.OnEndTest);
            }
            if ((this.onTestCompletedDelegate == null)) {
                this.onTestCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnTestCompleted);
            }
            base.InvokeAsync(this.onBeginTestDelegate, null, this.onEndTestDelegate, this.onTestCompletedDelegate, userState);
        }
    }
}
