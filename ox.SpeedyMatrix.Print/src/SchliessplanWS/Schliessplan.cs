namespace ox.SpeedyMatrix.Print.SchliessplanWS {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="Schliessplan_Binding", Namespace="urn:microsoft-dynamics-schemas/codeunit/Schliessplan")]
    public class Schliessplan : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback GetConcMarkingsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetMarkingsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetConcPositionsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetCylindersOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetRangeFromConcMarkings1OperationCompleted;
        
        private System.Threading.SendOrPostCallback GetRangeFromConcMarkings2OperationCompleted;
        
        private System.Threading.SendOrPostCallback GetRangeFromConcMarkings3OperationCompleted;
        
        private System.Threading.SendOrPostCallback GetRangeFromMarkings1OperationCompleted;
        
        private System.Threading.SendOrPostCallback GetRangeFromMarkings2OperationCompleted;
        
        private System.Threading.SendOrPostCallback GetRangeFromConcPositions1OperationCompleted;
        
        private System.Threading.SendOrPostCallback GetRangeFromConcPositions2OperationCompleted;
        
        private System.Threading.SendOrPostCallback GetRangeFromCylinders1OperationCompleted;
        
        private System.Threading.SendOrPostCallback GetRangeFromCylinders2OperationCompleted;
        
        private System.Threading.SendOrPostCallback GetRangeFromConcMarkConcPos1OperationCompleted;
        
        private System.Threading.SendOrPostCallback GetRangeFromConcMarkConcPos2OperationCompleted;
        
        private System.Threading.SendOrPostCallback GetRangeFromMarkAndCyl1OperationCompleted;
        
        private System.Threading.SendOrPostCallback GetRangeFromMarkAndCyl2OperationCompleted;
        
        private System.Threading.SendOrPostCallback GetRangeFromOrderedKeyAndCyl1OperationCompleted;
        
        private System.Threading.SendOrPostCallback GetRangeFromOrderedKeyAndCyl2OperationCompleted;
        
        private System.Threading.SendOrPostCallback GetConcMarkingsCountOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetMarkingsCountOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetConcPositionsCountOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetCylindersCountOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetMvDbConnectionOperationCompleted;
        
        private System.Threading.SendOrPostCallback WriteDLTrackingLogOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        public Schliessplan() {
            this.Url = global::ox.SpeedyMatrix.Print.My.MySettings.Default.oxSpeedyMatrixPrint_SchliessplanWS_Schliessplan;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public event GetConcMarkingsCompletedEventHandler GetConcMarkingsCompleted;
        
        public event GetMarkingsCompletedEventHandler GetMarkingsCompleted;
        
        public event GetConcPositionsCompletedEventHandler GetConcPositionsCompleted;
        
        public event GetCylindersCompletedEventHandler GetCylindersCompleted;
        
        public event GetRangeFromConcMarkings1CompletedEventHandler GetRangeFromConcMarkings1Completed;
        
        public event GetRangeFromConcMarkings2CompletedEventHandler GetRangeFromConcMarkings2Completed;
        
        public event GetRangeFromConcMarkings3CompletedEventHandler GetRangeFromConcMarkings3Completed;
        
        public event GetRangeFromMarkings1CompletedEventHandler GetRangeFromMarkings1Completed;
        
        public event GetRangeFromMarkings2CompletedEventHandler GetRangeFromMarkings2Completed;
        
        public event GetRangeFromConcPositions1CompletedEventHandler GetRangeFromConcPositions1Completed;
        
        public event GetRangeFromConcPositions2CompletedEventHandler GetRangeFromConcPositions2Completed;
        
        public event GetRangeFromCylinders1CompletedEventHandler GetRangeFromCylinders1Completed;
        
        public event GetRangeFromCylinders2CompletedEventHandler GetRangeFromCylinders2Completed;
        
        public event GetRangeFromConcMarkConcPos1CompletedEventHandler GetRangeFromConcMarkConcPos1Completed;
        
        public event GetRangeFromConcMarkConcPos2CompletedEventHandler GetRangeFromConcMarkConcPos2Completed;
        
        public event GetRangeFromMarkAndCyl1CompletedEventHandler GetRangeFromMarkAndCyl1Completed;
        
        public event GetRangeFromMarkAndCyl2CompletedEventHandler GetRangeFromMarkAndCyl2Completed;
        
        public event GetRangeFromOrderedKeyAndCyl1CompletedEventHandler GetRangeFromOrderedKeyAndCyl1Completed;
        
        public event GetRangeFromOrderedKeyAndCyl2CompletedEventHandler GetRangeFromOrderedKeyAndCyl2Completed;
        
        public event GetConcMarkingsCountCompletedEventHandler GetConcMarkingsCountCompleted;
        
        public event GetMarkingsCountCompletedEventHandler GetMarkingsCountCompleted;
        
        public event GetConcPositionsCountCompletedEventHandler GetConcPositionsCountCompleted;
        
        public event GetCylindersCountCompletedEventHandler GetCylindersCountCompleted;
        
        public event GetMvDbConnectionCompletedEventHandler GetMvDbConnectionCompleted;
        
        public event WriteDLTrackingLogCompletedEventHandler WriteDLTrackingLogCompleted;
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:microsoft-dynamics-schemas/codeunit/Schliessplan:GetConcMarkings", RequestNamespace="urn:microsoft-dynamics-schemas/codeunit/Schliessplan", ResponseElementName="GetConcMarkings_Result", ResponseNamespace="urn:microsoft-dynamics-schemas/codeunit/Schliessplan", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void GetConcMarkings(string number, int startIndex, int count, ref SpNAV3 conceptMarking) {
            object[] results = this.Invoke("GetConcMarkings", new object[] {
                        number,
                        startIndex,
                        count,
                        conceptMarking});
            conceptMarking = ((SpNAV3)(results[0]));
        }
        
        public void GetConcMarkingsAsync(string number, int startIndex, int count, SpNAV3 conceptMarking) {
            this.GetConcMarkingsAsync(number, startIndex, count, conceptMarking, null);
        }
        
        public void GetConcMarkingsAsync(string number, int startIndex, int count, SpNAV3 conceptMarking, object userState) {
            if ((this.GetConcMarkingsOperationCompleted == null)) {
                this.GetConcMarkingsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetConcMarkingsOperationCompleted);
            }
            this.InvokeAsync("GetConcMarkings", new object[] {
                        number,
                        startIndex,
                        count,
                        conceptMarking}, this.GetConcMarkingsOperationCompleted, userState);
        }
        
        private void OnGetConcMarkingsOperationCompleted(object arg) {
            if ((this.GetConcMarkingsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetConcMarkingsCompleted(this, new GetConcMarkingsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:microsoft-dynamics-schemas/codeunit/Schliessplan:GetMarkings", RequestNamespace="urn:microsoft-dynamics-schemas/codeunit/Schliessplan", ResponseElementName="GetMarkings_Result", ResponseNamespace="urn:microsoft-dynamics-schemas/codeunit/Schliessplan", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void GetMarkings(string number, int startIndex, int count, ref SpNAV4 marking) {
            object[] results = this.Invoke("GetMarkings", new object[] {
                        number,
                        startIndex,
                        count,
                        marking});
            marking = ((SpNAV4)(results[0]));
        }
        
        public void GetMarkingsAsync(string number, int startIndex, int count, SpNAV4 marking) {
            this.GetMarkingsAsync(number, startIndex, count, marking, null);
        }
        
        public void GetMarkingsAsync(string number, int startIndex, int count, SpNAV4 marking, object userState) {
            if ((this.GetMarkingsOperationCompleted == null)) {
                this.GetMarkingsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetMarkingsOperationCompleted);
            }
            this.InvokeAsync("GetMarkings", new object[] {
                        number,
                        startIndex,
                        count,
                        marking}, this.GetMarkingsOperationCompleted, userState);
        }
        
        private void OnGetMarkingsOperationCompleted(object arg) {
            if ((this.GetMarkingsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetMarkingsCompleted(this, new GetMarkingsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:microsoft-dynamics-schemas/codeunit/Schliessplan:GetConcPositions", RequestNamespace="urn:microsoft-dynamics-schemas/codeunit/Schliessplan", ResponseElementName="GetConcPositions_Result", ResponseNamespace="urn:microsoft-dynamics-schemas/codeunit/Schliessplan", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void GetConcPositions(string number, int startIndex, int count, ref SpNAV5 conceptPosition) {
            object[] results = this.Invoke("GetConcPositions", new object[] {
                        number,
                        startIndex,
                        count,
                        conceptPosition});
            conceptPosition = ((SpNAV5)(results[0]));
        }
        
        public void GetConcPositionsAsync(string number, int startIndex, int count, SpNAV5 conceptPosition) {
            this.GetConcPositionsAsync(number, startIndex, count, conceptPosition, null);
        }
        
        public void GetConcPositionsAsync(string number, int startIndex, int count, SpNAV5 conceptPosition, object userState) {
            if ((this.GetConcPositionsOperationCompleted == null)) {
                this.GetConcPositionsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetConcPositionsOperationCompleted);
            }
            this.InvokeAsync("GetConcPositions", new object[] {
                        number,
                        startIndex,
                        count,
                        conceptPosition}, this.GetConcPositionsOperationCompleted, userState);
        }
        
        private void OnGetConcPositionsOperationCompleted(object arg) {
            if ((this.GetConcPositionsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetConcPositionsCompleted(this, new GetConcPositionsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:microsoft-dynamics-schemas/codeunit/Schliessplan:GetCylinders", RequestNamespace="urn:microsoft-dynamics-schemas/codeunit/Schliessplan", ResponseElementName="GetCylinders_Result", ResponseNamespace="urn:microsoft-dynamics-schemas/codeunit/Schliessplan", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void GetCylinders(string number, int startIndex, int count, ref SpNAV6 cylinder) {
            object[] results = this.Invoke("GetCylinders", new object[] {
                        number,
                        startIndex,
                        count,
                        cylinder});
            cylinder = ((SpNAV6)(results[0]));
        }
        
        public void GetCylindersAsync(string number, int startIndex, int count, SpNAV6 cylinder) {
            this.GetCylindersAsync(number, startIndex, count, cylinder, null);
        }
        
        public void GetCylindersAsync(string number, int startIndex, int count, SpNAV6 cylinder, object userState) {
            if ((this.GetCylindersOperationCompleted == null)) {
                this.GetCylindersOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetCylindersOperationCompleted);
            }
            this.InvokeAsync("GetCylinders", new object[] {
                        number,
                        startIndex,
                        count,
                        cylinder}, this.GetCylindersOperationCompleted, userState);
        }
        
        private void OnGetCylindersOperationCompleted(object arg) {
            if ((this.GetCylindersCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetCylindersCompleted(this, new GetCylindersCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:microsoft-dynamics-schemas/codeunit/Schliessplan:GetRangeFromConcMarkings1", RequestNamespace="urn:microsoft-dynamics-schemas/codeunit/Schliessplan", ResponseElementName="GetRangeFromConcMarkings1_Result", ResponseNamespace="urn:microsoft-dynamics-schemas/codeunit/Schliessplan", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void GetRangeFromConcMarkings1(string number, int startIndex, int count, ref SpNAV1 lockingSystem) {
            object[] results = this.Invoke("GetRangeFromConcMarkings1", new object[] {
                        number,
                        startIndex,
                        count,
                        lockingSystem});
            lockingSystem = ((SpNAV1)(results[0]));
        }
        
        public void GetRangeFromConcMarkings1Async(string number, int startIndex, int count, SpNAV1 lockingSystem) {
            this.GetRangeFromConcMarkings1Async(number, startIndex, count, lockingSystem, null);
        }
        
        public void GetRangeFromConcMarkings1Async(string number, int startIndex, int count, SpNAV1 lockingSystem, object userState) {
            if ((this.GetRangeFromConcMarkings1OperationCompleted == null)) {
                this.GetRangeFromConcMarkings1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetRangeFromConcMarkings1OperationCompleted);
            }
            this.InvokeAsync("GetRangeFromConcMarkings1", new object[] {
                        number,
                        startIndex,
                        count,
                        lockingSystem}, this.GetRangeFromConcMarkings1OperationCompleted, userState);
        }
        
        private void OnGetRangeFromConcMarkings1OperationCompleted(object arg) {
            if ((this.GetRangeFromConcMarkings1Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetRangeFromConcMarkings1Completed(this, new GetRangeFromConcMarkings1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:microsoft-dynamics-schemas/codeunit/Schliessplan:GetRangeFromConcMarkings2", RequestNamespace="urn:microsoft-dynamics-schemas/codeunit/Schliessplan", ResponseElementName="GetRangeFromConcMarkings2_Result", ResponseNamespace="urn:microsoft-dynamics-schemas/codeunit/Schliessplan", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void GetRangeFromConcMarkings2(string number, [System.Xml.Serialization.XmlElementAttribute("concMarkings")] string[] concMarkings, ref SpNAV2 lockingSystem) {
            object[] results = this.Invoke("GetRangeFromConcMarkings2", new object[] {
                        number,
                        concMarkings,
                        lockingSystem});
            lockingSystem = ((SpNAV2)(results[0]));
        }
        
        public void GetRangeFromConcMarkings2Async(string number, string[] concMarkings, SpNAV2 lockingSystem) {
            this.GetRangeFromConcMarkings2Async(number, concMarkings, lockingSystem, null);
        }
        
        public void GetRangeFromConcMarkings2Async(string number, string[] concMarkings, SpNAV2 lockingSystem, object userState) {
            if ((this.GetRangeFromConcMarkings2OperationCompleted == null)) {
                this.GetRangeFromConcMarkings2OperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetRangeFromConcMarkings2OperationCompleted);
            }
            this.InvokeAsync("GetRangeFromConcMarkings2", new object[] {
                        number,
                        concMarkings,
                        lockingSystem}, this.GetRangeFromConcMarkings2OperationCompleted, userState);
        }
        
        private void OnGetRangeFromConcMarkings2OperationCompleted(object arg) {
            if ((this.GetRangeFromConcMarkings2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetRangeFromConcMarkings2Completed(this, new GetRangeFromConcMarkings2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:microsoft-dynamics-schemas/codeunit/Schliessplan:GetRangeFromConcMarkings3", RequestNamespace="urn:microsoft-dynamics-schemas/codeunit/Schliessplan", ResponseElementName="GetRangeFromConcMarkings3_Result", ResponseNamespace="urn:microsoft-dynamics-schemas/codeunit/Schliessplan", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void GetRangeFromConcMarkings3(string number, int startIndex, int count, ref SpNAV7 lockingSystem) {
            object[] results = this.Invoke("GetRangeFromConcMarkings3", new object[] {
                        number,
                        startIndex,
                        count,
                        lockingSystem});
            lockingSystem = ((SpNAV7)(results[0]));
        }
        
        public void GetRangeFromConcMarkings3Async(string number, int startIndex, int count, SpNAV7 lockingSystem) {
            this.GetRangeFromConcMarkings3Async(number, startIndex, count, lockingSystem, null);
        }
        
        public void GetRangeFromConcMarkings3Async(string number, int startIndex, int count, SpNAV7 lockingSystem, object userState) {
            if ((this.GetRangeFromConcMarkings3OperationCompleted == null)) {
                this.GetRangeFromConcMarkings3OperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetRangeFromConcMarkings3OperationCompleted);
            }
            this.InvokeAsync("GetRangeFromConcMarkings3", new object[] {
                        number,
                        startIndex,
                        count,
                        lockingSystem}, this.GetRangeFromConcMarkings3OperationCompleted, userState);
        }
        
        private void OnGetRangeFromConcMarkings3OperationCompleted(object arg) {
            if ((this.GetRangeFromConcMarkings3Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetRangeFromConcMarkings3Completed(this, new GetRangeFromConcMarkings3CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:microsoft-dynamics-schemas/codeunit/Schliessplan:GetRangeFromMarkings1", RequestNamespace="urn:microsoft-dynamics-schemas/codeunit/Schliessplan", ResponseElementName="GetRangeFromMarkings1_Result", ResponseNamespace="urn:microsoft-dynamics-schemas/codeunit/Schliessplan", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void GetRangeFromMarkings1(string number, int startIndex, int count, ref SpNAV1 lockingSystem) {
            object[] results = this.Invoke("GetRangeFromMarkings1", new object[] {
                        number,
                        startIndex,
                        count,
                        lockingSystem});
            lockingSystem = ((SpNAV1)(results[0]));
        }
        
        public void GetRangeFromMarkings1Async(string number, int startIndex, int count, SpNAV1 lockingSystem) {
            this.GetRangeFromMarkings1Async(number, startIndex, count, lockingSystem, null);
        }
        
        public void GetRangeFromMarkings1Async(string number, int startIndex, int count, SpNAV1 lockingSystem, object userState) {
            if ((this.GetRangeFromMarkings1OperationCompleted == null)) {
                this.GetRangeFromMarkings1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetRangeFromMarkings1OperationCompleted);
            }
            this.InvokeAsync("GetRangeFromMarkings1", new object[] {
                        number,
                        startIndex,
                        count,
                        lockingSystem}, this.GetRangeFromMarkings1OperationCompleted, userState);
        }
        
        private void OnGetRangeFromMarkings1OperationCompleted(object arg) {
            if ((this.GetRangeFromMarkings1Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetRangeFromMarkings1Completed(this, new GetRangeFromMarkings1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:microsoft-dynamics-schemas/codeunit/Schliessplan:GetRangeFromMarkings2", RequestNamespace="urn:microsoft-dynamics-schemas/codeunit/Schliessplan", ResponseElementName="GetRangeFromMarkings2_Result", ResponseNamespace="urn:microsoft-dynamics-schemas/codeunit/Schliessplan", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void GetRangeFromMarkings2(string number, [System.Xml.Serialization.XmlElementAttribute("markings")] string[] markings, ref SpNAV2 lockingSystem) {
            object[] results = this.Invoke("GetRangeFromMarkings2", new object[] {
                        number,
                        markings,
                        lockingSystem});
            lockingSystem = ((SpNAV2)(results[0]));
        }
        
        public void GetRangeFromMarkings2Async(string number, string[] markings, SpNAV2 lockingSystem) {
            this.GetRangeFromMarkings2Async(number, markings, lockingSystem, null);
        }
        
        public void GetRangeFromMarkings2Async(string number, string[] markings, SpNAV2 lockingSystem, object userState) {
            if ((this.GetRangeFromMarkings2OperationCompleted == null)) {
                this.GetRangeFromMarkings2OperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetRangeFromMarkings2OperationCompleted);
            }
            this.InvokeAsync("GetRangeFromMarkings2", new object[] {
                        number,
                        markings,
                        lockingSystem}, this.GetRangeFromMarkings2OperationCompleted, userState);
        }
        
        private void OnGetRangeFromMarkings2OperationCompleted(object arg) {
            if ((this.GetRangeFromMarkings2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetRangeFromMarkings2Completed(this, new GetRangeFromMarkings2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:microsoft-dynamics-schemas/codeunit/Schliessplan:GetRangeFromConcPositions1", RequestNamespace="urn:microsoft-dynamics-schemas/codeunit/Schliessplan", ResponseElementName="GetRangeFromConcPositions1_Result", ResponseNamespace="urn:microsoft-dynamics-schemas/codeunit/Schliessplan", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void GetRangeFromConcPositions1(string number, int startIndex, int count, ref SpNAV1 lockingSystem) {
            object[] results = this.Invoke("GetRangeFromConcPositions1", new object[] {
                        number,
                        startIndex,
                        count,
                        lockingSystem});
            lockingSystem = ((SpNAV1)(results[0]));
        }
        
        public void GetRangeFromConcPositions1Async(string number, int startIndex, int count, SpNAV1 lockingSystem) {
            this.GetRangeFromConcPositions1Async(number, startIndex, count, lockingSystem, null);
        }
        
        public void GetRangeFromConcPositions1Async(string number, int startIndex, int count, SpNAV1 lockingSystem, object userState) {
            if ((this.GetRangeFromConcPositions1OperationCompleted == null)) {
                this.GetRangeFromConcPositions1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetRangeFromConcPositions1OperationCompleted);
            }
            this.InvokeAsync("GetRangeFromConcPositions1", new object[] {
                        number,
                        startIndex,
                        count,
                        lockingSystem}, this.GetRangeFromConcPositions1OperationCompleted, userState);
        }
        
        private void OnGetRangeFromConcPositions1OperationCompleted(object arg) {
            if ((this.GetRangeFromConcPositions1Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetRangeFromConcPositions1Completed(this, new GetRangeFromConcPositions1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:microsoft-dynamics-schemas/codeunit/Schliessplan:GetRangeFromConcPositions2", RequestNamespace="urn:microsoft-dynamics-schemas/codeunit/Schliessplan", ResponseElementName="GetRangeFromConcPositions2_Result", ResponseNamespace="urn:microsoft-dynamics-schemas/codeunit/Schliessplan", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void GetRangeFromConcPositions2(string number, [System.Xml.Serialization.XmlElementAttribute("concPositions")] string[] concPositions, ref SpNAV2 lockingSystem) {
            object[] results = this.Invoke("GetRangeFromConcPositions2", new object[] {
                        number,
                        concPositions,
                        lockingSystem});
            lockingSystem = ((SpNAV2)(results[0]));
        }
        
        public void GetRangeFromConcPositions2Async(string number, string[] concPositions, SpNAV2 lockingSystem) {
            this.GetRangeFromConcPositions2Async(number, concPositions, lockingSystem, null);
        }
        
        public void GetRangeFromConcPositions2Async(string number, string[] concPositions, SpNAV2 lockingSystem, object userState) {
            if ((this.GetRangeFromConcPositions2OperationCompleted == null)) {
                this.GetRangeFromConcPositions2OperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetRangeFromConcPositions2OperationCompleted);
            }
            this.InvokeAsync("GetRangeFromConcPositions2", new object[] {
                        number,
                        concPositions,
                        lockingSystem}, this.GetRangeFromConcPositions2OperationCompleted, userState);
        }
        
        private void OnGetRangeFromConcPositions2OperationCompleted(object arg) {
            if ((this.GetRangeFromConcPositions2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetRangeFromConcPositions2Completed(this, new GetRangeFromConcPositions2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:microsoft-dynamics-schemas/codeunit/Schliessplan:GetRangeFromCylinders1", RequestNamespace="urn:microsoft-dynamics-schemas/codeunit/Schliessplan", ResponseElementName="GetRangeFromCylinders1_Result", ResponseNamespace="urn:microsoft-dynamics-schemas/codeunit/Schliessplan", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void GetRangeFromCylinders1(string number, int startIndex, int count, ref SpNAV1 lockingSystem) {
            object[] results = this.Invoke("GetRangeFromCylinders1", new object[] {
                        number,
                        startIndex,
                        count,
                        lockingSystem});
            lockingSystem = ((SpNAV1)(results[0]));
        }
        
        public void GetRangeFromCylinders1Async(string number, int startIndex, int count, SpNAV1 lockingSystem) {
            this.GetRangeFromCylinders1Async(number, startIndex, count, lockingSystem, null);
        }
        
        public void GetRangeFromCylinders1Async(string number, int startIndex, int count, SpNAV1 lockingSystem, object userState) {
            if ((this.GetRangeFromCylinders1OperationCompleted == null)) {
                this.GetRangeFromCylinders1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetRangeFromCylinders1OperationCompleted);
            }
            this.InvokeAsync("GetRangeFromCylinders1", new object[] {
                        number,
                        startIndex,
                        count,
                        lockingSystem}, this.GetRangeFromCylinders1OperationCompleted, userState);
        }
        
        private void OnGetRangeFromCylinders1OperationCompleted(object arg) {
            if ((this.GetRangeFromCylinders1Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetRangeFromCylinders1Completed(this, new GetRangeFromCylinders1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:microsoft-dynamics-schemas/codeunit/Schliessplan:GetRangeFromCylinders2", RequestNamespace="urn:microsoft-dynamics-schemas/codeunit/Schliessplan", ResponseElementName="GetRangeFromCylinders2_Result", ResponseNamespace="urn:microsoft-dynamics-schemas/codeunit/Schliessplan", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void GetRangeFromCylinders2(string number, [System.Xml.Serialization.XmlElementAttribute("cylinders")] long[] cylinders, ref SpNAV2 lockingSystem) {
            object[] results = this.Invoke("GetRangeFromCylinders2", new object[] {
                        number,
                        cylinders,
                        lockingSystem});
            lockingSystem = ((SpNAV2)(results[0]));
        }
        
        public void GetRangeFromCylinders2Async(string number, long[] cylinders, SpNAV2 lockingSystem) {
            this.GetRangeFromCylinders2Async(number, cylinders, lockingSystem, null);
        }
        
        public void GetRangeFromCylinders2Async(string number, long[] cylinders, SpNAV2 lockingSystem, object userState) {
            if ((this.GetRangeFromCylinders2OperationCompleted == null)) {
                this.GetRangeFromCylinders2OperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetRangeFromCylinders2OperationCompleted);
            }
            this.InvokeAsync("GetRangeFromCylinders2", new object[] {
                        number,
                        cylinders,
                        lockingSystem}, this.GetRangeFromCylinders2OperationCompleted, userState);
        }
        
        private void OnGetRangeFromCylinders2OperationCompleted(object arg) {
            if ((this.GetRangeFromCylinders2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetRangeFromCylinders2Completed(this, new GetRangeFromCylinders2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:microsoft-dynamics-schemas/codeunit/Schliessplan:GetRangeFromConcMarkConcPos1", RequestNamespace="urn:microsoft-dynamics-schemas/codeunit/Schliessplan", ResponseElementName="GetRangeFromConcMarkConcPos1_Result", ResponseNamespace="urn:microsoft-dynamics-schemas/codeunit/Schliessplan", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void GetRangeFromConcMarkConcPos1(string number, [System.Xml.Serialization.XmlElementAttribute("concMarkings")] string[] concMarkings, [System.Xml.Serialization.XmlElementAttribute("concPositions")] string[] concPositions, ref SpNAV2 lockingSystem) {
            object[] results = this.Invoke("GetRangeFromConcMarkConcPos1", new object[] {
                        number,
                        concMarkings,
                        concPositions,
                        lockingSystem});
            lockingSystem = ((SpNAV2)(results[0]));
        }
        
        public void GetRangeFromConcMarkConcPos1Async(string number, string[] concMarkings, string[] concPositions, SpNAV2 lockingSystem) {
            this.GetRangeFromConcMarkConcPos1Async(number, concMarkings, concPositions, lockingSystem, null);
        }
        
        public void GetRangeFromConcMarkConcPos1Async(string number, string[] concMarkings, string[] concPositions, SpNAV2 lockingSystem, object userState) {
            if ((this.GetRangeFromConcMarkConcPos1OperationCompleted == null)) {
                this.GetRangeFromConcMarkConcPos1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetRangeFromConcMarkConcPos1OperationCompleted);
            }
            this.InvokeAsync("GetRangeFromConcMarkConcPos1", new object[] {
                        number,
                        concMarkings,
                        concPositions,
                        lockingSystem}, this.GetRangeFromConcMarkConcPos1OperationCompleted, userState);
        }
        
        private void OnGetRangeFromConcMarkConcPos1OperationCompleted(object arg) {
            if ((this.GetRangeFromConcMarkConcPos1Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetRangeFromConcMarkConcPos1Completed(this, new GetRangeFromConcMarkConcPos1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:microsoft-dynamics-schemas/codeunit/Schliessplan:GetRangeFromConcMarkConcPos2", RequestNamespace="urn:microsoft-dynamics-schemas/codeunit/Schliessplan", ResponseElementName="GetRangeFromConcMarkConcPos2_Result", ResponseNamespace="urn:microsoft-dynamics-schemas/codeunit/Schliessplan", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void GetRangeFromConcMarkConcPos2(string number, [System.Xml.Serialization.XmlElementAttribute("concMarkings")] string[] concMarkings, [System.Xml.Serialization.XmlElementAttribute("concPositions")] string[] concPositions, ref SpNAV2 lockingSystem) {
            object[] results = this.Invoke("GetRangeFromConcMarkConcPos2", new object[] {
                        number,
                        concMarkings,
                        concPositions,
                        lockingSystem});
            lockingSystem = ((SpNAV2)(results[0]));
        }
        
        public void GetRangeFromConcMarkConcPos2Async(string number, string[] concMarkings, string[] concPositions, SpNAV2 lockingSystem) {
            this.GetRangeFromConcMarkConcPos2Async(number, concMarkings, concPositions, lockingSystem, null);
        }
        
        public void GetRangeFromConcMarkConcPos2Async(string number, string[] concMarkings, string[] concPositions, SpNAV2 lockingSystem, object userState) {
            if ((this.GetRangeFromConcMarkConcPos2OperationCompleted == null)) {
                this.GetRangeFromConcMarkConcPos2OperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetRangeFromConcMarkConcPos2OperationCompleted);
            }
            this.InvokeAsync("GetRangeFromConcMarkConcPos2", new object[] {
                        number,
                        concMarkings,
                        concPositions,
                        lockingSystem}, this.GetRangeFromConcMarkConcPos2OperationCompleted, userState);
        }
        
        private void OnGetRangeFromConcMarkConcPos2OperationCompleted(object arg) {
            if ((this.GetRangeFromConcMarkConcPos2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetRangeFromConcMarkConcPos2Completed(this, new GetRangeFromConcMarkConcPos2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:microsoft-dynamics-schemas/codeunit/Schliessplan:GetRangeFromMarkAndCyl1", RequestNamespace="urn:microsoft-dynamics-schemas/codeunit/Schliessplan", ResponseElementName="GetRangeFromMarkAndCyl1_Result", ResponseNamespace="urn:microsoft-dynamics-schemas/codeunit/Schliessplan", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void GetRangeFromMarkAndCyl1(string number, [System.Xml.Serialization.XmlElementAttribute("markings")] string[] markings, [System.Xml.Serialization.XmlElementAttribute("cylinders")] long[] cylinders, ref SpNAV2 lockingSystem) {
            object[] results = this.Invoke("GetRangeFromMarkAndCyl1", new object[] {
                        number,
                        markings,
                        cylinders,
                        lockingSystem});
            lockingSystem = ((SpNAV2)(results[0]));
        }
        
        public void GetRangeFromMarkAndCyl1Async(string number, string[] markings, long[] cylinders, SpNAV2 lockingSystem) {
            this.GetRangeFromMarkAndCyl1Async(number, markings, cylinders, lockingSystem, null);
        }
        
        public void GetRangeFromMarkAndCyl1Async(string number, string[] markings, long[] cylinders, SpNAV2 lockingSystem, object userState) {
            if ((this.GetRangeFromMarkAndCyl1OperationCompleted == null)) {
                this.GetRangeFromMarkAndCyl1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetRangeFromMarkAndCyl1OperationCompleted);
            }
            this.InvokeAsync("GetRangeFromMarkAndCyl1", new object[] {
                        number,
                        markings,
                        cylinders,
                        lockingSystem}, this.GetRangeFromMarkAndCyl1OperationCompleted, userState);
        }
        
        private void OnGetRangeFromMarkAndCyl1OperationCompleted(object arg) {
            if ((this.GetRangeFromMarkAndCyl1Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetRangeFromMarkAndCyl1Completed(this, new GetRangeFromMarkAndCyl1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:microsoft-dynamics-schemas/codeunit/Schliessplan:GetRangeFromMarkAndCyl2", RequestNamespace="urn:microsoft-dynamics-schemas/codeunit/Schliessplan", ResponseElementName="GetRangeFromMarkAndCyl2_Result", ResponseNamespace="urn:microsoft-dynamics-schemas/codeunit/Schliessplan", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void GetRangeFromMarkAndCyl2(string number, [System.Xml.Serialization.XmlElementAttribute("markings")] string[] markings, [System.Xml.Serialization.XmlElementAttribute("cylinders")] long[] cylinders, ref SpNAV2 lockingSystem) {
            object[] results = this.Invoke("GetRangeFromMarkAndCyl2", new object[] {
                        number,
                        markings,
                        cylinders,
                        lockingSystem});
            lockingSystem = ((SpNAV2)(results[0]));
        }
        
        public void GetRangeFromMarkAndCyl2Async(string number, string[] markings, long[] cylinders, SpNAV2 lockingSystem) {
            this.GetRangeFromMarkAndCyl2Async(number, markings, cylinders, lockingSystem, null);
        }
        
        public void GetRangeFromMarkAndCyl2Async(string number, string[] markings, long[] cylinders, SpNAV2 lockingSystem, object userState) {
            if ((this.GetRangeFromMarkAndCyl2OperationCompleted == null)) {
                this.GetRangeFromMarkAndCyl2OperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetRangeFromMarkAndCyl2OperationCompleted);
            }
            this.InvokeAsync("GetRangeFromMarkAndCyl2", new object[] {
                        number,
                        markings,
                        cylinders,
                        lockingSystem}, this.GetRangeFromMarkAndCyl2OperationCompleted, userState);
        }
        
        private void OnGetRangeFromMarkAndCyl2OperationCompleted(object arg) {
            if ((this.GetRangeFromMarkAndCyl2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetRangeFromMarkAndCyl2Completed(this, new GetRangeFromMarkAndCyl2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:microsoft-dynamics-schemas/codeunit/Schliessplan:GetRangeFromOrderedKeyAndCyl1", RequestNamespace="urn:microsoft-dynamics-schemas/codeunit/Schliessplan", ResponseElementName="GetRangeFromOrderedKeyAndCyl1_Result", ResponseNamespace="urn:microsoft-dynamics-schemas/codeunit/Schliessplan", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void GetRangeFromOrderedKeyAndCyl1(string number, ref SpNAV2 lockingSystem) {
            object[] results = this.Invoke("GetRangeFromOrderedKeyAndCyl1", new object[] {
                        number,
                        lockingSystem});
            lockingSystem = ((SpNAV2)(results[0]));
        }
        
        public void GetRangeFromOrderedKeyAndCyl1Async(string number, SpNAV2 lockingSystem) {
            this.GetRangeFromOrderedKeyAndCyl1Async(number, lockingSystem, null);
        }
        
        public void GetRangeFromOrderedKeyAndCyl1Async(string number, SpNAV2 lockingSystem, object userState) {
            if ((this.GetRangeFromOrderedKeyAndCyl1OperationCompleted == null)) {
                this.GetRangeFromOrderedKeyAndCyl1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetRangeFromOrderedKeyAndCyl1OperationCompleted);
            }
            this.InvokeAsync("GetRangeFromOrderedKeyAndCyl1", new object[] {
                        number,
                        lockingSystem}, this.GetRangeFromOrderedKeyAndCyl1OperationCompleted, userState);
        }
        
        private void OnGetRangeFromOrderedKeyAndCyl1OperationCompleted(object arg) {
            if ((this.GetRangeFromOrderedKeyAndCyl1Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetRangeFromOrderedKeyAndCyl1Completed(this, new GetRangeFromOrderedKeyAndCyl1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:microsoft-dynamics-schemas/codeunit/Schliessplan:GetRangeFromOrderedKeyAndCyl2", RequestNamespace="urn:microsoft-dynamics-schemas/codeunit/Schliessplan", ResponseElementName="GetRangeFromOrderedKeyAndCyl2_Result", ResponseNamespace="urn:microsoft-dynamics-schemas/codeunit/Schliessplan", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void GetRangeFromOrderedKeyAndCyl2(string number, ref SpNAV2 lockingSystem) {
            object[] results = this.Invoke("GetRangeFromOrderedKeyAndCyl2", new object[] {
                        number,
                        lockingSystem});
            lockingSystem = ((SpNAV2)(results[0]));
        }
        
        public void GetRangeFromOrderedKeyAndCyl2Async(string number, SpNAV2 lockingSystem) {
            this.GetRangeFromOrderedKeyAndCyl2Async(number, lockingSystem, null);
        }
        
        public void GetRangeFromOrderedKeyAndCyl2Async(string number, SpNAV2 lockingSystem, object userState) {
            if ((this.GetRangeFromOrderedKeyAndCyl2OperationCompleted == null)) {
                this.GetRangeFromOrderedKeyAndCyl2OperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetRangeFromOrderedKeyAndCyl2OperationCompleted);
            }
            this.InvokeAsync("GetRangeFromOrderedKeyAndCyl2", new object[] {
                        number,
                        lockingSystem}, this.GetRangeFromOrderedKeyAndCyl2OperationCompleted, userState);
        }
        
        private void OnGetRangeFromOrderedKeyAndCyl2OperationCompleted(object arg) {
            if ((this.GetRangeFromOrderedKeyAndCyl2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetRangeFromOrderedKeyAndCyl2Completed(this, new GetRangeFromOrderedKeyAndCyl2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:microsoft-dynamics-schemas/codeunit/Schliessplan:GetConcMarkingsCount", RequestNamespace="urn:microsoft-dynamics-schemas/codeunit/Schliessplan", ResponseElementName="GetConcMarkingsCount_Result", ResponseNamespace="urn:microsoft-dynamics-schemas/codeunit/Schliessplan", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return_value")]
        public int GetConcMarkingsCount(string number) {
            object[] results = this.Invoke("GetConcMarkingsCount", new object[] {
                        number});
            return ((int)(results[0]));
        }
        
        public void GetConcMarkingsCountAsync(string number) {
            this.GetConcMarkingsCountAsync(number, null);
        }
        
        public void GetConcMarkingsCountAsync(string number, object userState) {
            if ((this.GetConcMarkingsCountOperationCompleted == null)) {
                this.GetConcMarkingsCountOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetConcMarkingsCountOperationCompleted);
            }
            this.InvokeAsync("GetConcMarkingsCount", new object[] {
                        number}, this.GetConcMarkingsCountOperationCompleted, userState);
        }
        
        private void OnGetConcMarkingsCountOperationCompleted(object arg) {
            if ((this.GetConcMarkingsCountCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetConcMarkingsCountCompleted(this, new GetConcMarkingsCountCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:microsoft-dynamics-schemas/codeunit/Schliessplan:GetMarkingsCount", RequestNamespace="urn:microsoft-dynamics-schemas/codeunit/Schliessplan", ResponseElementName="GetMarkingsCount_Result", ResponseNamespace="urn:microsoft-dynamics-schemas/codeunit/Schliessplan", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return_value")]
        public int GetMarkingsCount(string number) {
            object[] results = this.Invoke("GetMarkingsCount", new object[] {
                        number});
            return ((int)(results[0]));
        }
        
        public void GetMarkingsCountAsync(string number) {
            this.GetMarkingsCountAsync(number, null);
        }
        
        public void GetMarkingsCountAsync(string number, object userState) {
            if ((this.GetMarkingsCountOperationCompleted == null)) {
                this.GetMarkingsCountOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetMarkingsCountOperationCompleted);
            }
            this.InvokeAsync("GetMarkingsCount", new object[] {
                        number}, this.GetMarkingsCountOperationCompleted, userState);
        }
        
        private void OnGetMarkingsCountOperationCompleted(object arg) {
            if ((this.GetMarkingsCountCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetMarkingsCountCompleted(this, new GetMarkingsCountCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:microsoft-dynamics-schemas/codeunit/Schliessplan:GetConcPositionsCount", RequestNamespace="urn:microsoft-dynamics-schemas/codeunit/Schliessplan", ResponseElementName="GetConcPositionsCount_Result", ResponseNamespace="urn:microsoft-dynamics-schemas/codeunit/Schliessplan", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return_value")]
        public int GetConcPositionsCount(string number) {
            object[] results = this.Invoke("GetConcPositionsCount", new object[] {
                        number});
            return ((int)(results[0]));
        }
        
        public void GetConcPositionsCountAsync(string number) {
            this.GetConcPositionsCountAsync(number, null);
        }
        
        public void GetConcPositionsCountAsync(string number, object userState) {
            if ((this.GetConcPositionsCountOperationCompleted == null)) {
                this.GetConcPositionsCountOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetConcPositionsCountOperationCompleted);
            }
            this.InvokeAsync("GetConcPositionsCount", new object[] {
                        number}, this.GetConcPositionsCountOperationCompleted, userState);
        }
        
        private void OnGetConcPositionsCountOperationCompleted(object arg) {
            if ((this.GetConcPositionsCountCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetConcPositionsCountCompleted(this, new GetConcPositionsCountCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:microsoft-dynamics-schemas/codeunit/Schliessplan:GetCylindersCount", RequestNamespace="urn:microsoft-dynamics-schemas/codeunit/Schliessplan", ResponseElementName="GetCylindersCount_Result", ResponseNamespace="urn:microsoft-dynamics-schemas/codeunit/Schliessplan", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return_value")]
        public int GetCylindersCount(string number) {
            object[] results = this.Invoke("GetCylindersCount", new object[] {
                        number});
            return ((int)(results[0]));
        }
        
        public void GetCylindersCountAsync(string number) {
            this.GetCylindersCountAsync(number, null);
        }
        
        public void GetCylindersCountAsync(string number, object userState) {
            if ((this.GetCylindersCountOperationCompleted == null)) {
                this.GetCylindersCountOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetCylindersCountOperationCompleted);
            }
            this.InvokeAsync("GetCylindersCount", new object[] {
                        number}, this.GetCylindersCountOperationCompleted, userState);
        }
        
        private void OnGetCylindersCountOperationCompleted(object arg) {
            if ((this.GetCylindersCountCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetCylindersCountCompleted(this, new GetCylindersCountCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:microsoft-dynamics-schemas/codeunit/Schliessplan:GetMvDbConnection", RequestNamespace="urn:microsoft-dynamics-schemas/codeunit/Schliessplan", ResponseElementName="GetMvDbConnection_Result", ResponseNamespace="urn:microsoft-dynamics-schemas/codeunit/Schliessplan", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void GetMvDbConnection(ref string serverInstanceName, ref string databaseName, ref string username, ref string password, ref string databaseNameNAV, ref string companyName, ref string linkedServer) {
            object[] results = this.Invoke("GetMvDbConnection", new object[] {
                        serverInstanceName,
                        databaseName,
                        username,
                        password,
                        databaseNameNAV,
                        companyName,
                        linkedServer});
            serverInstanceName = ((string)(results[0]));
            databaseName = ((string)(results[1]));
            username = ((string)(results[2]));
            password = ((string)(results[3]));
            databaseNameNAV = ((string)(results[4]));
            companyName = ((string)(results[5]));
            linkedServer = ((string)(results[6]));
        }
        
        public void GetMvDbConnectionAsync(string serverInstanceName, string databaseName, string username, string password, string databaseNameNAV, string companyName, string linkedServer) {
            this.GetMvDbConnectionAsync(serverInstanceName, databaseName, username, password, databaseNameNAV, companyName, linkedServer, null);
        }
        
        public void GetMvDbConnectionAsync(string serverInstanceName, string databaseName, string username, string password, string databaseNameNAV, string companyName, string linkedServer, object userState) {
            if ((this.GetMvDbConnectionOperationCompleted == null)) {
                this.GetMvDbConnectionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetMvDbConnectionOperationCompleted);
            }
            this.InvokeAsync("GetMvDbConnection", new object[] {
                        serverInstanceName,
                        databaseName,
                        username,
                        password,
                        databaseNameNAV,
                        companyName,
                        linkedServer}, this.GetMvDbConnectionOperationCompleted, userState);
        }
        
        private void OnGetMvDbConnectionOperationCompleted(object arg) {
            if ((this.GetMvDbConnectionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetMvDbConnectionCompleted(this, new GetMvDbConnectionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:microsoft-dynamics-schemas/codeunit/Schliessplan:WriteDLTrackingLog", RequestNamespace="urn:microsoft-dynamics-schemas/codeunit/Schliessplan", ResponseElementName="WriteDLTrackingLog_Result", ResponseNamespace="urn:microsoft-dynamics-schemas/codeunit/Schliessplan", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return_value")]
        public bool WriteDLTrackingLog(Root _LogEntries) {
            object[] results = this.Invoke("WriteDLTrackingLog", new object[] {
                        _LogEntries});
            return ((bool)(results[0]));
        }
        
        public void WriteDLTrackingLogAsync(Root _LogEntries) {
            this.WriteDLTrackingLogAsync(_LogEntries, null);
        }
        
        public void WriteDLTrackingLogAsync(Root _LogEntries, object userState) {
            if ((this.WriteDLTrackingLogOperationCompleted == null)) {
                this.WriteDLTrackingLogOperationCompleted = new System.Threading.SendOrPostCallback(this.OnWriteDLTrackingLogOperationCompleted);
            }
            this.InvokeAsync("WriteDLTrackingLog", new object[] {
                        _LogEntries}, this.WriteDLTrackingLogOperationCompleted, userState);
        }
        
        private void OnWriteDLTrackingLogOperationCompleted(object arg) {
            if ((this.WriteDLTrackingLogCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.WriteDLTrackingLogCompleted(this, new WriteDLTrackingLogCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }
}
