/*
 * Issues and checks HMAC-signed JWTs for doctor users, using an external SOAP account service and
 * a local user store. Password logins encrypt the password with the account service's public RSA
 * key and send it with the configured SystemId. They then decode the JSON reply, RSA-decrypt the
 * returned account id, and find or create the local User before any token is built. Share links
 * and SSO parameters take separate paths to a token, and validation takes its own path. Every JWT
 * signed here and every check uses the same Secret, so that setting must stay the same between
 * issuing and validating.
 */
using System;
using System.Collections.Generic;
using MongoDB.Driver;
using DoctorServer.Models;
using DoctorServer.Utilities;
using MongoDB.Bson;
using System.IdentityModel.Tokens.Jwt;
using Microsoft.IdentityModel.Tokens;
using System.Text;
using DoctorServer.Controllers.Interface;
using AccountService;
using Microsoft.Extensions.Options;
using System.Diagnostics;
using Newtonsoft.Json;
using DoctorServer.Models.Authentications;
using log4net;
using System.Security.Claims;
using System.Linq;
using System.Threading.Tasks;

namespace DoctorServer.Controllers.Repository
{
    /// <summary>
    /// Implements ITokenRepository. None of the async methods here contains an await, so each runs
    /// synchronously on the caller's thread and returns an already-completed task.
    /// </summary>
    public class TokenRepository : ITokenRepository
    {
        private readonly DatabaseContext _context;
        private readonly IUsersRepository _usersRepository;
        /// <summary>
        /// Supplies MSAPublicKeyXML, PrivateKeyXML, SSOKeyPrivateKey, SystemId and Secret, each
        /// read through Value at the moment it is needed.
        /// </summary>
        private readonly IOptions<AppSettings> appSettings;
        /// <summary>
        /// Concrete SOAP client whose *Async methods carry the account checks below.
        /// </summary>
        private readonly AccountServiceSoapClient accountServiceSoapClient;
        private readonly IPatientRepository _patientRepository;
        private readonly IDoctorVisitRepository _doctorVisitRepository;
        /// <summary>
        /// Initialized once per repository instance; the property has no setter.
        /// </summary>
        public RequestProperties RequestProperties { get; } = new RequestProperties();

        public TokenRepository(IOptions<AppSettings> settings,
            IUsersRepository usersRepository,
            AccountServiceSoap _accountServiceSoap,
            IPatientRepository patientRepository,
            IDoctorVisitRepository doctorVisitRepository)
        {
            // Builds its own DatabaseContext from the settings rather than receiving one by
            // injection.
            _context = new DatabaseContext(settings);
            appSettings = settings;
            _usersRepository = usersRepository;
            // The cast throws InvalidCastException during construction if the container supplies
            // any AccountServiceSoap implementation other than AccountServiceSoapClient.
            accountServiceSoapClient = (AccountServiceSoapClient)_accountServiceSoap;
            _patientRepository = patientRepository;
            _doctorVisitRepository = doctorVisitRepository;
        }

        public async Task<Token> GetShareToken(string id)
        {
            ObjectId doctorById;
            // If id is not a valid ObjectId, TryParse leaves doctorById at its default value, and
            // the share lookup is still made with it.
            ObjectId.TryParse(id, out doctorById);
                var docVisit = _doctorVisitRepository.GetDoctorVisitShareByLink(doctorById);
            var now = DateTime.Now;
            // Midnight of the local current day, so a share whose ExpireDate falls anywhere within
            // today still passes the check below.
            DateTime today = new DateTime(now.Year, now.Month, now.Day);
            // A null ExpireDate makes the lifted >= comparison false, so such shares are refused
            // just like inactive ones, through the else branch.
            if (docVisit != null && docVisit.IsActive && docVisit.ExpireDate >= today)
            {
                // An in-memory User that is never saved. Its Id and MSAId are the sharing doctor's
                // id, so the JWT carries that doctor's id with the fixed username and the Doctor
                // role.
                var userFake = new User()
                {
                    Id = docVisit.DoctorId,
                    MSAId = docVisit.DoctorId,
                    Username = "shareable",
                    UserType = new List<Models.Utility.UserType>() { Models.Utility.UserType.Doctor }
                };
                if (userFake != null)
                {
                    // Stopwatch.GetTimestamp is a high-resolution tick count, not a wall-clock
                    // time, so Timestamp is not a date.
                    var timestamp = Stopwatch.GetTimestamp().ToString();
                    // Expiry is the start of the day after ExpireDate. A share ending on the 10th
                    // at 15:00 gets a token valid until 00:00 on the 11th, which matches the date
                    // check above.
                    var value = generateJwtToken(userFake, docVisit.ExpireDate.Value.Date.AddDays(1));
                    Token tokenModel = new Token()
                    {
                        Timestamp = timestamp,
                        Value = value,
                        FirstName = "",
                        LastName = "",
                        UserName = "shareable",
                        UserId = userFake.Id.ToString(),
                    };
                    return tokenModel;
                }
            }
            else
                return null;

            return null;
        }

