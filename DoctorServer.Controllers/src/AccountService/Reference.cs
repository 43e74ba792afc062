namespace AccountService {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class DnSyncAccount : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid AccountIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid IdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsActiveField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsLockField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LastNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid OrgIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PositionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string UserNameField;
        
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
        public System.Guid AccountId {
            get {
                return this.AccountIdField;
            }
            set {
                this.AccountIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Id {
            get {
                return this.IdField;
            }
            set {
                this.IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsActive {
            get {
                return this.IsActiveField;
            }
            set {
                this.IsActiveField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsLock {
            get {
                return this.IsLockField;
            }
            set {
                this.IsLockField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LastName {
            get {
                return this.LastNameField;
            }
            set {
                this.LastNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid OrgId {
            get {
                return this.OrgIdField;
            }
            set {
                this.OrgIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Position {
            get {
                return this.PositionField;
            }
            set {
                this.PositionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string UserName {
            get {
                return this.UserNameField;
            }
            set {
                this.UserNameField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="AccountService.AccountServiceSoap")]
    public interface AccountServiceSoap {
        
        // CODEGEN: Generating message contract since the operation HelloWorld is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/HelloWorld", ReplyAction="*")]
        System.Threading.Tasks.Task<AccountService.HelloWorldResponse> HelloWorldAsync(AccountService.HelloWorldRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Ping", ReplyAction="*")]
        System.Threading.Tasks.Task<bool> PingAsync();
        
        // CODEGEN: Generating message contract since the operation SyncAccount is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SyncAccount", ReplyAction="*")]
        System.Threading.Tasks.Task<AccountService.SyncAccountResponse> SyncAccountAsync(AccountService.SyncAccountRequest request);
        
        // CODEGEN: Generating message contract since the operation GetAccountsInfo is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetAccountsInfo", ReplyAction="*")]
        System.Threading.Tasks.Task<AccountService.GetAccountsInfoResponse> GetAccountsInfoAsync(AccountService.GetAccountsInfoRequest request);
        
        // CODEGEN: Generating message contract since the operation RegisterAccount is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/RegisterAccount", ReplyAction="*")]
        System.Threading.Tasks.Task<AccountService.RegisterAccountResponse> RegisterAccountAsync(AccountService.RegisterAccountRequest request);
        
        // CODEGEN: Generating message contract since the operation GetLoginUserId is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetLoginUserId", ReplyAction="*")]
        System.Threading.Tasks.Task<AccountService.GetLoginUserIdResponse> GetLoginUserIdAsync(AccountService.GetLoginUserIdRequest request);
        
        // CODEGEN: Generating message contract since the operation CheckUserAccount is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/CheckUserAccount", ReplyAction="*")]
        System.Threading.Tasks.Task<AccountService.CheckUserAccountResponse> CheckUserAccountAsync(AccountService.CheckUserAccountRequest request);
        
        // CODEGEN: Generating message contract since the operation CheckUserAccountMD5 is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/CheckUserAccountMD5", ReplyAction="*")]
        System.Threading.Tasks.Task<AccountService.CheckUserAccountMD5Response> CheckUserAccountMD5Async(AccountService.CheckUserAccountMD5Request request);
        
        // CODEGEN: Generating message contract since the operation CheckUserAccountExisted is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/CheckUserAccountExisted", ReplyAction="*")]
        System.Threading.Tasks.Task<AccountService.CheckUserAccountExistedResponse> CheckUserAccountExistedAsync(AccountService.CheckUserAccountExistedRequest request);
        
        // CODEGEN: Generating message contract since the operation SetLockAccount is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SetLockAccount", ReplyAction="*")]
        System.Threading.Tasks.Task<AccountService.SetLockAccountResponse> SetLockAccountAsync(AccountService.SetLockAccountRequest request);
        
        // CODEGEN: Generating message contract since the operation ChangeUserPassword is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ChangeUserPassword", ReplyAction="*")]
        System.Threading.Tasks.Task<AccountService.ChangeUserPasswordResponse> ChangeUserPasswordAsync(AccountService.ChangeUserPasswordRequest request);
        
        // CODEGEN: Generating message contract since the operation RegisterSystem is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/RegisterSystem", ReplyAction="*")]
        System.Threading.Tasks.Task<AccountService.RegisterSystemResponse> RegisterSystemAsync(AccountService.RegisterSystemRequest request);
        
        // CODEGEN: Generating message contract since the operation RegisterAccountSystem is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/RegisterAccountSystem", ReplyAction="*")]
        System.Threading.Tasks.Task<AccountService.RegisterAccountSystemResponse> RegisterAccountSystemAsync(AccountService.RegisterAccountSystemRequest request);
        
        // CODEGEN: Generating message contract since the operation UnregisterAccountSystem is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UnregisterAccountSystem", ReplyAction="*")]
        System.Threading.Tasks.Task<AccountService.UnregisterAccountSystemResponse> UnregisterAccountSystemAsync(AccountService.UnregisterAccountSystemRequest request);
        
        // CODEGEN: Generating message contract since the operation UpdateUserInfo is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UpdateUserInfo", ReplyAction="*")]
        System.Threading.Tasks.Task<AccountService.UpdateUserInfoResponse> UpdateUserInfoAsync(AccountService.UpdateUserInfoRequest request);
    }
}
