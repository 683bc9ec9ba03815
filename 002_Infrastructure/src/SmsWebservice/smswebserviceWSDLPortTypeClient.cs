#pragma warning disable 1591

namespace SmsWebservice {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    public class smswebserviceWSDLPortTypeClient : System.ServiceModel.ClientBase<SmsWebservice.smswebserviceWSDLPortType>, SmsWebservice.smswebserviceWSDLPortType {
        
        public smswebserviceWSDLPortTypeClient() : 
                base(smswebserviceWSDLPortTypeClient.GetDefaultBinding(), smswebserviceWSDLPortTypeClient.GetDefaultEndpointAddress()) {
            this.Endpoint.Name = EndpointConfiguration.smswebserviceWSDLPort.ToString();
        }

        public smswebserviceWSDLPortTypeClient(EndpointConfiguration endpointConfiguration) : 
                base(smswebserviceWSDLPortTypeClient.GetBindingForEndpoint(endpointConfiguration), smswebserviceWSDLPortTypeClient.GetEndpointAddress(endpointConfiguration)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }

        public smswebserviceWSDLPortTypeClient(EndpointConfiguration endpointConfiguration, string remoteAddress) : 
                base(smswebserviceWSDLPortTypeClient.GetBindingForEndpoint(endpointConfiguration), new System.ServiceModel.EndpointAddress(remoteAddress)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }

        public smswebserviceWSDLPortTypeClient(EndpointConfiguration endpointConfiguration, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(smswebserviceWSDLPortTypeClient.GetBindingForEndpoint(endpointConfiguration), remoteAddress) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }

        public smswebserviceWSDLPortTypeClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmsWebservice.sendResponse SmsWebservice.smswebserviceWSDLPortType.send(SmsWebservice.sendRequest request) {
            return base.Channel.send(request);
        }
        
        public int send(string username, string password, string to, string from, string message, int send_time, bool check_duplicate, string udh, out int identifier, out string status_message) {
            SmsWebservice.sendRequest inValue = new SmsWebservice.sendRequest();
            inValue.username = username;
            inValue.password = password;
            inValue.to = to;
            inValue.from = from;
            inValue.message = message;
            inValue.send_time = send_time;
            inValue.check_duplicate = check_duplicate;
            inValue.udh = udh;
            SmsWebservice.sendResponse retVal = ((SmsWebservice.smswebserviceWSDLPortType)(this)).send(inValue);
            identifier = retVal.identifier;
            status_message = retVal.status_message;
            return retVal.status;
        }
        