        public async Task<Token> Login(LoginModel request)
        {
            string param = "";
            // The password is RSA-encrypted with the account service's public key. If that fails,
            // the InValidKey error code is thrown as the exception message.
            if (!Utilities.Utilities.RSAEncrypt(appSettings.Value.MSAPublicKeyXML, request.Password, out param))
            {
                throw new Exception(Constants.SecurityError.InValidKey.Code.ToString());
            }
            // Only the username sent to the account service is trimmed; the local lookup further
            // down uses request.UserName as given.
            var accountRequest = new
            {
                username = request.UserName.Trim(),
                password = param
            };
            Task<CheckUserAccountResponse> task;
            try
            {
                // The try covers serialization and starting the SOAP call. Exceptions here are
                // logged and replaced by an exception carrying the generic Error code.
                string serializeObject = JsonConvert.SerializeObject(accountRequest);
                task = accountServiceSoapClient.CheckUserAccountAsync(appSettings.Value.SystemId, serializeObject);
            }
            catch (Exception ex)
            {
                LogManager.GetLogger(typeof(TokenRepository)).Fatal(ex.Message);
                throw new Exception(Constants.SecurityError.Error.Code.ToString());
            }
            // Reading task.Result blocks until the SOAP reply arrives. The JSON string in the
            // reply body is then decoded into code, id, username and email.
            CheckUserAccountResultModel userModel = JsonConvert.DeserializeObject<CheckUserAccountResultModel>(task.Result.Body.CheckUserAccountResult);
            if (userModel.code != 0)
            {
                // Codes 1 to 3 become exceptions with readable messages; any other non-zero code
                // ends in a null result.
                if (userModel.code == 1)
                {
                    LogManager.GetLogger(typeof(TokenRepository)).Info("res = " + (-1));
                    throw new Exception("User or password not correct");
                }
                else if (userModel.code == 2)
                {
                    LogManager.GetLogger(typeof(TokenRepository)).Info("res = " + 2);
                    throw new Exception("Account not activated");
                }
                else if (userModel.code == 3)
                {
                    LogManager.GetLogger(typeof(TokenRepository)).Info("res = " + 3);
                    throw new Exception("Account has been locked");
                }
                // A zero digit is appended to the code before parsing, so code 5 is logged as 50.
                var res = Int32.Parse(userModel.code + "0");
                if (res == 0)
                {
                    LogManager.GetLogger(typeof(TokenRepository)).Info("res = " + (-111));
                    return null;
                }
                else
                {
                    LogManager.GetLogger(typeof(TokenRepository)).Info("res = " + res);
                    return null;
                }
            }
            // After a zero code, each failed step is logged with its own number and returns null:
            // 5 for an empty id, 6 for failed decryption, 7 for an id that is not an ObjectId.
            if (string.IsNullOrWhiteSpace(userModel.id.ToString()))
            {
                LogManager.GetLogger(typeof(TokenRepository)).Info("res = " + 5);
                return null;
            }
            string accIdStr;
            //decrypt id of account here
            if (!Utilities.Utilities.RSADecrypt(appSettings.Value.PrivateKeyXML, userModel.id.ToString(), out accIdStr))
            {
                LogManager.GetLogger(typeof(TokenRepository)).Info("res = " + 6);
                return null;
            }
            // The decrypted account id must parse as an ObjectId (24 hex digits) to be used as the
            // local user's key.
            ObjectId accId = ObjectId.Empty;

            if (!ObjectId.TryParse(accIdStr, out accId))
            {
                LogManager.GetLogger(typeof(TokenRepository)).Info("res = " + 7);
                return null;
            }
            // Local users are matched by username only. Login does not compare the stored Id with
            // accId, whereas LoginOnly does.
            User user = _usersRepository.GetUserByUserName(request.UserName);

            string userNameResulted = string.Empty;
            string emailResulted = string.Empty;
            userNameResulted = userModel.username;
            emailResulted = userModel.email;

            if (user == null)
            {
                LogManager.GetLogger(typeof(TokenRepository)).Info("vào acc null");

                // On first login the local User is created with Id and MSAId both set to the
                // account id, so TokenLogin's lookup by id finds it later. Doctor is the only user
                // type given.
                user = new User()
                {
                    Id = accId,
                    MSAId = accId,
                    Username = userNameResulted,
                    Email = emailResulted,
                    UserType = new List<Models.Utility.UserType>() { Models.Utility.UserType.Doctor }
                };
                // The result of AddUser is only logged. The token is issued for this object
                // whether or not the insert succeeded.
                bool addRes = _usersRepository.AddUser(user);
                LogManager.GetLogger(typeof(TokenRepository)).Info("vào acc null: add user " + addRes + "- " + accId + "-" + userNameResulted + "-" + emailResulted);
            }
            if (user != null)
            {
                LogManager.GetLogger(typeof(TokenRepository)).Info("vào acc khác null");
                var timestamp = Stopwatch.GetTimestamp().ToString();
                // No expiry is passed, so the 30-day default applies.
                var value = generateJwtToken(user);
                Token tokenModel = new Token()
                {
                    Timestamp = timestamp,
                    Value = value,
                    FirstName = user.FirstName,
                    LastName = user.LastName,
                    FullName = user.FullName,
                    UserName = user.Username,
                    UserId = user.Id.ToString(),
                    UserType = user.UserType.ToList(),
                    Avatar = user.ImageUrl
                };
                // The new token is appended to the user's Tokens list and persisted through
                // SaveToken, so the store keeps a record of each token issued by Login.
                if (user.Tokens == null)
                {
                    user.Tokens = new List<Token>();
                }
                user.Tokens.Add(tokenModel);
                _usersRepository.SaveToken(user);
                return tokenModel;
            }
            else
                return null;
        }

