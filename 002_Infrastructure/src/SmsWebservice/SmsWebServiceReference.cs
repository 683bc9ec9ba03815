namespace SmsWebservice
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="verifyReceiveResponse", WrapperNamespace="http://mihansmscenter.ir/webservice/", IsWrapped=true)]
    public class verifyReceiveResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public int status;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string status_message;
        
        public verifyReceiveResponse()
        {
        }
        
        public verifyReceiveResponse(int status, string status_message)
        {
            this.status = status;
            this.status_message = status_message;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://mihansmscenter.ir/webservice/")]
    public class message
    {
        
        private int messageIdField;
        
        private string toField;
        
        private string fromField;
        
        private string message1Field;
        
        private int timestampField;
        
        public int messageId
        {
            get
            {
                return this.messageIdField;
            }
            set
            {
                this.messageIdField = value;
            }
        }
        
        public string to
        {
            get
            {
                return this.toField;
            }
            set
            {
                this.toField = value;
            }
        }
        
        public string from
        {
            get
            {
                return this.fromField;
            }
            set
            {
                this.fromField = value;
            }
        }
        
        [System.Xml.Serialization.SoapElementAttribute("message")]
        public string message1
        {
            get
            {
                return this.message1Field;
            }
            set
            {
                this.message1Field = value;
            }
        }
        
        public int timestamp
        {
            get
            {
                return this.timestampField;
            }
            set
            {
                this.timestampField = value;
            }
        }
        
        public message()
        {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getNewMessages", WrapperNamespace="http://mihansmscenter.ir/webservice/", IsWrapped=true)]
    public class getNewMessagesRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string username;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string password;
        
        public getNewMessagesRequest()
        {
        }
        
        public getNewMessagesRequest(string username, string password)
        {
            this.username = username;
            this.password = password;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getNewMessagesResponse", WrapperNamespace="http://mihansmscenter.ir/webservice/", IsWrapped=true)]
    public class getNewMessagesResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public int status;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string status_message;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public int count;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        public message[] messages;
        
        public getNewMessagesResponse()
        {
        }
        
        public getNewMessagesResponse(int status, string status_message, int count, message[] messages)
        {
            this.status = status;
            this.status_message = status_message;
            this.count = count;
            this.messages = messages;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getMessagesResponse", WrapperNamespace="http://mihansmscenter.ir/webservice/", IsWrapped=true)]
    public class getMessagesResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public int status;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string status_message;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public int count;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        public message[] messages;
        
        public getMessagesResponse()
        {
        }
        
        public getMessagesResponse(int status, string status_message, int count, message[] messages)
        {
            this.status = status;
            this.status_message = status_message;
            this.count = count;
            this.messages = messages;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getMessagesByTimeResponse", WrapperNamespace="http://mihansmscenter.ir/webservice/", IsWrapped=true)]
    public class getMessagesByTimeResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public int status;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string status_message;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public int count;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        public message[] messages;
        
        public getMessagesByTimeResponse()
        {
        }
        
        public getMessagesByTimeResponse(int status, string status_message, int count, message[] messages)
        {
            this.status = status;
            this.status_message = status_message;
            this.count = count;
            this.messages = messages;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getSentMessagesResponse", WrapperNamespace="http://mihansmscenter.ir/webservice/", IsWrapped=true)]
    public class getSentMessagesResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public int status;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string status_message;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public int count;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        public message[] messages;
        
        public getSentMessagesResponse()
        {
        }
        
        public getSentMessagesResponse(int status, string status_message, int count, message[] messages)
        {
            this.status = status;
            this.status_message = status_message;
            this.count = count;
            this.messages = messages;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getSentMessagesByTimeResponse", WrapperNamespace="http://mihansmscenter.ir/webservice/", IsWrapped=true)]
    public class getSentMessagesByTimeResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public int status;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string status_message;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public int count;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        public message[] messages;
        
        public getSentMessagesByTimeResponse()
        {
        }
        
        public getSentMessagesByTimeResponse(int status, string status_message, int count, message[] messages)
        {
            this.status = status;
            this.status_message = status_message;
            this.count = count;
            this.messages = messages;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="accountInfo", WrapperNamespace="http://mihansmscenter.ir/webservice/", IsWrapped=true)]
    public class accountInfoRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string username;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string password;
        
        public accountInfoRequest()
        {
        }
        
        public accountInfoRequest(string username, string password)
        {
            this.username = username;
            this.password = password;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="accountInfoResponse", WrapperNamespace="http://mihansmscenter.ir/webservice/", IsWrapped=true)]
    public class accountInfoResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public int status;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string status_message;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public int balance;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        public int remaining_sms;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        public string level;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=5)]
        public int sms_price_fa;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=6)]
        public int sms_price_en;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=7)]
        public int sms_price_named_fa;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=8)]
        public int sms_price_named_en;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=9)]
        public int sms_price_named;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=10)]
        public int received_sms;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=11)]
        public int sent_sms;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=12)]
        public string recieve_url;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=13)]
        public string[] sms_numbers;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=14)]
        public string service_status;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=15)]
        public int last_message_id;
        
        public accountInfoResponse()
        {
        }
        
        public accountInfoResponse(int status, string status_message, int balance, int remaining_sms, string level, int sms_price_fa, int sms_price_en, int sms_price_named_fa, int sms_price_named_en, int sms_price_named, int received_sms, int sent_sms, string recieve_url, string[] sms_numbers, string service_status, int last_message_id)
        {
            this.status = status;
            this.status_message = status_message;
            this.balance = balance;
            this.remaining_sms = remaining_sms;
            this.level = level;
            this.sms_price_fa = sms_price_fa;
            this.sms_price_en = sms_price_en;
            this.sms_price_named_fa = sms_price_named_fa;
            this.sms_price_named_en = sms_price_named_en;
            this.sms_price_named = sms_price_named;
            this.received_sms = received_sms;
            this.sent_sms = sent_sms;
            this.recieve_url = recieve_url;
            this.sms_numbers = sms_numbers;
            this.service_status = service_status;
            this.last_message_id = last_message_id;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getPricingResponse", WrapperNamespace="http://mihansmscenter.ir/webservice/", IsWrapped=true)]
    public class getPricingResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public int status;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string status_message;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public int price_fa;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        public int price_en;
        
        public getPricingResponse()
        {
        }
        
        public getPricingResponse(int status, string status_message, int price_fa, int price_en)
        {
            this.status = status;
            this.status_message = status_message;
            this.price_fa = price_fa;
            this.price_en = price_en;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="changeReceiveURLResponse", WrapperNamespace="http://mihansmscenter.ir/webservice/", IsWrapped=true)]
    public class changeReceiveURLResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public int status;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string status_message;
        
        public changeReceiveURLResponse()
        {
        }
        
        public changeReceiveURLResponse(int status, string status_message)
        {
            this.status = status;
            this.status_message = status_message;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="changePasswordResponse", WrapperNamespace="http://mihansmscenter.ir/webservice/", IsWrapped=true)]
    public class changePasswordResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public int status;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string status_message;
        
        public changePasswordResponse()
        {
        }
        
        public changePasswordResponse(int status, string status_message)
        {
            this.status = status;
            this.status_message = status_message;
        }
    }
}
