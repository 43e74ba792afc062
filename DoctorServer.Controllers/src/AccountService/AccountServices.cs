using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml.Serialization;

namespace AccountService
{
    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped = false)]
    public class HelloWorldRequest
    {

        [MessageBodyMemberAttribute(Name = "HelloWorld", Namespace = "http://tempuri.org/", Order = 0)]
        public HelloWorldRequestBody Body;

        public HelloWorldRequest()
        {
        }

        public HelloWorldRequest(HelloWorldRequestBody Body)
        {
            this.Body = Body;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [DataContract]
    public class HelloWorldRequestBody
    {

        public HelloWorldRequestBody()
        {
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped = false)]
    public class HelloWorldResponse
    {

        [MessageBodyMemberAttribute(Name = "HelloWorldResponse", Namespace = "http://tempuri.org/", Order = 0)]
        public HelloWorldResponseBody Body;

        public HelloWorldResponse()
        {
        }

        public HelloWorldResponse(HelloWorldResponseBody Body)
        {
            this.Body = Body;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [DataContract(Namespace = "http://tempuri.org/")]
    public class HelloWorldResponseBody
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public string HelloWorldResult;

        public HelloWorldResponseBody()
        {
        }

        public HelloWorldResponseBody(string HelloWorldResult)
        {
            this.HelloWorldResult = HelloWorldResult;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped = false)]
    public class SyncAccountRequest
    {

        [MessageBodyMemberAttribute(Name = "SyncAccount", Namespace = "http://tempuri.org/", Order = 0)]
        public SyncAccountRequestBody Body;

        public SyncAccountRequest()
        {
        }

        public SyncAccountRequest(SyncAccountRequestBody Body)
        {
            this.Body = Body;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [DataContract(Namespace = "http://tempuri.org/")]
    public class SyncAccountRequestBody
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public string systemId;

        [DataMember(EmitDefaultValue = false, Order = 1)]
        public string encUsername;

        public SyncAccountRequestBody()
        {
        }

        public SyncAccountRequestBody(string systemId, string encUsername)
        {
            this.systemId = systemId;
            this.encUsername = encUsername;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped = false)]
    public class SyncAccountResponse
    {

        [MessageBodyMemberAttribute(Name = "SyncAccountResponse", Namespace = "http://tempuri.org/", Order = 0)]
        public SyncAccountResponseBody Body;

        public SyncAccountResponse()
        {
        }

        public SyncAccountResponse(SyncAccountResponseBody Body)
        {
            this.Body = Body;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [DataContract(Namespace = "http://tempuri.org/")]
    public class SyncAccountResponseBody
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public string SyncAccountResult;

        public SyncAccountResponseBody()
        {
        }

        public SyncAccountResponseBody(string SyncAccountResult)
        {
            this.SyncAccountResult = SyncAccountResult;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped = false)]
    public class GetAccountsInfoRequest
    {

        [MessageBodyMemberAttribute(Name = "GetAccountsInfo", Namespace = "http://tempuri.org/", Order = 0)]
        public GetAccountsInfoRequestBody Body;

        public GetAccountsInfoRequest()
        {
        }

        public GetAccountsInfoRequest(GetAccountsInfoRequestBody Body)
        {
            this.Body = Body;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [DataContract(Namespace = "http://tempuri.org/")]
    public class GetAccountsInfoRequestBody
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public string systemId;

        [DataMember(EmitDefaultValue = false, Order = 1)]
        public string encKey;

        [DataMember(EmitDefaultValue = false, Order = 2)]
        public string encAccountIds;

        public GetAccountsInfoRequestBody()
        {
        }

        public GetAccountsInfoRequestBody(string systemId, string encKey, string encAccountIds)
        {
            this.systemId = systemId;
            this.encKey = encKey;
            this.encAccountIds = encAccountIds;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped = false)]
    public class GetAccountsInfoResponse
    {

        [MessageBodyMemberAttribute(Name = "GetAccountsInfoResponse", Namespace = "http://tempuri.org/", Order = 0)]
        public GetAccountsInfoResponseBody Body;

        public GetAccountsInfoResponse()
        {
        }

        public GetAccountsInfoResponse(GetAccountsInfoResponseBody Body)
        {
            this.Body = Body;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [DataContract(Namespace = "http://tempuri.org/")]
    public class GetAccountsInfoResponseBody
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public string GetAccountsInfoResult;

        public GetAccountsInfoResponseBody()
        {
        }

        public GetAccountsInfoResponseBody(string GetAccountsInfoResult)
        {
            this.GetAccountsInfoResult = GetAccountsInfoResult;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped = false)]
    public class RegisterAccountRequest
    {

        [MessageBodyMemberAttribute(Name = "RegisterAccount", Namespace = "http://tempuri.org/", Order = 0)]
        public RegisterAccountRequestBody Body;

        public RegisterAccountRequest()
        {
        }

        public RegisterAccountRequest(RegisterAccountRequestBody Body)
        {
            this.Body = Body;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [DataContract(Namespace = "http://tempuri.org/")]
    public class RegisterAccountRequestBody
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public string systemId;
        [DataMember(EmitDefaultValue = false, Order = 1)]
        public string encKey;
        [DataMember(EmitDefaultValue = false, Order = 2)]
        public string encAccountInfo;

        public RegisterAccountRequestBody()
        {
        }

        public RegisterAccountRequestBody(string systemId, string encKey, string encAccountInfo)
        {
            this.systemId = systemId;
            this.encKey = encKey;
            this.encAccountInfo = encAccountInfo;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped = false)]
    public class RegisterAccountResponse
    {

        [MessageBodyMemberAttribute(Name = "RegisterAccountResponse", Namespace = "http://tempuri.org/", Order = 0)]
        public RegisterAccountResponseBody Body;

        public RegisterAccountResponse()
        {
        }

        public RegisterAccountResponse(RegisterAccountResponseBody Body)
        {
            this.Body = Body;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [DataContract(Namespace = "http://tempuri.org/")]
    public class RegisterAccountResponseBody
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public string RegisterAccountResult;

        public RegisterAccountResponseBody()
        {
        }

        public RegisterAccountResponseBody(string RegisterAccountResult)
        {
            this.RegisterAccountResult = RegisterAccountResult;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped = false)]
    public class GetLoginUserIdRequest
    {

        [MessageBodyMemberAttribute(Name = "GetLoginUserId", Namespace = "http://tempuri.org/", Order = 0)]
        public GetLoginUserIdRequestBody Body;

        public GetLoginUserIdRequest()
        {
        }

        public GetLoginUserIdRequest(GetLoginUserIdRequestBody Body)
        {
            this.Body = Body;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [DataContract(Namespace = "http://tempuri.org/")]
    public class GetLoginUserIdRequestBody
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public string systemId;
        [DataMember(EmitDefaultValue = false, Order = 1)]
        public string encToken;

        public GetLoginUserIdRequestBody()
        {
        }

        public GetLoginUserIdRequestBody(string systemId, string encToken)
        {
            this.systemId = systemId;
            this.encToken = encToken;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped = false)]
    public class GetLoginUserIdResponse
    {

        [MessageBodyMemberAttribute(Name = "GetLoginUserIdResponse", Namespace = "http://tempuri.org/", Order = 0)]
        public GetLoginUserIdResponseBody Body;

        public GetLoginUserIdResponse()
        {
        }

        public GetLoginUserIdResponse(GetLoginUserIdResponseBody Body)
        {
            this.Body = Body;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [DataContract(Namespace = "http://tempuri.org/")]
    public class GetLoginUserIdResponseBody
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public string GetLoginUserIdResult;

        public GetLoginUserIdResponseBody()
        {
        }

        public GetLoginUserIdResponseBody(string GetLoginUserIdResult)
        {
            this.GetLoginUserIdResult = GetLoginUserIdResult;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped = false)]
    public class CheckUserAccountRequest
    {

        [MessageBodyMemberAttribute(Name = "CheckUserAccount", Namespace = "http://tempuri.org/", Order = 0)]
        public CheckUserAccountRequestBody Body;

        public CheckUserAccountRequest()
        {
        }

        public CheckUserAccountRequest(CheckUserAccountRequestBody Body)
        {
            this.Body = Body;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [DataContract(Namespace = "http://tempuri.org/")]
    public class CheckUserAccountRequestBody
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public string systemId;
        [DataMember(EmitDefaultValue = false, Order = 1)]
        public string userAccountStr;

        public CheckUserAccountRequestBody()
        {
        }

        public CheckUserAccountRequestBody(string systemId, string userAccountStr)
        {
            this.systemId = systemId;
            this.userAccountStr = userAccountStr;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped = false)]
    public class CheckUserAccountResponse
    {

        [MessageBodyMemberAttribute(Name = "CheckUserAccountResponse", Namespace = "http://tempuri.org/", Order = 0)]
        public CheckUserAccountResponseBody Body;

        public CheckUserAccountResponse()
        {
        }

        public CheckUserAccountResponse(CheckUserAccountResponseBody Body)
        {
            this.Body = Body;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [DataContract(Namespace = "http://tempuri.org/")]
    public class CheckUserAccountResponseBody
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public string CheckUserAccountResult;

        public CheckUserAccountResponseBody()
        {
        }

        public CheckUserAccountResponseBody(string CheckUserAccountResult)
        {
            this.CheckUserAccountResult = CheckUserAccountResult;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped = false)]
    public class CheckUserAccountMD5Request
    {

        [MessageBodyMemberAttribute(Name = "CheckUserAccountMD5", Namespace = "http://tempuri.org/", Order = 0)]
        public CheckUserAccountMD5RequestBody Body;

        public CheckUserAccountMD5Request()
        {
        }

        public CheckUserAccountMD5Request(CheckUserAccountMD5RequestBody Body)
        {
            this.Body = Body;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [DataContract(Namespace = "http://tempuri.org/")]
    public class CheckUserAccountMD5RequestBody
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public string systemId;
        [DataMember(EmitDefaultValue = false, Order = 1)]
        public string userAccountStr;

        public CheckUserAccountMD5RequestBody()
        {
        }

        public CheckUserAccountMD5RequestBody(string systemId, string userAccountStr)
        {
            this.systemId = systemId;
            this.userAccountStr = userAccountStr;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped = false)]
    public class CheckUserAccountMD5Response
    {

        [MessageBodyMemberAttribute(Name = "CheckUserAccountMD5Response", Namespace = "http://tempuri.org/", Order = 0)]
        public CheckUserAccountMD5ResponseBody Body;

        public CheckUserAccountMD5Response()
        {
        }

        public CheckUserAccountMD5Response(CheckUserAccountMD5ResponseBody Body)
        {
            this.Body = Body;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [DataContract(Namespace = "http://tempuri.org/")]
    public class CheckUserAccountMD5ResponseBody
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public string CheckUserAccountMD5Result;

        public CheckUserAccountMD5ResponseBody()
        {
        }

        public CheckUserAccountMD5ResponseBody(string CheckUserAccountMD5Result)
        {
            this.CheckUserAccountMD5Result = CheckUserAccountMD5Result;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped = false)]
    public class CheckUserAccountExistedRequest
    {

        [MessageBodyMemberAttribute(Name = "CheckUserAccountExisted", Namespace = "http://tempuri.org/", Order = 0)]
        public CheckUserAccountExistedRequestBody Body;

        public CheckUserAccountExistedRequest()
        {
        }

        public CheckUserAccountExistedRequest(CheckUserAccountExistedRequestBody Body)
        {
            this.Body = Body;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [DataContract(Namespace = "http://tempuri.org/")]
    public class CheckUserAccountExistedRequestBody
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public string systemId;
        [DataMember(EmitDefaultValue = false, Order = 1)]
        public string userAccountStr;

        public CheckUserAccountExistedRequestBody()
        {
        }

        public CheckUserAccountExistedRequestBody(string systemId, string userAccountStr)
        {
            this.systemId = systemId;
            this.userAccountStr = userAccountStr;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped = false)]
    public class CheckUserAccountExistedResponse
    {

        [MessageBodyMemberAttribute(Name = "CheckUserAccountExistedResponse", Namespace = "http://tempuri.org/", Order = 0)]
        public CheckUserAccountExistedResponseBody Body;

        public CheckUserAccountExistedResponse()
        {
        }

        public CheckUserAccountExistedResponse(CheckUserAccountExistedResponseBody Body)
        {
            this.Body = Body;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [DataContract(Namespace = "http://tempuri.org/")]
    public class CheckUserAccountExistedResponseBody
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public string CheckUserAccountExistedResult;

        public CheckUserAccountExistedResponseBody()
        {
        }

        public CheckUserAccountExistedResponseBody(string CheckUserAccountExistedResult)
        {
            this.CheckUserAccountExistedResult = CheckUserAccountExistedResult;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped = false)]
    public class SetLockAccountRequest
    {

        [MessageBodyMemberAttribute(Name = "SetLockAccount", Namespace = "http://tempuri.org/", Order = 0)]
        public SetLockAccountRequestBody Body;

        public SetLockAccountRequest()
        {
        }

        public SetLockAccountRequest(SetLockAccountRequestBody Body)
        {
            this.Body = Body;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [DataContract(Namespace = "http://tempuri.org/")]
    public class SetLockAccountRequestBody
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public string systemId;
        [DataMember(EmitDefaultValue = false, Order = 1)]
        public string encKey;
        [DataMember(EmitDefaultValue = false, Order = 2)]
        public string encLockInfo;

        public SetLockAccountRequestBody()
        {
        }

        public SetLockAccountRequestBody(string systemId, string encKey, string encLockInfo)
        {
            this.systemId = systemId;
            this.encKey = encKey;
            this.encLockInfo = encLockInfo;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped = false)]
    public class SetLockAccountResponse
    {

        [MessageBodyMemberAttribute(Name = "SetLockAccountResponse", Namespace = "http://tempuri.org/", Order = 0)]
        public SetLockAccountResponseBody Body;

        public SetLockAccountResponse()
        {
        }

        public SetLockAccountResponse(SetLockAccountResponseBody Body)
        {
            this.Body = Body;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [DataContract(Namespace = "http://tempuri.org/")]
    public class SetLockAccountResponseBody
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public string SetLockAccountResult;

        public SetLockAccountResponseBody()
        {
        }

        public SetLockAccountResponseBody(string SetLockAccountResult)
        {
            this.SetLockAccountResult = SetLockAccountResult;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped = false)]
    public class ChangeUserPasswordRequest
    {

        [MessageBodyMemberAttribute(Name = "ChangeUserPassword", Namespace = "http://tempuri.org/", Order = 0)]
        public ChangeUserPasswordRequestBody Body;

        public ChangeUserPasswordRequest()
        {
        }

        public ChangeUserPasswordRequest(ChangeUserPasswordRequestBody Body)
        {
            this.Body = Body;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [DataContract(Namespace = "http://tempuri.org/")]
    public class ChangeUserPasswordRequestBody
    {

        [DataMember(EmitDefaultValue = false, Order = 0)]
        public string systemId;
        [DataMember(EmitDefaultValue = false, Order = 1)]
        public string encKey;
        [DataMember(EmitDefaultValue = false, Order = 2)]
        public string encPasswordInfo;

        public ChangeUserPasswordRequestBody()
        {
        }

        public ChangeUserPasswordRequestBody(string systemId, string encKey, string encPasswordInfo)
        {
            this.systemId = systemId;
            this.encKey = encKey;
            this.encPasswordInfo = encPasswordInfo;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped = false)]
    public class ChangeUserPasswordResponse
    {

        [MessageBodyMemberAttribute(Name = "ChangeUserPasswordResponse", Namespace = "http://tempuri.org/", Order = 0)]
        public ChangeUserPasswordResponseBody Body;

        public ChangeUserPasswordResponse()
        {
        }

        public ChangeUserPasswordResponse(ChangeUserPasswordResponseBody Body)
        {
            this.Body = Body;
        }
    }
}