        /// <summary>
        /// Runs the same account-service check as Login, with three differences. It returns null
        /// instead of throwing for codes 1 to 3, issues no JWT, and saves no token.
        /// </summary>
        public async Task<Token> LoginOnly(LoginModel request)
        {
            string param = "";
            if (!Utilities.Utilities.RSAEncrypt(appSettings.Value.MSAPublicKeyXML, request.Password, out param))
            {
                // On encryption failure, the full public key XML is written to the error log.
                LogManager.GetLogger(typeof(TokenRepository)).Error("InValidKey: " + appSettings.Value.MSAPublicKeyXML);
                throw new Exception(Constants.SecurityError.InValidKey.Code.ToString());
            }
            var accountRequest = new
            {
                username = request.UserName.Trim(),
                password = param
            };
            Task<CheckUserAccountResponse> task;
            try
            {
                string serializeObject = JsonConvert.SerializeObject(accountRequest);
                // Logs the SystemId and the trimmed username, but not the encrypted password.
                LogManager.GetLogger(typeof(TokenRepository)).Info("SystemId: " + appSettings.Value.SystemId + " - " + accountRequest.username);
                task = accountServiceSoapClient.CheckUserAccountAsync(appSettings.Value.SystemId, serializeObject);
            }
            catch (Exception ex)
            {
                LogManager.GetLogger(typeof(TokenRepository)).Fatal(ex.Message);
                throw new Exception(Constants.SecurityError.Error.Code.ToString());
            }
            var text = task.Result.Body.CheckUserAccountResult;
            CheckUserAccountResultModel userModel = JsonConvert.DeserializeObject<CheckUserAccountResultModel>(text);
            // Logs the raw JSON reply together with the decoded code.
            LogManager.GetLogger(typeof(TokenRepository)).Info("code ret: " + userModel.code + " - " + text);
            if (userModel.code != 0)
            {
                if (userModel.code == 1)
                {
                    LogManager.GetLogger(typeof(TokenRepository)).Info("res = " + (-1));
                    return null;
                }
                else if (userModel.code == 2)
                {
                    LogManager.GetLogger(typeof(TokenRepository)).Info("res = " + 2);
                    return null;
                }
                else if (userModel.code == 3)
                {
                    LogManager.GetLogger(typeof(TokenRepository)).Info("res = " + 3);
                    return null;
                }
                var res = int.Parse(userModel.code + "0");
                if (res == 0)
                {
                    LogManager.GetLogger(typeof(TokenRepository)).Info("res = " + (-111));
                    return null;
                }
                else
                {
                    LogManager.GetLogger(typeof(TokenRepository)).Info("res = " + res);
                    return null;
                }
            }
            if (string.IsNullOrWhiteSpace(userModel.id.ToString()))
            {
                LogManager.GetLogger(typeof(TokenRepository)).Info("res = " + 5);
                return null;
            }
            string accIdStr;
            //decrypt id of account here
            if (!Utilities.Utilities.RSADecrypt(appSettings.Value.PrivateKeyXML, userModel.id.ToString(), out accIdStr))
            {
                LogManager.GetLogger(typeof(TokenRepository)).Info("res = " + 6);
                return null;
            }
            ObjectId accId = ObjectId.Empty;

            if (!ObjectId.TryParse(accIdStr, out accId))
            {
                LogManager.GetLogger(typeof(TokenRepository)).Info("res = " + 7);
                return null;
            }
            LogManager.GetLogger("LoginOnly - accIdStr: ").Info(accIdStr + " - request.UserName: " + request.UserName);
            User user = _usersRepository.GetUserByUserName(request.UserName);

            string userNameResulted = string.Empty;
            string emailResulted = string.Empty;
            userNameResulted = userModel.username;
            emailResulted = userModel.email;

            // Unlike Login, a username match under a different Id also creates a fresh User with
            // the account id. As a result, the returned UserId always equals the decrypted account
            // id.
            if (user == null || user.Id != accId)
            {
                LogManager.GetLogger(typeof(TokenRepository)).Info("vào acc null");

                user = new User()
                {
                    Id = accId,
                    MSAId = accId,
                    Username = userNameResulted,
                    Email = emailResulted,
                    UserType = new List<Models.Utility.UserType>() { Models.Utility.UserType.Doctor }
                };
                // AddUser is called even when a user with this username already exists under
                // another Id; its result is only logged.
                bool addRes = _usersRepository.AddUser(user);
                LogManager.GetLogger(typeof(TokenRepository)).Info("vào acc null: add user " + addRes + "- " + accId + "-" + userNameResulted + "-" + emailResulted);
            }
            if (user != null)
            {
                var timestamp = Stopwatch.GetTimestamp().ToString();
                // Only Timestamp, UserName and UserId are assigned; Value gets no JWT here.
                Token tokenModel = new Token()
                {
                    Timestamp = timestamp,
                    UserName = user.Username,
                    UserId = user.Id.ToString(),
                };
                return tokenModel;
            }
            else
                return null;
        }