        public System.Threading.Tasks.Task<SmsWebservice.sendResponse> sendAsync(SmsWebservice.sendRequest request) {
            return base.Channel.sendAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmsWebservice.multiSendResponse SmsWebservice.smswebserviceWSDLPortType.multiSend(SmsWebservice.multiSendRequest request) {
            return base.Channel.multiSend(request);
        }
        
        public int multiSend(string username, string password, string[] to, string from, string message, int send_time, bool check_duplicate, string udh, out int[] send_results, out int[] identifiers, out string status_message) {
            SmsWebservice.multiSendRequest inValue = new SmsWebservice.multiSendRequest();
            inValue.username = username;
            inValue.password = password;
            inValue.to = to;
            inValue.from = from;
            inValue.message = message;
            inValue.send_time = send_time;
            inValue.check_duplicate = check_duplicate;
            inValue.udh = udh;
            SmsWebservice.multiSendResponse retVal = ((SmsWebservice.smswebserviceWSDLPortType)(this)).multiSend(inValue);
            send_results = retVal.send_results;
            identifiers = retVal.identifiers;
            status_message = retVal.status_message;
            return retVal.status;
        }
        
        public System.Threading.Tasks.Task<SmsWebservice.multiSendResponse> multiSendAsync(SmsWebservice.multiSendRequest request) {
            return base.Channel.multiSendAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmsWebservice.bulkSendResponse SmsWebservice.smswebserviceWSDLPortType.bulkSend(SmsWebservice.bulkSendRequest request) {
            return base.Channel.bulkSend(request);
        }
        
        public int bulkSend(string username, string password, string[] to, string[] from, string[] message, int[] send_time, bool check_duplicate, string[] udh, out int[] send_results, out int[] identifiers, out string status_message) {
            SmsWebservice.bulkSendRequest inValue = new SmsWebservice.bulkSendRequest();
            inValue.username = username;
            inValue.password = password;
            inValue.to = to;
            inValue.from = from;
            inValue.message = message;
            inValue.send_time = send_time;
            inValue.check_duplicate = check_duplicate;
            inValue.udh = udh;
            SmsWebservice.bulkSendResponse retVal = ((SmsWebservice.smswebserviceWSDLPortType)(this)).bulkSend(inValue);
            send_results = retVal.send_results;
            identifiers = retVal.identifiers;
            status_message = retVal.status_message;
            return retVal.status;
        }
        
        public System.Threading.Tasks.Task<SmsWebservice.bulkSendResponse> bulkSendAsync(SmsWebservice.bulkSendRequest request) {
            return base.Channel.bulkSendAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmsWebservice.checkSendStatusResponse SmsWebservice.smswebserviceWSDLPortType.checkSendStatus(SmsWebservice.checkSendStatusRequest request) {
            return base.Channel.checkSendStatus(request);
        }
        
        public int checkSendStatus(string username, string password, int identifier, out int sendStatus, out string status_message) {
            SmsWebservice.checkSendStatusRequest inValue = new SmsWebservice.checkSendStatusRequest();
            inValue.username = username;
            inValue.password = password;
            inValue.identifier = identifier;
            SmsWebservice.checkSendStatusResponse retVal = ((SmsWebservice.smswebserviceWSDLPortType)(this)).checkSendStatus(inValue);
            sendStatus = retVal.sendStatus;
            status_message = retVal.status_message;
            return retVal.status;
        }
        
        public System.Threading.Tasks.Task<SmsWebservice.checkSendStatusResponse> checkSendStatusAsync(SmsWebservice.checkSendStatusRequest request) {
            return base.Channel.checkSendStatusAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmsWebservice.multiCheckSendStatusResponse SmsWebservice.smswebserviceWSDLPortType.multiCheckSendStatus(SmsWebservice.multiCheckSendStatusRequest request) {
            return base.Channel.multiCheckSendStatus(request);
        }
        
        public int multiCheckSendStatus(string username, string password, int[] identifiers, out int[] sendStatuses, out string status_message) {
            SmsWebservice.multiCheckSendStatusRequest inValue = new SmsWebservice.multiCheckSendStatusRequest();
            inValue.username = username;
            inValue.password = password;
            inValue.identifiers = identifiers;
            SmsWebservice.multiCheckSendStatusResponse retVal = ((SmsWebservice.smswebserviceWSDLPortType)(this)).multiCheckSendStatus(inValue);
            sendStatuses = retVal.sendStatuses;
            status_message = retVal.status_message;
            return retVal.status;
        }
        
        public System.Threading.Tasks.Task<SmsWebservice.multiCheckSendStatusResponse> multiCheckSendStatusAsync(SmsWebservice.multiCheckSendStatusRequest request) {
            return base.Channel.multiCheckSendStatusAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmsWebservice.cancelSendResponse SmsWebservice.smswebserviceWSDLPortType.cancelSend(SmsWebservice.cancelSendRequest request) {
            return base.Channel.cancelSend(request);
        }
        
        public int cancelSend(string username, string password, int[] identifiers, out int[] sendStatuses, out string status_message) {
            SmsWebservice.cancelSendRequest inValue = new SmsWebservice.cancelSendRequest();
            inValue.username = username;
            inValue.password = password;
            inValue.identifiers = identifiers;
            SmsWebservice.cancelSendResponse retVal = ((SmsWebservice.smswebserviceWSDLPortType)(this)).cancelSend(inValue);
            sendStatuses = retVal.sendStatuses;
            status_message = retVal.status_message;
            return retVal.status;
        }
        
        public System.Threading.Tasks.Task<SmsWebservice.cancelSendResponse> cancelSendAsync(SmsWebservice.cancelSendRequest request) {
            return base.Channel.cancelSendAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmsWebservice.verifyReceiveResponse SmsWebservice.smswebserviceWSDLPortType.verifyReceive(SmsWebservice.verifyReceiveRequest request) {
            return base.Channel.verifyReceive(request);
        }
        
        public int verifyReceive(string username, string password, string to, string from, string message, int timestamp, out string status_message) {
            SmsWebservice.verifyReceiveRequest inValue = new SmsWebservice.verifyReceiveRequest();
            inValue.username = username;
            inValue.password = password;
            inValue.to = to;
            inValue.from = from;
            inValue.message = message;
            inValue.timestamp = timestamp;
            SmsWebservice.verifyReceiveResponse retVal = ((SmsWebservice.smswebserviceWSDLPortType)(this)).verifyReceive(inValue);
            status_message = retVal.status_message;
            return retVal.status;
        }
        
        public System.Threading.Tasks.Task<SmsWebservice.verifyReceiveResponse> verifyReceiveAsync(SmsWebservice.verifyReceiveRequest request) {
            return base.Channel.verifyReceiveAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmsWebservice.getNewMessagesResponse SmsWebservice.smswebserviceWSDLPortType.getNewMessages(SmsWebservice.getNewMessagesRequest request) {
            return base.Channel.getNewMessages(request);
        }
        
        public int getNewMessages(string username, string password, out string status_message, out int count, out SmsWebservice.message[] messages) {
            SmsWebservice.getNewMessagesRequest inValue = new SmsWebservice.getNewMessagesRequest();
            inValue.username = username;
            inValue.password = password;
            SmsWebservice.getNewMessagesResponse retVal = ((SmsWebservice.smswebserviceWSDLPortType)(this)).getNewMessages(inValue);
            status_message = retVal.status_message;
            count = retVal.count;
            messages = retVal.messages;
            return retVal.status;
        }
        
        public System.Threading.Tasks.Task<SmsWebservice.getNewMessagesResponse> getNewMessagesAsync(SmsWebservice.getNewMessagesRequest request) {
            return base.Channel.getNewMessagesAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmsWebservice.getMessagesResponse SmsWebservice.smswebserviceWSDLPortType.getMessages(SmsWebservice.getMessagesRequest request) {
            return base.Channel.getMessages(request);
        }
        
        public int getMessages(string username, string password, int fromId, out string status_message, out int count, out SmsWebservice.message[] messages) {
            SmsWebservice.getMessagesRequest inValue = new SmsWebservice.getMessagesRequest();
            inValue.username = username;
            inValue.password = password;
            inValue.fromId = fromId;
            SmsWebservice.getMessagesResponse retVal = ((SmsWebservice.smswebserviceWSDLPortType)(this)).getMessages(inValue);
            status_message = retVal.status_message;
            count = retVal.count;
            messages = retVal.messages;
            return retVal.status;
        }
        
        public System.Threading.Tasks.Task<SmsWebservice.getMessagesResponse> getMessagesAsync(SmsWebservice.getMessagesRequest request) {
            return base.Channel.getMessagesAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmsWebservice.getMessagesByTimeResponse SmsWebservice.smswebserviceWSDLPortType.getMessagesByTime(SmsWebservice.getMessagesByTimeRequest request) {
            return base.Channel.getMessagesByTime(request);
        }
        
        public int getMessagesByTime(string username, string password, int fromTime, out string status_message, out int count, out SmsWebservice.message[] messages) {
            SmsWebservice.getMessagesByTimeRequest inValue = new SmsWebservice.getMessagesByTimeRequest();
            inValue.username = username;
            inValue.password = password;
            inValue.fromTime = fromTime;
            SmsWebservice.getMessagesByTimeResponse retVal = ((SmsWebservice.smswebserviceWSDLPortType)(this)).getMessagesByTime(inValue);
            status_message = retVal.status_message;
            count = retVal.count;
            messages = retVal.messages;
            return retVal.status;
        }
        
        public System.Threading.Tasks.Task<SmsWebservice.getMessagesByTimeResponse> getMessagesByTimeAsync(SmsWebservice.getMessagesByTimeRequest request) {
            return base.Channel.getMessagesByTimeAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmsWebservice.getSentMessagesResponse SmsWebservice.smswebserviceWSDLPortType.getSentMessages(SmsWebservice.getSentMessagesRequest request) {
            return base.Channel.getSentMessages(request);
        }
        
        public int getSentMessages(string username, string password, int fromId, out string status_message, out int count, out SmsWebservice.message[] messages) {
            SmsWebservice.getSentMessagesRequest inValue = new SmsWebservice.getSentMessagesRequest();
            inValue.username = username;
            inValue.password = password;
            inValue.fromId = fromId;
            SmsWebservice.getSentMessagesResponse retVal = ((SmsWebservice.smswebserviceWSDLPortType)(this)).getSentMessages(inValue);
            status_message = retVal.status_message;
            count = retVal.count;
            messages = retVal.messages;
            return retVal.status;
        }
        
        public System.Threading.Tasks.Task<SmsWebservice.getSentMessagesResponse> getSentMessagesAsync(SmsWebservice.getSentMessagesRequest request) {
            return base.Channel.getSentMessagesAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmsWebservice.getSentMessagesByTimeResponse SmsWebservice.smswebserviceWSDLPortType.getSentMessagesByTime(SmsWebservice.getSentMessagesByTimeRequest request) {
            return base.Channel.getSentMessagesByTime(request);
        }
        
        public int getSentMessagesByTime(string username, string password, int fromTime, out string status_message, out int count, out SmsWebservice.message[] messages) {
            SmsWebservice.getSentMessagesByTimeRequest inValue = new SmsWebservice.getSentMessagesByTimeRequest();
            inValue.username = username;
            inValue.password = password;
            inValue.fromTime = fromTime;
            SmsWebservice.getSentMessagesByTimeResponse retVal = ((SmsWebservice.smswebserviceWSDLPortType)(this)).getSentMessagesByTime(inValue);
            status_message = retVal.status_message;
            count = retVal.count;
            messages = retVal.messages;
            return retVal.status;
        }
        
        public System.Threading.Tasks.Task<SmsWebservice.getSentMessagesByTimeResponse> getSentMessagesByTimeAsync(SmsWebservice.getSentMessagesByTimeRequest request) {
            return base.Channel.getSentMessagesByTimeAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmsWebservice.accountInfoResponse SmsWebservice.smswebserviceWSDLPortType.accountInfo(SmsWebservice.accountInfoRequest request) {
            return base.Channel.accountInfo(request);
        }
        
        public int accountInfo(string username, string password, out string status_message, out int balance, out int remaining_sms, out string level, out int sms_price_fa, out int sms_price_en, out int sms_price_named_fa, out int sms_price_named_en, out int sms_price_named, out int received_sms, out int sent_sms, out string recieve_url, out string[] sms_numbers, out string service_status, out int last_message_id) {
            SmsWebservice.accountInfoRequest inValue = new SmsWebservice.accountInfoRequest();
            inValue.username = username;
            inValue.password = password;
            SmsWebservice.accountInfoResponse retVal = ((SmsWebservice.smswebserviceWSDLPortType)(this)).accountInfo(inValue);
            status_message = retVal.status_message;
            balance = retVal.balance;
            remaining_sms = retVal.remaining_sms;
            level = retVal.level;
            sms_price_fa = retVal.sms_price_fa;
            sms_price_en = retVal.sms_price_en;
            sms_price_named_fa = retVal.sms_price_named_fa;
            sms_price_named_en = retVal.sms_price_named_en;
            sms_price_named = retVal.sms_price_named;
            received_sms = retVal.received_sms;
            sent_sms = retVal.sent_sms;
            recieve_url = retVal.recieve_url;
            sms_numbers = retVal.sms_numbers;
            service_status = retVal.service_status;
            last_message_id = retVal.last_message_id;
            return retVal.status;
        }
        
        public System.Threading.Tasks.Task<SmsWebservice.accountInfoResponse> accountInfoAsync(SmsWebservice.accountInfoRequest request) {
            return base.Channel.accountInfoAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmsWebservice.getPricingResponse SmsWebservice.smswebserviceWSDLPortType.getPricing(SmsWebservice.getPricingRequest request) {
            return base.Channel.getPricing(request);
        }
        
        public int getPricing(string username, string password, string number, out string status_message, out int price_fa, out int price_en) {
            SmsWebservice.getPricingRequest inValue = new SmsWebservice.getPricingRequest();
            inValue.username = username;
            inValue.password = password;
            inValue.number = number;
            SmsWebservice.getPricingResponse retVal = ((SmsWebservice.smswebserviceWSDLPortType)(this)).getPricing(inValue);
            status_message = retVal.status_message;
            price_fa = retVal.price_fa;
            price_en = retVal.price_en;
            return retVal.status;
        }
        
        public System.Threading.Tasks.Task<SmsWebservice.getPricingResponse> getPricingAsync(SmsWebservice.getPricingRequest request) {
            return base.Channel.getPricingAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmsWebservice.changeReceiveURLResponse SmsWebservice.smswebserviceWSDLPortType.changeReceiveURL(SmsWebservice.changeReceiveURLRequest request) {
            return base.Channel.changeReceiveURL(request);
        }
        
        public int changeReceiveURL(string username, string password, string receive_url, out string status_message) {
            SmsWebservice.changeReceiveURLRequest inValue = new SmsWebservice.changeReceiveURLRequest();
            inValue.username = username;
            inValue.password = password;
            inValue.receive_url = receive_url;
            SmsWebservice.changeReceiveURLResponse retVal = ((SmsWebservice.smswebserviceWSDLPortType)(this)).changeReceiveURL(inValue);
            status_message = retVal.status_message;
            return retVal.status;
        }
        
        public System.Threading.Tasks.Task<SmsWebservice.changeReceiveURLResponse> changeReceiveURLAsync(SmsWebservice.changeReceiveURLRequest request) {
            return base.Channel.changeReceiveURLAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SmsWebservice.changePasswordResponse SmsWebservice.smswebserviceWSDLPortType.changePassword(SmsWebservice.changePasswordRequest request) {
            return base.Channel.changePassword(request);
        }
        
        public int changePassword(string username, string password, string new_password, out string status_message) {
            SmsWebservice.changePasswordRequest inValue = new SmsWebservice.changePasswordRequest();
            inValue.username = username;
            inValue.password = password;
            inValue.new_password = new_password;
            SmsWebservice.changePasswordResponse retVal = ((SmsWebservice.smswebserviceWSDLPortType)(this)).changePassword(inValue);
            status_message = retVal.status_message;
            return retVal.status;
        }
        
        public System.Threading.Tasks.Task<SmsWebservice.changePasswordResponse> changePasswordAsync(SmsWebservice.changePasswordRequest request) {
            return base.Channel.changePasswordAsync(request);
        }
        
        public virtual System.Threading.Tasks.Task OpenAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));
        }
        
        private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.smswebserviceWSDLPort)) {
                System.ServiceModel.BasicHttpBinding result = new System.ServiceModel.BasicHttpBinding();
                result.MaxBufferSize = int.MaxValue;
                result.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
                result.MaxReceivedMessageSize = 2147483647;
                result.AllowCookies = true;
                result.Security.Mode = System.ServiceModel.BasicHttpSecurityMode.Transport;
                return result;
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        private static System.ServiceModel.EndpointAddress GetEndpointAddress(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.smswebserviceWSDLPort)) {
                return new System.ServiceModel.EndpointAddress("https://www.mihansmscenter.ir:443/webservice/");
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        private static System.ServiceModel.Channels.Binding GetDefaultBinding() {
            return smswebserviceWSDLPortTypeClient.GetBindingForEndpoint(EndpointConfiguration.smswebserviceWSDLPort);
        }
        
        private static System.ServiceModel.EndpointAddress GetDefaultEndpointAddress() {
            return smswebserviceWSDLPortTypeClient.GetEndpointAddress(EndpointConfiguration.smswebserviceWSDLPort);
        }
        
        public enum EndpointConfiguration {
            
            smswebserviceWSDLPort,
        }
    }
}
#pragma warning restore 1591
