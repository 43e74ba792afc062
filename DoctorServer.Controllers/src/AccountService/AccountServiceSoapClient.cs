// Client side of the account service's SOAP 1.1 contract (namespace http://tempuri.org/), in the
// form dotnet-svcutil 2.0.2 generates, completing Reference.cs and AccountServices.cs: the channel
// interface, the client class, and the message contracts those files lack (RegisterSystem,
// RegisterAccountSystem, UnregisterAccountSystem, UpdateUserInfo, ChangeUserPasswordResponseBody).
// Nothing here calls those four operations; their body parameters are assumed, not taken from a WSDL.
namespace AccountService
{
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class ChangeUserPasswordResponseBody
    {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string ChangeUserPasswordResult;
        
        public ChangeUserPasswordResponseBody()
        {
        }
        
        public ChangeUserPasswordResponseBody(string ChangeUserPasswordResult)
        {
            this.ChangeUserPasswordResult = ChangeUserPasswordResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RegisterSystemRequest
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="RegisterSystem", Namespace="http://tempuri.org/", Order=0)]
        public AccountService.RegisterSystemRequestBody Body;
        
        public RegisterSystemRequest()
        {
        }
        
        public RegisterSystemRequest(AccountService.RegisterSystemRequestBody Body)
        {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class RegisterSystemRequestBody
    {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string systemName;
        
        public RegisterSystemRequestBody()
        {
        }
        
        public RegisterSystemRequestBody(string systemName)
        {
            this.systemName = systemName;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RegisterSystemResponse
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="RegisterSystemResponse", Namespace="http://tempuri.org/", Order=0)]
        public AccountService.RegisterSystemResponseBody Body;
        
        public RegisterSystemResponse()
        {
        }
        
        public RegisterSystemResponse(AccountService.RegisterSystemResponseBody Body)
        {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class RegisterSystemResponseBody
    {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string RegisterSystemResult;
        
        public RegisterSystemResponseBody()
        {
        }
        
        public RegisterSystemResponseBody(string RegisterSystemResult)
        {
            this.RegisterSystemResult = RegisterSystemResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RegisterAccountSystemRequest
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="RegisterAccountSystem", Namespace="http://tempuri.org/", Order=0)]
        public AccountService.RegisterAccountSystemRequestBody Body;
        
        public RegisterAccountSystemRequest()
        {
        }
        
        public RegisterAccountSystemRequest(AccountService.RegisterAccountSystemRequestBody Body)
        {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class RegisterAccountSystemRequestBody
    {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string systemId;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string encKey;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string encAccountId;
        
        public RegisterAccountSystemRequestBody()
        {
        }
        
        public RegisterAccountSystemRequestBody(string systemId, string encKey, string encAccountId)
        {
            this.systemId = systemId;
            this.encKey = encKey;
            this.encAccountId = encAccountId;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RegisterAccountSystemResponse
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="RegisterAccountSystemResponse", Namespace="http://tempuri.org/", Order=0)]
        public AccountService.RegisterAccountSystemResponseBody Body;
        
        public RegisterAccountSystemResponse()
        {
        }
        
        public RegisterAccountSystemResponse(AccountService.RegisterAccountSystemResponseBody Body)
        {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class RegisterAccountSystemResponseBody
    {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string RegisterAccountSystemResult;
        
        public RegisterAccountSystemResponseBody()
        {
        }
        
        public RegisterAccountSystemResponseBody(string RegisterAccountSystemResult)
        {
            this.RegisterAccountSystemResult = RegisterAccountSystemResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UnregisterAccountSystemRequest
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UnregisterAccountSystem", Namespace="http://tempuri.org/", Order=0)]
        public AccountService.UnregisterAccountSystemRequestBody Body;
        
        public UnregisterAccountSystemRequest()
        {
        }
        
        public UnregisterAccountSystemRequest(AccountService.UnregisterAccountSystemRequestBody Body)
        {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class UnregisterAccountSystemRequestBody
    {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string systemId;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string encKey;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string encAccountId;
        
        public UnregisterAccountSystemRequestBody()
        {
        }
        
        public UnregisterAccountSystemRequestBody(string systemId, string encKey, string encAccountId)
        {
            this.systemId = systemId;
            this.encKey = encKey;
            this.encAccountId = encAccountId;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UnregisterAccountSystemResponse
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UnregisterAccountSystemResponse", Namespace="http://tempuri.org/", Order=0)]
        public AccountService.UnregisterAccountSystemResponseBody Body;
        
        public UnregisterAccountSystemResponse()
        {
        }
        
        public UnregisterAccountSystemResponse(AccountService.UnregisterAccountSystemResponseBody Body)
        {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class UnregisterAccountSystemResponseBody
    {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string UnregisterAccountSystemResult;
        
        public UnregisterAccountSystemResponseBody()
        {
        }
        
        public UnregisterAccountSystemResponseBody(string UnregisterAccountSystemResult)
        {
            this.UnregisterAccountSystemResult = UnregisterAccountSystemResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UpdateUserInfoRequest
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UpdateUserInfo", Namespace="http://tempuri.org/", Order=0)]
        public AccountService.UpdateUserInfoRequestBody Body;
        
        public UpdateUserInfoRequest()
        {
        }
        
        public UpdateUserInfoRequest(AccountService.UpdateUserInfoRequestBody Body)
        {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class UpdateUserInfoRequestBody
    {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string systemId;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string encKey;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string encUserInfo;
        
        public UpdateUserInfoRequestBody()
        {
        }
        
        public UpdateUserInfoRequestBody(string systemId, string encKey, string encUserInfo)
        {
            this.systemId = systemId;
            this.encKey = encKey;
            this.encUserInfo = encUserInfo;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UpdateUserInfoResponse
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UpdateUserInfoResponse", Namespace="http://tempuri.org/", Order=0)]
        public AccountService.UpdateUserInfoResponseBody Body;
        
        public UpdateUserInfoResponse()
        {
        }
        
        public UpdateUserInfoResponse(AccountService.UpdateUserInfoResponseBody Body)
        {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class UpdateUserInfoResponseBody
    {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string UpdateUserInfoResult;
        
        public UpdateUserInfoResponseBody()
        {
        }
        
        public UpdateUserInfoResponseBody(string UpdateUserInfoResult)
        {
            this.UpdateUserInfoResult = UpdateUserInfoResult;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    public interface AccountServiceSoapChannel : AccountService.AccountServiceSoap, System.ServiceModel.IClientChannel
    {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    public partial class AccountServiceSoapClient : System.ServiceModel.ClientBase<AccountService.AccountServiceSoap>, AccountService.AccountServiceSoap
    {
        
        /// <summary>
        /// Implement this partial method to configure the service endpoint.
        /// </summary>
        /// <param name="serviceEndpoint">The endpoint to configure</param>
        /// <param name="clientCredentials">The client credentials</param>
        static partial void ConfigureEndpoint(System.ServiceModel.Description.ServiceEndpoint serviceEndpoint, System.ServiceModel.Description.ClientCredentials clientCredentials);
        
        public AccountServiceSoapClient(EndpointConfiguration endpointConfiguration, string remoteAddress) : 
                base(AccountServiceSoapClient.GetBindingForEndpoint(endpointConfiguration), new System.ServiceModel.EndpointAddress(remoteAddress))
        {
            this.Endpoint.Name = endpointConfiguration.ToString();
            ConfigureEndpoint(this.Endpoint, this.ClientCredentials);
        }
        
        public AccountServiceSoapClient(EndpointConfiguration endpointConfiguration, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(AccountServiceSoapClient.GetBindingForEndpoint(endpointConfiguration), remoteAddress)
        {
            this.Endpoint.Name = endpointConfiguration.ToString();
            ConfigureEndpoint(this.Endpoint, this.ClientCredentials);
        }
        
        public AccountServiceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress)
        {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AccountService.HelloWorldResponse> AccountService.AccountServiceSoap.HelloWorldAsync(AccountService.HelloWorldRequest request)
        {
            return base.Channel.HelloWorldAsync(request);
        }
        
        public System.Threading.Tasks.Task<bool> PingAsync()
        {
            return base.Channel.PingAsync();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AccountService.SyncAccountResponse> AccountService.AccountServiceSoap.SyncAccountAsync(AccountService.SyncAccountRequest request)
        {
            return base.Channel.SyncAccountAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AccountService.GetAccountsInfoResponse> AccountService.AccountServiceSoap.GetAccountsInfoAsync(AccountService.GetAccountsInfoRequest request)
        {
            return base.Channel.GetAccountsInfoAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AccountService.RegisterAccountResponse> AccountService.AccountServiceSoap.RegisterAccountAsync(AccountService.RegisterAccountRequest request)
        {
            return base.Channel.RegisterAccountAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AccountService.GetLoginUserIdResponse> AccountService.AccountServiceSoap.GetLoginUserIdAsync(AccountService.GetLoginUserIdRequest request)
        {
            return base.Channel.GetLoginUserIdAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AccountService.CheckUserAccountResponse> AccountService.AccountServiceSoap.CheckUserAccountAsync(AccountService.CheckUserAccountRequest request)
        {
            return base.Channel.CheckUserAccountAsync(request);
        }
        
        public System.Threading.Tasks.Task<AccountService.CheckUserAccountResponse> CheckUserAccountAsync(string systemId, string userAccountStr)
        {
            AccountService.CheckUserAccountRequest inValue = new AccountService.CheckUserAccountRequest();
            inValue.Body = new AccountService.CheckUserAccountRequestBody();
            inValue.Body.systemId = systemId;
            inValue.Body.userAccountStr = userAccountStr;
            return ((AccountService.AccountServiceSoap)(this)).CheckUserAccountAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AccountService.CheckUserAccountMD5Response> AccountService.AccountServiceSoap.CheckUserAccountMD5Async(AccountService.CheckUserAccountMD5Request request)
        {
            return base.Channel.CheckUserAccountMD5Async(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AccountService.CheckUserAccountExistedResponse> AccountService.AccountServiceSoap.CheckUserAccountExistedAsync(AccountService.CheckUserAccountExistedRequest request)
        {
            return base.Channel.CheckUserAccountExistedAsync(request);
        }
        
        public System.Threading.Tasks.Task<AccountService.CheckUserAccountExistedResponse> CheckUserAccountExistedAsync(string systemId, string userAccountStr)
        {
            AccountService.CheckUserAccountExistedRequest inValue = new AccountService.CheckUserAccountExistedRequest();
            inValue.Body = new AccountService.CheckUserAccountExistedRequestBody();
            inValue.Body.systemId = systemId;
            inValue.Body.userAccountStr = userAccountStr;
            return ((AccountService.AccountServiceSoap)(this)).CheckUserAccountExistedAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AccountService.SetLockAccountResponse> AccountService.AccountServiceSoap.SetLockAccountAsync(AccountService.SetLockAccountRequest request)
        {
            return base.Channel.SetLockAccountAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AccountService.ChangeUserPasswordResponse> AccountService.AccountServiceSoap.ChangeUserPasswordAsync(AccountService.ChangeUserPasswordRequest request)
        {
            return base.Channel.ChangeUserPasswordAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AccountService.RegisterSystemResponse> AccountService.AccountServiceSoap.RegisterSystemAsync(AccountService.RegisterSystemRequest request)
        {
            return base.Channel.RegisterSystemAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AccountService.RegisterAccountSystemResponse> AccountService.AccountServiceSoap.RegisterAccountSystemAsync(AccountService.RegisterAccountSystemRequest request)
        {
            return base.Channel.RegisterAccountSystemAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AccountService.UnregisterAccountSystemResponse> AccountService.AccountServiceSoap.UnregisterAccountSystemAsync(AccountService.UnregisterAccountSystemRequest request)
        {
            return base.Channel.UnregisterAccountSystemAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AccountService.UpdateUserInfoResponse> AccountService.AccountServiceSoap.UpdateUserInfoAsync(AccountService.UpdateUserInfoRequest request)
        {
            return base.Channel.UpdateUserInfoAsync(request);
        }
        
        private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration)
        {
            if ((endpointConfiguration == EndpointConfiguration.AccountServiceSoap))
            {
                System.ServiceModel.BasicHttpBinding result = new System.ServiceModel.BasicHttpBinding();
                result.MaxBufferSize = int.MaxValue;
                result.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
                result.MaxReceivedMessageSize = int.MaxValue;
                result.AllowCookies = true;
                return result;
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        public enum EndpointConfiguration
        {
            
            AccountServiceSoap,
        }
    }
}