        public async Task<bool> Logout(string token)
        {
            // Delegates entirely to the users repository; the result is whatever DeleteToken
            // reports.
            return _usersRepository.DeleteToken(token);
        }

        public async Task<Token> TokenLogin(string info1, string info2)
        {
            string userId = "";
            string expireDateStr = "";
            try
            {
                var prvKey = appSettings.Value.SSOKeyPrivateKey;
                // info1 and info2 carry the user id and the expiry time, both decrypted with
                // SSOKeyPrivateKey. Whatever the decryptions leave in userId and expireDateStr is
                // judged only by the parse steps that follow.
                Utilities.Utilities.RSADecryptNoSlash(prvKey, info1, out userId);
                Utilities.Utilities.RSADecryptNoSlash(prvKey, info2, out expireDateStr);

                DateTime expireDate;
                // The expiry string is parsed under the current culture and compared with local
                // time. An unparsable or past value ends the login with null.
                if (!DateTime.TryParse(expireDateStr, out expireDate) || expireDate < DateTime.Now)
                {
                    return null;
                }

                LogManager.GetLogger("TokenLogin id").Info(userId);
                // ObjectId.Parse throws on a malformed id. The catch below turns that, like any
                // other exception, into a logged null result.
                ObjectId userMongoId = ObjectId.Parse(userId);
                User user = _usersRepository.GetUserByUserId(userMongoId);

                if (user == null)
                {
                    return null;
                }

                // This token gets a fresh JWT with the default 30-day expiry. It has no Timestamp
                // and is not added to the user's saved Tokens.
                Token tokenModel = new Token();
                var value = generateJwtToken(user);
                tokenModel.UserType = user.UserType;
                tokenModel.UserId = user.Id.ToString();
                tokenModel.UserType = user.UserType;
                tokenModel.Value = value;
                tokenModel.FirstName = user.FirstName;
                tokenModel.LastName = user.LastName;
                tokenModel.FullName = user.FullName;
                tokenModel.UserName = user.Username;
                tokenModel.Avatar = user.ImageUrl;
                return tokenModel;
            }
            catch (Exception ex)
            {
                LogManager.GetLogger("TokenLogin").Fatal(ex);
                return null;
            }
        }

