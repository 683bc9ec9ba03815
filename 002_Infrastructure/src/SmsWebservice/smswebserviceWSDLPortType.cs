namespace SmsWebservice
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://mihansmscenter.ir/webservice/", ConfigurationName="SmsWebservice.smswebserviceWSDLPortType")]
    public interface smswebserviceWSDLPortType
    {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://mihansmscenter.ir/webservice/#send", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc, SupportFaults=true, Use=System.ServiceModel.OperationFormatUse.Encoded)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(message))]
        SmsWebservice.sendResponse send(SmsWebservice.sendRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://mihansmscenter.ir/webservice/#send", ReplyAction="*")]
        System.Threading.Tasks.Task<SmsWebservice.sendResponse> sendAsync(SmsWebservice.sendRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://mihansmscenter.ir/webservice/#multiSend", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc, SupportFaults=true, Use=System.ServiceModel.OperationFormatUse.Encoded)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(message))]
        SmsWebservice.multiSendResponse multiSend(SmsWebservice.multiSendRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://mihansmscenter.ir/webservice/#multiSend", ReplyAction="*")]
        System.Threading.Tasks.Task<SmsWebservice.multiSendResponse> multiSendAsync(SmsWebservice.multiSendRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://mihansmscenter.ir/webservice/#bulkSend", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc, SupportFaults=true, Use=System.ServiceModel.OperationFormatUse.Encoded)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(message))]
        SmsWebservice.bulkSendResponse bulkSend(SmsWebservice.bulkSendRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://mihansmscenter.ir/webservice/#bulkSend", ReplyAction="*")]
        System.Threading.Tasks.Task<SmsWebservice.bulkSendResponse> bulkSendAsync(SmsWebservice.bulkSendRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://mihansmscenter.ir/webservice/#checkSendStatus", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc, SupportFaults=true, Use=System.ServiceModel.OperationFormatUse.Encoded)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(message))]
        SmsWebservice.checkSendStatusResponse checkSendStatus(SmsWebservice.checkSendStatusRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://mihansmscenter.ir/webservice/#checkSendStatus", ReplyAction="*")]
        System.Threading.Tasks.Task<SmsWebservice.checkSendStatusResponse> checkSendStatusAsync(SmsWebservice.checkSendStatusRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://mihansmscenter.ir/webservice/#multiCheckSendStatus", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc, SupportFaults=true, Use=System.ServiceModel.OperationFormatUse.Encoded)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(message))]
        SmsWebservice.multiCheckSendStatusResponse multiCheckSendStatus(SmsWebservice.multiCheckSendStatusRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://mihansmscenter.ir/webservice/#multiCheckSendStatus", ReplyAction="*")]
        System.Threading.Tasks.Task<SmsWebservice.multiCheckSendStatusResponse> multiCheckSendStatusAsync(SmsWebservice.multiCheckSendStatusRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://mihansmscenter.ir/webservice/#cancelSend", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc, SupportFaults=true, Use=System.ServiceModel.OperationFormatUse.Encoded)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(message))]
        SmsWebservice.cancelSendResponse cancelSend(SmsWebservice.cancelSendRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://mihansmscenter.ir/webservice/#cancelSend", ReplyAction="*")]
        System.Threading.Tasks.Task<SmsWebservice.cancelSendResponse> cancelSendAsync(SmsWebservice.cancelSendRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://mihansmscenter.ir/webservice/#verifyReceive", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc, SupportFaults=true, Use=System.ServiceModel.OperationFormatUse.Encoded)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(message))]
        SmsWebservice.verifyReceiveResponse verifyReceive(SmsWebservice.verifyReceiveRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://mihansmscenter.ir/webservice/#verifyReceive", ReplyAction="*")]
        System.Threading.Tasks.Task<SmsWebservice.verifyReceiveResponse> verifyReceiveAsync(SmsWebservice.verifyReceiveRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://mihansmscenter.ir/webservice/#getNewMessages", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc, SupportFaults=true, Use=System.ServiceModel.OperationFormatUse.Encoded)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(message))]
        SmsWebservice.getNewMessagesResponse getNewMessages(SmsWebservice.getNewMessagesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://mihansmscenter.ir/webservice/#getNewMessages", ReplyAction="*")]
        System.Threading.Tasks.Task<SmsWebservice.getNewMessagesResponse> getNewMessagesAsync(SmsWebservice.getNewMessagesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://mihansmscenter.ir/webservice/#getMessages", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc, SupportFaults=true, Use=System.ServiceModel.OperationFormatUse.Encoded)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(message))]
        SmsWebservice.getMessagesResponse getMessages(SmsWebservice.getMessagesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://mihansmscenter.ir/webservice/#getMessages", ReplyAction="*")]
        System.Threading.Tasks.Task<SmsWebservice.getMessagesResponse> getMessagesAsync(SmsWebservice.getMessagesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://mihansmscenter.ir/webservice/#getMessagesByTime", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc, SupportFaults=true, Use=System.ServiceModel.OperationFormatUse.Encoded)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(message))]
        SmsWebservice.getMessagesByTimeResponse getMessagesByTime(SmsWebservice.getMessagesByTimeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://mihansmscenter.ir/webservice/#getMessagesByTime", ReplyAction="*")]
        System.Threading.Tasks.Task<SmsWebservice.getMessagesByTimeResponse> getMessagesByTimeAsync(SmsWebservice.getMessagesByTimeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://mihansmscenter.ir/webservice/#getSentMessages", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc, SupportFaults=true, Use=System.ServiceModel.OperationFormatUse.Encoded)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(message))]
        SmsWebservice.getSentMessagesResponse getSentMessages(SmsWebservice.getSentMessagesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://mihansmscenter.ir/webservice/#getSentMessages", ReplyAction="*")]
        System.Threading.Tasks.Task<SmsWebservice.getSentMessagesResponse> getSentMessagesAsync(SmsWebservice.getSentMessagesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://mihansmscenter.ir/webservice/#getSentMessagesByTime", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc, SupportFaults=true, Use=System.ServiceModel.OperationFormatUse.Encoded)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(message))]
        SmsWebservice.getSentMessagesByTimeResponse getSentMessagesByTime(SmsWebservice.getSentMessagesByTimeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://mihansmscenter.ir/webservice/#getSentMessagesByTime", ReplyAction="*")]
        System.Threading.Tasks.Task<SmsWebservice.getSentMessagesByTimeResponse> getSentMessagesByTimeAsync(SmsWebservice.getSentMessagesByTimeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://mihansmscenter.ir/webservice/#accountInfo", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc, SupportFaults=true, Use=System.ServiceModel.OperationFormatUse.Encoded)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(message))]
        SmsWebservice.accountInfoResponse accountInfo(SmsWebservice.accountInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://mihansmscenter.ir/webservice/#accountInfo", ReplyAction="*")]
        System.Threading.Tasks.Task<SmsWebservice.accountInfoResponse> accountInfoAsync(SmsWebservice.accountInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://mihansmscenter.ir/webservice/#getPricing", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc, SupportFaults=true, Use=System.ServiceModel.OperationFormatUse.Encoded)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(message))]
        SmsWebservice.getPricingResponse getPricing(SmsWebservice.getPricingRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://mihansmscenter.ir/webservice/#getPricing", ReplyAction="*")]
        System.Threading.Tasks.Task<SmsWebservice.getPricingResponse> getPricingAsync(SmsWebservice.getPricingRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://mihansmscenter.ir/webservice/#changeReceiveURL", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc, SupportFaults=true, Use=System.ServiceModel.OperationFormatUse.Encoded)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(message))]
        SmsWebservice.changeReceiveURLResponse changeReceiveURL(SmsWebservice.changeReceiveURLRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://mihansmscenter.ir/webservice/#changeReceiveURL", ReplyAction="*")]
        System.Threading.Tasks.Task<SmsWebservice.changeReceiveURLResponse> changeReceiveURLAsync(SmsWebservice.changeReceiveURLRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://mihansmscenter.ir/webservice/#changePassword", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc, SupportFaults=true, Use=System.ServiceModel.OperationFormatUse.Encoded)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(message))]
        SmsWebservice.changePasswordResponse changePassword(SmsWebservice.changePasswordRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://mihansmscenter.ir/webservice/#changePassword", ReplyAction="*")]
        System.Threading.Tasks.Task<SmsWebservice.changePasswordResponse> changePasswordAsync(SmsWebservice.changePasswordRequest request);
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="send", WrapperNamespace="http://mihansmscenter.ir/webservice/", IsWrapped=true)]
    public class sendRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string username;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string password;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string to;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        public string from;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        public string message;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=5)]
        public int send_time;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=6)]
        public bool check_duplicate;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=7)]
        public string udh;
        
        public sendRequest()
        {
        }
        
        public sendRequest(string username, string password, string to, string from, string message, int send_time, bool check_duplicate, string udh)
        {
            this.username = username;
            this.password = password;
            this.to = to;
            this.from = from;
            this.message = message;
            this.send_time = send_time;
            this.check_duplicate = check_duplicate;
            this.udh = udh;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="sendResponse", WrapperNamespace="http://mihansmscenter.ir/webservice/", IsWrapped=true)]
    public class sendResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public int status;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public int identifier;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string status_message;
        
        public sendResponse()
        {
        }
        
        public sendResponse(int status, int identifier, string status_message)
        {
            this.status = status;
            this.identifier = identifier;
            this.status_message = status_message;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="multiSend", WrapperNamespace="http://mihansmscenter.ir/webservice/", IsWrapped=true)]
    public class multiSendRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string username;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string password;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string[] to;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        public string from;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        public string message;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=5)]
        public int send_time;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=6)]
        public bool check_duplicate;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=7)]
        public string udh;
        
        public multiSendRequest()
        {
        }
        
        public multiSendRequest(string username, string password, string[] to, string from, string message, int send_time, bool check_duplicate, string udh)
        {
            this.username = username;
            this.password = password;
            this.to = to;
            this.from = from;
            this.message = message;
            this.send_time = send_time;
            this.check_duplicate = check_duplicate;
            this.udh = udh;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="multiSendResponse", WrapperNamespace="http://mihansmscenter.ir/webservice/", IsWrapped=true)]
    public class multiSendResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public int status;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public int[] send_results;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public int[] identifiers;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        public string status_message;
        
        public multiSendResponse()
        {
        }
        
        public multiSendResponse(int status, int[] send_results, int[] identifiers, string status_message)
        {
            this.status = status;
            this.send_results = send_results;
            this.identifiers = identifiers;
            this.status_message = status_message;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="bulkSend", WrapperNamespace="http://mihansmscenter.ir/webservice/", IsWrapped=true)]
    public class bulkSendRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string username;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string password;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string[] to;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        public string[] from;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        public string[] message;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=5)]
        public int[] send_time;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=6)]
        public bool check_duplicate;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=7)]
        public string[] udh;
        
        public bulkSendRequest()
        {
        }
        
        public bulkSendRequest(string username, string password, string[] to, string[] from, string[] message, int[] send_time, bool check_duplicate, string[] udh)
        {
            this.username = username;
            this.password = password;
            this.to = to;
            this.from = from;
            this.message = message;
            this.send_time = send_time;
            this.check_duplicate = check_duplicate;
            this.udh = udh;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="bulkSendResponse", WrapperNamespace="http://mihansmscenter.ir/webservice/", IsWrapped=true)]
    public class bulkSendResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public int status;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public int[] send_results;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public int[] identifiers;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        public string status_message;
        
        public bulkSendResponse()
        {
        }
        
        public bulkSendResponse(int status, int[] send_results, int[] identifiers, string status_message)
        {
            this.status = status;
            this.send_results = send_results;
            this.identifiers = identifiers;
            this.status_message = status_message;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="checkSendStatus", WrapperNamespace="http://mihansmscenter.ir/webservice/", IsWrapped=true)]
    public class checkSendStatusRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string username;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string password;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public int identifier;
        
        public checkSendStatusRequest()
        {
        }
        
        public checkSendStatusRequest(string username, string password, int identifier)
        {
            this.username = username;
            this.password = password;
            this.identifier = identifier;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="checkSendStatusResponse", WrapperNamespace="http://mihansmscenter.ir/webservice/", IsWrapped=true)]
    public class checkSendStatusResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public int status;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public int sendStatus;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string status_message;
        
        public checkSendStatusResponse()
        {
        }
        
        public checkSendStatusResponse(int status, int sendStatus, string status_message)
        {
            this.status = status;
            this.sendStatus = sendStatus;
            this.status_message = status_message;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="multiCheckSendStatus", WrapperNamespace="http://mihansmscenter.ir/webservice/", IsWrapped=true)]
    public class multiCheckSendStatusRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string username;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string password;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public int[] identifiers;
        
        public multiCheckSendStatusRequest()
        {
        }
        
        public multiCheckSendStatusRequest(string username, string password, int[] identifiers)
        {
            this.username = username;
            this.password = password;
            this.identifiers = identifiers;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="multiCheckSendStatusResponse", WrapperNamespace="http://mihansmscenter.ir/webservice/", IsWrapped=true)]
    public class multiCheckSendStatusResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public int status;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public int[] sendStatuses;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string status_message;
        
        public multiCheckSendStatusResponse()
        {
        }
        
        public multiCheckSendStatusResponse(int status, int[] sendStatuses, string status_message)
        {
            this.status = status;
            this.sendStatuses = sendStatuses;
            this.status_message = status_message;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="cancelSend", WrapperNamespace="http://mihansmscenter.ir/webservice/", IsWrapped=true)]
    public class cancelSendRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string username;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string password;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public int[] identifiers;
        
        public cancelSendRequest()
        {
        }
        
        public cancelSendRequest(string username, string password, int[] identifiers)
        {
            this.username = username;
            this.password = password;
            this.identifiers = identifiers;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="cancelSendResponse", WrapperNamespace="http://mihansmscenter.ir/webservice/", IsWrapped=true)]
    public class cancelSendResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public int status;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public int[] sendStatuses;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string status_message;
        
        public cancelSendResponse()
        {
        }
        
        public cancelSendResponse(int status, int[] sendStatuses, string status_message)
        {
            this.status = status;
            this.sendStatuses = sendStatuses;
            this.status_message = status_message;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="verifyReceive", WrapperNamespace="http://mihansmscenter.ir/webservice/", IsWrapped=true)]
    public class verifyReceiveRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string username;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string password;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string to;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        public string from;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        public string message;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=5)]
        public int timestamp;
        
        public verifyReceiveRequest()
        {
        }
        
        public verifyReceiveRequest(string username, string password, string to, string from, string message, int timestamp)
        {
            this.username = username;
            this.password = password;
            this.to = to;
            this.from = from;
            this.message = message;
            this.timestamp = timestamp;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getMessages", WrapperNamespace="http://mihansmscenter.ir/webservice/", IsWrapped=true)]
    public class getMessagesRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string username;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string password;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public int fromId;
        
        public getMessagesRequest()
        {
        }
        
        public getMessagesRequest(string username, string password, int fromId)
        {
            this.username = username;
            this.password = password;
            this.fromId = fromId;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getMessagesByTime", WrapperNamespace="http://mihansmscenter.ir/webservice/", IsWrapped=true)]
    public class getMessagesByTimeRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string username;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string password;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public int fromTime;
        
        public getMessagesByTimeRequest()
        {
        }
        
        public getMessagesByTimeRequest(string username, string password, int fromTime)
        {
            this.username = username;
            this.password = password;
            this.fromTime = fromTime;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getSentMessages", WrapperNamespace="http://mihansmscenter.ir/webservice/", IsWrapped=true)]
    public class getSentMessagesRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string username;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string password;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public int fromId;
        
        public getSentMessagesRequest()
        {
        }
        
        public getSentMessagesRequest(string username, string password, int fromId)
        {
            this.username = username;
            this.password = password;
            this.fromId = fromId;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getSentMessagesByTime", WrapperNamespace="http://mihansmscenter.ir/webservice/", IsWrapped=true)]
    public class getSentMessagesByTimeRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string username;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string password;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public int fromTime;
        
        public getSentMessagesByTimeRequest()
        {
        }
        
        public getSentMessagesByTimeRequest(string username, string password, int fromTime)
        {
            this.username = username;
            this.password = password;
            this.fromTime = fromTime;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getPricing", WrapperNamespace="http://mihansmscenter.ir/webservice/", IsWrapped=true)]
    public class getPricingRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string username;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string password;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string number;
        
        public getPricingRequest()
        {
        }
        
        public getPricingRequest(string username, string password, string number)
        {
            this.username = username;
            this.password = password;
            this.number = number;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeReceiveURL", WrapperNamespace="http://mihansmscenter.ir/webservice/", IsWrapped=true)]
    public class changeReceiveURLRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string username;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string password;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string receive_url;
        
        public changeReceiveURLRequest()
        {
        }
        
        public changeReceiveURLRequest(string username, string password, string receive_url)
        {
            this.username = username;
            this.password = password;
            this.receive_url = receive_url;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="changePassword", WrapperNamespace="http://mihansmscenter.ir/webservice/", IsWrapped=true)]
    public class changePasswordRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string username;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string password;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string new_password;
        
        public changePasswordRequest()
        {
        }
        
        public changePasswordRequest(string username, string password, string new_password)
        {
            this.username = username;
            this.password = password;
            this.new_password = new_password;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    public interface smswebserviceWSDLPortTypeChannel : SmsWebservice.smswebserviceWSDLPortType, System.ServiceModel.IClientChannel
    {
    }
}