        public async Task<bool> Validate(string token)
        {
            try
            {
                // Only the signature (HMAC over the ASCII bytes of Secret) and the lifetime are
                // checked; issuer and audience are ignored. Nothing here looks at the tokens saved
                // by Login.
                var tokenHandler = new JwtSecurityTokenHandler();
                var key = Encoding.ASCII.GetBytes(appSettings.Value.Secret);
                SecurityToken securityToken;
                tokenHandler.ValidateToken(token, new TokenValidationParameters
                {
                    ValidateIssuerSigningKey = true,
                    IssuerSigningKey = new SymmetricSecurityKey(key),
                    ValidateIssuer = false,
                    ValidateAudience = false,
                    // set clock skew to zero so tokens expire exactly at token expiration time (instead of 5 minutes later)
                    ClockSkew = TimeSpan.Zero
                }, out securityToken);

                var jwtSecurityToken = (JwtSecurityToken)securityToken;
                return true;
            }
            catch 
            {
                // Any exception, such as a bad signature, an expired token or a malformed string,
                // yields false.
                return false;
            }
        }

        public async Task<bool> ExistEmailInMSA(string email)
        {
            try
            {
                // Returns true only when the account service answers code 0 for the email. Every
                // exception is caught by the outer catch and reported as false, so "not found" and
                // "service unreachable" look the same to callers.
                string param = "";
                // If encryption with MSAPublicKeyXML fails, the InValidKey exception thrown here
                // is caught by the outer catch, and the method returns false.
                if (!Utilities.Utilities.RSAEncrypt(appSettings.Value.MSAPublicKeyXML, "123456", out param))
                {
                    throw new Exception(Constants.SecurityError.InValidKey.Code.ToString());
                }
                string accountRequest = JsonConvert.SerializeObject(new
                {
                    email = email
                });
                Task<CheckUserAccountExistedResponse> task;
                try
                {
                    task = accountServiceSoapClient.CheckUserAccountExistedAsync(appSettings.Value.SystemId, accountRequest);
                }
                catch (Exception ex)
                {
                    LogManager.GetLogger(typeof(TokenRepository)).Fatal(ex.Message);
                    throw new Exception(Constants.SecurityError.Error.Code.ToString());
                }
                // The existence reply is decoded with the same result model as CheckUserAccount,
                // and only its code is read.
                CheckUserAccountResultModel userModel = JsonConvert.DeserializeObject<CheckUserAccountResultModel>(task.Result.Body.CheckUserAccountExistedResult);
                if (userModel.code == 0)
                {
                    return true;
                }
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Runs the same checks as Validate but returns the validated JwtSecurityToken, so callers
        /// can read its claims. Returns null on any failure.
        /// </summary>
        public JwtSecurityToken ValidateSharePrescription(string token)
        {
            try
            {
                var tokenHandler = new JwtSecurityTokenHandler();
                var key = Encoding.ASCII.GetBytes(appSettings.Value.Secret);
                SecurityToken securityToken;
                tokenHandler.ValidateToken(token, new TokenValidationParameters
                {
                    ValidateIssuerSigningKey = true,
                    IssuerSigningKey = new SymmetricSecurityKey(key),
                    ValidateIssuer = false,
                    ValidateAudience = false,
                    // set clock skew to zero so tokens expire exactly at token expiration time (instead of 5 minutes later)
                    ClockSkew = TimeSpan.Zero
                }, out securityToken);

                var jwtSecurityToken = (JwtSecurityToken)securityToken;
                return jwtSecurityToken;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Expires defaults to 30 days from local now; GetShareToken passes the share's end
        /// instead. The key bytes are the ASCII bytes of Secret, the same ones the validators use,
        /// so changing Secret invalidates every token already issued.
        /// </summary>
        private string generateJwtToken(User user, DateTime? expires = null)
        {
            var tokenHandler = new JwtSecurityTokenHandler();
            var key = Encoding.ASCII.GetBytes(appSettings.Value.Secret);

            // The roles claim holds all user types as one JSON array string, or an empty string
            // when the list is null or empty. It is a single claim, not one claim per role.
            var tokenDescriptor = new SecurityTokenDescriptor
            {
                Subject = new ClaimsIdentity(new[]
                {
                    new Claim("id", user.Id.ToString()),
                    new Claim("username", user.Username),
                    new Claim("roles", user.UserType != null && user.UserType.Count > 0  ? JsonConvert.SerializeObject(user.UserType) : "")
                }),
                Expires = expires ?? DateTime.Now.AddDays(30), // hết hạn sau 30 ngày, or when the share ends
                SigningCredentials = new SigningCredentials(
                    new SymmetricSecurityKey(key),
                    "http://www.w3.org/2001/04/xmldsig-more#hmac-sha256")
            };
            // CreateToken signs with HMAC-SHA256, selected by the xmldsig-more URI, and WriteToken
            // returns the compact header.payload.signature string.
            var token = tokenHandler.CreateToken(tokenDescriptor);
            return tokenHandler.WriteToken(token);
        }

        /// <summary>
        /// Copies only id and username into a Token and builds its claims through GetUserClaims.
        /// These use the WS-* nameidentifier and givenname claim types instead of id and username.
        /// </summary>
        private string generateJwtTokenSSO(User user)
        {
            var tokenHandler = new JwtSecurityTokenHandler();
            var key = Encoding.ASCII.GetBytes(appSettings.Value.Secret);
            Models.Token tokenModel = new Token()
            {
                UserId = user.Id.ToString(),
                UserName = user.Username,
            };
            var tokenDescriptor = new SecurityTokenDescriptor
            {
                Subject = new ClaimsIdentity(GetUserClaims(tokenModel)),
                Expires = DateTime.Now.AddDays(30), // hết hạn sau 30 ngày
                SigningCredentials = new SigningCredentials(
                    new SymmetricSecurityKey(key),
                    "http://www.w3.org/2001/04/xmldsig-more#hmac-sha256")
            };
            var token = tokenHandler.CreateToken(tokenDescriptor);
            return tokenHandler.WriteToken(token);
        }

        /// <summary>
        /// Maps UserId to the nameidentifier claim and UserName to the givenname claim. UserType
        /// becomes a JSON roles string, or an empty string when null or empty.
        /// </summary>
        private IEnumerable<Claim> GetUserClaims(Models.Token user)
        {
            var claims = new List<Claim>()
            {
                    new Claim("http://schemas.xmlsoap.org/ws/2005/05/identity/claims/nameidentifier", user.UserId),
                    new Claim("http://schemas.xmlsoap.org/ws/2005/05/identity/claims/givenname", user.UserName),
                    new Claim("roles", user.UserType != null && user.UserType.Count > 0 ? JsonConvert.SerializeObject(user.UserType) : "" )
            };
            return claims;
        }
    }
}
