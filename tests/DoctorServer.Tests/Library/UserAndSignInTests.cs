/*
 * Tests the user, rank, doctor and token repositories against a live MongoDB database named Users,
 * which the "stack" collection fixture provides. The constructor drops that database, and the
 * AddUser helper then stores accounts, so every test starts from known data. Tests check lookups,
 * user code generation, RSA key pairs and JWT issuing by asserting on what the repositories
 * return. The login test starts a Node account service script on a free loopback port, points the
 * settings at it, and always stops it in a finally block. The token tests change the settings
 * object in place before building a TokenRepository that reads it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Threading.Tasks;
using AccountService;
using DoctorServer.Controllers;
using DoctorServer.Controllers.Repository;
using DoctorServer.Models;
using DoctorServer.Models.Authentications;
using DoctorServer.Models.Request;
using DoctorServer.Models.Utility;
using MongoDB.Bson;
using MongoDB.Driver;
using Newtonsoft.Json;
using Xunit;

namespace DoctorServer.Tests.Library
{
    /// <summary>Users, doctors and sign-in, through the repositories as the web side creates them.</summary>
    [Collection("stack")]
    public class UserAndSignInTests
    {
        /// <summary>
        /// MongoDB database this class owns. The constructor drops it by this name, so no users,
        /// codes, ranks or tokens carry over between tests.
        /// </summary>
        private const string Database = "Users";
        /// <summary>
        /// Settings aimed at the Users database. The token tests set URL, key and secret fields on
        /// its Value before constructing the repositories that read them.
        /// </summary>
        private readonly Microsoft.Extensions.Options.IOptions<AppSettings> settings = Stack.Settings(Database);
        private readonly UsersRepository users;

        /// <summary>
        /// xUnit injects the shared Stack fixture through the collection. The body itself only uses
        /// Stack's static members.
        /// </summary>
        public UserAndSignInTests(Stack stack)
        {
            // User codes and user names are checked for uniqueness, so each test starts empty.
            new MongoClient(Stack.Mongo).DropDatabase(Database);
            // Created after the drop, so the repository works on an empty database.
            users = new UsersRepository(settings);
        }

        /// <summary>
        /// Stores a user with a fresh id and a single user type, and fails the test at once if
        /// AddUser returns false. The extra document lands in ExtraElements, which the sign-in test
        /// uses to keep a Password field outside the model.
        /// </summary>
        private User AddUser(string username, string email = null, string phone = null, UserType type = UserType.Doctor, BsonDocument extra = null)
        {
            var user = new User { Id = ObjectId.GenerateNewId(), Username = username, Email = email, PhoneNo = phone, UserType = new List<UserType> { type }, ExtraElements = extra };
            Assert.True(users.AddUser(user));
            return user;
        }

        [Fact]
        public void UsersRepository_stores_accounts_and_finds_them_by_name_email_type_and_ids()
        {
            var doctor = AddUser("Doctor.One", "one@example.org");
            var patient = AddUser("patient.two", "two@example.org", type: UserType.Patient);

            // User name lookup ignores case: "doctor.one" finds "Doctor.One".
            Assert.Equal(doctor.Id, users.GetUserByUserName("doctor.one").Id);
            Assert.Equal(doctor.Id, users.GetUserByEmail("ONE@example.org").Id);
            // GetUserByEmail also matches the user name, ignoring case: "Patient.Two" finds the
            // account stored as "patient.two".
            Assert.Equal(patient.Id, users.GetUserByEmail("Patient.Two").Id);
            Assert.Null(users.GetUserByUserName("nobody"));
            Assert.True(users.CheckEmailExisted("one@example.org"));
            Assert.False(users.CheckEmailExisted("ONE@example.org"));
            Assert.Equal(new[] { patient.Id }, users.GetAllByUserType(UserType.Patient).Select(u => u.Id));
            // Results follow the order of the id list ("patient, doctor"), and the unknown id in
            // the middle is skipped without error.
            Assert.Equal(new[] { patient.Id, doctor.Id }, users.GetAllForeachByIds(new List<ObjectId> { patient.Id, ObjectId.GenerateNewId(), doctor.Id }).Select(u => u.Id));
            // With the flag true and no id list, the text "one" finds the doctor. With the flag
            // false and a list holding only the patient's id, the next call finds nobody among
            // doctors.
            Assert.Equal(new[] { doctor.Id }, users.GetList("one", true, null, UserType.Doctor).Select(u => u.Id));
            Assert.Empty(users.GetList("one", false, new List<ObjectId> { patient.Id }, UserType.Doctor));
            var named = new User { Id = ObjectId.GenerateNewId(), Username = "u3", FullName = "Lê Thị Hoa", UserType = new List<UserType> { UserType.Doctor } };
            users.AddUser(named);
            Assert.Equal(new[] { named.Id }, users.GetList("hoa", true, null, UserType.Doctor).Select(u => u.Id));
        }

        [Fact]
        public void Forgot_password_code_is_found_by_code_and_deactivated_once_used()
        {
            // The code gets a fresh ObjectId suffix so it cannot clash with any other stored code.
            var code = new CodeForgotPassword { Id = ObjectId.GenerateNewId(), Code = "RST-" + ObjectId.GenerateNewId(), Email = "one@example.org", ExpiryDate = DateTime.Now.AddHours(1), Active = true };
            users.AddCodeForgotPassword(code);
            // A second active code, used to check that deactivating one code leaves the others
            // untouched.
            users.AddCodeForgotPassword(new CodeForgotPassword { Id = ObjectId.GenerateNewId(), Code = "other", Email = "x@example.org", Active = true });

            Assert.Equal(code.Id, users.GetCodeForgotPasswordByCode(code.Code).Id);
            Assert.True(users.GetCodeForgotPasswordByCode(code.Code).Active);
            // After UpdateCodeForgotPassword the same code reads back with Active false, so a used
            // reset code is switched off rather than deleted.
            users.UpdateCodeForgotPassword(code);
            Assert.False(users.GetCodeForgotPasswordByCode(code.Code).Active);
            Assert.True(users.GetCodeForgotPasswordByCode("other").Active);
            Assert.Null(users.GetCodeForgotPasswordByCode("unknown"));
        }

        [Fact]
        public void Account_checks_disable_and_password_sign_in_by_the_added_interface_members()
        {
            // The password lives as an extra "Password" BSON element. The second account, msa.doc,
            // has none.
            var local = AddUser("Local.Doc", phone: "0901234567", extra: new BsonDocument("Password", "s3cret"));
            AddUser("msa.doc");

            // Both the name and the phone checks trim their input. The name check also ignores
            // case, and an all-blank name counts as not existing.
            Assert.True(users.CheckUsernameExisted(" LOCAL.doc "));
            Assert.False(users.CheckUsernameExisted("  "));
            Assert.True(users.CheckPhoneExisted(" 0901234567"));
            Assert.False(users.CheckPhoneExisted("0900000000"));

            // Sign-in matches the user name ignoring case but the password exactly. An account
            // without a stored password never signs in, even with the right text.
            Assert.Equal(local.Id, users.GetAccountByUserLogin("local.doc", "s3cret").Id);
            Assert.Null(users.GetAccountByUserLogin("local.doc", "S3CRET"));
            Assert.Null(users.GetAccountByUserLogin("msa.doc", "s3cret"));

            // DisableUser returns the number of accounts changed: 1 here, with the status then
            // Inactive, and 0 for an unknown id.
            Assert.Equal(1, users.DisableUser(local.Id));
            Assert.Equal(AccountStatus.Inactive, users.GetUserByUserId(local.Id).AccountStatus);
            Assert.Equal(0, users.DisableUser(ObjectId.GenerateNewId()));
        }

        [Fact]
        public void User_codes_come_from_the_name_and_skip_codes_in_use()
        {
            // Trace: given name "An" + family initial N + middle initial V (diacritics dropped,
            // upper case) + year 1990 gives "ANNV1990".
            Assert.Equal("ANNV1990", users.GenerateUserCode("Nguyễn", "Văn", "An", 1990));
            users.AddUser(new User { Id = ObjectId.GenerateNewId(), Username = "an", Code = "ANNV1990" });
            // Once "ANNV1990" is stored as a user's Code, the generator appends 1 and returns
            // "ANNV19901".
            Assert.Equal("ANNV19901", users.GenerateUserCode("Nguyễn", "Văn", "An", 1990));
            // A year of 0 is left out: "Dũng" becomes DUNG, then the initials T and T, giving
            // "DUNGTT".
            Assert.Equal("DUNGTT", users.GenerateUserCode("Trần", "Thị", "Dũng", 0));
            // With no usable name parts at all, the generator falls back to "USER".
            Assert.Equal("USER", users.GenerateUserCode(null, " ", "", 0));

            // Random variant: last word AN + initials of the earlier words NV + birth date as
            // ddMMyy (120590) + four random digits.
            Assert.Matches("^ANNV120590[0-9]{4}$", users.GenerateUserCodeRandom("Nguyễn Văn An", new DateTime(1990, 5, 12)));
            // "đ" maps to D, so "đỗ đăng" gives DANG + D, then 010100 for 1 January 2000, then
            // four digits.
            Assert.Matches("^DANGD010100[0-9]{4}$", users.GenerateUserCodeRandom("đỗ đăng", new DateTime(2000, 1, 1)));
        }

        [Fact]
        public void Generated_RSA_pair_public_PEM_encrypts_what_the_private_XML_decrypts()
        {
            // The public key comes back as base64 SubjectPublicKeyInfo DER, with no PEM header
            // lines since FromBase64String reads it directly. The private key comes back as .NET
            // RSA XML.
            var pair = users.GenerateRSACryptor();
            using var publicKey = RSA.Create();
            publicKey.ImportSubjectPublicKeyInfo(Convert.FromBase64String(pair.PublicKeyPEM), out _);
            Assert.Equal(2048, publicKey.KeySize);
            // Encrypts a fixed text with the PKCS#1 v1.5 padding that RSADecrypt must accept.
            var cipher = Convert.ToBase64String(publicKey.Encrypt(System.Text.Encoding.UTF8.GetBytes("64b7f0c2a1b2c3d4e5f60718"), RSAEncryptionPadding.Pkcs1));

            Assert.True(Utilities.Utilities.RSADecrypt(pair.PrivateKeyXML, cipher, out var plain));
            Assert.Equal("64b7f0c2a1b2c3d4e5f60718", plain);
            // The private key of a different, newly generated pair cannot decrypt it. RSADecrypt
            // reports this by returning false rather than throwing.
            Assert.False(Utilities.Utilities.RSADecrypt(users.GenerateRSACryptor().PrivateKeyXML, cipher, out _));
        }

        [Fact]
        public void Doctor_and_rank_repositories_read_the_stored_account_doctor_and_ranks()
        {
            // The context writes ranks and the doctor document straight into their collections,
            // bypassing the repositories under test.
            var context = new DatabaseContext(settings);
            DoctorRank professor = new DoctorRank { Id = ObjectId.GenerateNewId(), Name = "GS.", Code = 1 }, master = new DoctorRank { Id = ObjectId.GenerateNewId(), Name = "ThS.", Code = 2 };
            context.DoctorRanks.InsertMany(new[] { professor, master });
            var account = AddUser("rank.doc");
            // The doctor document shares its id with the account, which is how the doctor
            // repository and UpdateUserInfo reach the same person.
            context.Doctors.InsertOne(new Doctor { Id = account.Id, FirstName = "Lê", LastName = "Bình", JoinedGroupIds = new List<ObjectId> { ObjectId.GenerateNewId() } });

            var ranks = new DoctorRankRepository(settings);
            // Two ranks are in the fresh database, so the list holds exactly two. An unknown id
            // returns null.
            Assert.Equal(2, ranks.GetDoctorRanks().Count);
            Assert.Equal("ThS.", ranks.GetDoctorRankById(master.Id).Name);
            Assert.Null(ranks.GetDoctorRankById(ObjectId.GenerateNewId()));

            // The rank chosen on the profile is stored with its name, which heads the full name.
            users.UpdateUserInfo(account.Id, new UserInfoRequest { FullName = "Lê Bình", DoctorRankId = master.Id.ToString() });
            var doctors = new DoctorRepository(settings);
            // GetDoctorById puts the stored rank name and a space before the full name.
            // GetDoctorModelById, on the next line, gives the bare name.
            Assert.Equal("ThS. Lê Bình", doctors.GetDoctorById(account.Id).GetFullName());
            Assert.Equal("Lê Bình", doctors.GetDoctorModelById(account.Id).GetFullName());
            Assert.Null(doctors.GetDoctorById(ObjectId.GenerateNewId()));
        }

        [Fact]
        public async Task Login_asks_the_account_service_and_issues_a_JWT_that_validates_and_logs_out()
        {
            using RSA serviceKey = RSA.Create(1024), appKey = RSA.Create(1024);
            // All three configured accounts share this id. Only doctor1 signs in, so only its id
            // is checked.
            var accountId = ObjectId.GenerateNewId().ToString();
            // Temporary JSON for the Node script: the service's full key pair, the application's
            // public key, and three accounts covering normal, not activated and locked sign-in.
            var config = Path.GetTempFileName();
            File.WriteAllText(config, JsonConvert.SerializeObject(new
            {
                privateKeyXML = serviceKey.ToXmlString(true),
                clientPublicKeyXML = appKey.ToXmlString(false),
                accounts = new[]
                {
                    new { username = "doctor1", password = "secret", id = accountId, email = "doctor1@example.org", active = true, locked = false },
                    new { username = "new1", password = "secret", id = accountId, email = "", active = false, locked = false },
                    new { username = "locked1", password = "secret", id = accountId, email = "", active = true, locked = true },
                }
            }));
            // The script is told this port. The listener picking it is already closed when node
            // starts.
            var port = FreePort();
            // Arguments are the script path, the port and the config path. Standard output is
            // redirected so it does not mix with the test output.
            using var service = Process.Start(new ProcessStartInfo("node", $"{Path.Combine(Stack.Root, "stubs", "AccountService", "account-service.js")} {port} {config}") { UseShellExecute = false, RedirectStandardOutput = true });
            try
            {
                // Blocks until the script accepts TCP connections on the port.
                Stack.WaitUntil(() => PortOpen(port), "the account service stand-in did not start");
                var s = settings.Value;
                s.AccountServiceUrl = $"http://127.0.0.1:{port}/AccountService.asmx";
                // The repository gets the service's public key and the application's private key,
                // the counterparts of the keys written into the config.
                s.MSAPublicKeyXML = serviceKey.ToXmlString(false);
                s.PrivateKeyXML = appKey.ToXmlString(true);
                s.SystemId = "doctor-server";
                // Signing secret for the JWTs that TokenRepository issues and Validate checks.
                s.Secret = "a-test-secret-of-more-than-32-bytes!";
                // Plain HTTP SOAP binding to the script's .asmx address.
                var client = new AccountServiceSoapClient(new BasicHttpBinding(), new EndpointAddress(s.AccountServiceUrl));
                var tokens = new TokenRepository(settings, users, client, new PatientRepository(settings), new DoctorVisitRepository(settings));

                // Surrounding spaces are trimmed: the issued token carries the name "doctor1" and
                // the service's account id.
                var token = await tokens.Login(new LoginModel { UserName = " doctor1 ", Password = "secret" });
                Assert.Equal(accountId, token.UserId);
                Assert.Equal("doctor1", token.UserName);
                Assert.True(await tokens.Validate(token.Value));
                Assert.Equal(accountId, tokens.ValidateSharePrescription(token.Value).Claims.First(c => c.Type == "id").Value);
                // After login the account is stored locally: the service id parsed into MSAId, the
                // email copied, and the issued token kept in Tokens.
                var stored = users.GetUserByUserName("doctor1");
                Assert.Equal((ObjectId.Parse(accountId), "doctor1@example.org"), (stored.MSAId, stored.Email));
                Assert.Equal(new[] { token.Value }, stored.Tokens.Select(t => t.Value));

                // Each failure arrives as a plain Exception whose message tells wrong password,
                // inactive account and locked account apart.
                foreach (var (name, password, message) in new[] { ("doctor1", "wrong", "User or password not correct"), ("new1", "secret", "Account not activated"), ("locked1", "secret", "Account has been locked") })
                    Assert.Equal(message, (await Assert.ThrowsAsync<Exception>(() => tokens.Login(new LoginModel { UserName = name, Password = password }))).Message);
                // ExistEmailInMSA asks the service, which knows only the addresses in the config
                // file.
                Assert.True(await tokens.ExistEmailInMSA("doctor1@example.org"));
                Assert.False(await tokens.ExistEmailInMSA("nobody@example.org"));

                // Logout removes the token from the stored user.
                Assert.True(await tokens.Logout(token.Value));
                Assert.Empty(users.GetUserByUserName("doctor1").Tokens);
                // Replacing the last two characters breaks the signature. Validate returns false
                // instead of throwing.
                Assert.False(await tokens.Validate(token.Value[..^2] + "xx"));
            }
            finally
            {
                // Runs even when an assertion fails, so the node process and the temporary file
                // never outlive the test.
                service.Kill();
                service.WaitForExit();
                File.Delete(config);
            }
        }

        [Fact]
        public async Task Share_token_is_issued_only_for_an_active_unexpired_share_link()
        {
            // Only the signing secret is needed here.
            settings.Value.Secret = "a-test-secret-of-more-than-32-bytes!";
            var visits = new DoctorVisitRepository(settings);
            // No SOAP client is passed; issuing a share token completes without one in this test.
            var tokens = new TokenRepository(settings, users, null, new PatientRepository(settings), visits);
            // The live link expires today and the other yesterday, so only the first is still
            // valid.
            DoctorVisit live = new DoctorVisit { Id = ObjectId.GenerateNewId(), DoctorId = ObjectId.GenerateNewId(), Type = DoctorVisitType.ShareLink, IsActive = true, ExpireDate = DateTime.Today },
                expired = new DoctorVisit { Id = ObjectId.GenerateNewId(), DoctorId = ObjectId.GenerateNewId(), Type = DoctorVisitType.ShareLink, IsActive = true, ExpireDate = DateTime.Today.AddDays(-1) };
            await visits.AddDoctorVisit(live);
            await visits.AddDoctorVisit(expired);

            // A share token is issued for the visit's doctor id under the fixed user name
            // "shareable".
            var token = await tokens.GetShareToken(live.Id.ToString());
            Assert.Equal((live.DoctorId.ToString(), "shareable"), (token.UserId, token.UserName));
            Assert.True(await tokens.Validate(token.Value));
            // the token ends with the share's last day, not 30 days on
            Assert.True(new System.IdentityModel.Tokens.Jwt.JwtSecurityTokenHandler().ReadJwtToken(token.Value).ValidTo <= DateTime.Today.AddDays(1).ToUniversalTime());
            // An expired share and an id that cannot be parsed both give null rather than an
            // exception.
            Assert.Null(await tokens.GetShareToken(expired.Id.ToString()));
            Assert.Null(await tokens.GetShareToken("not-an-id"));
        }

        /// <summary>
        /// Binding to port 0 makes the OS choose a free loopback port. It is read from the endpoint
        /// and then released for the script.
        /// </summary>
        private static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>
        /// True once a TCP connection succeeds. A SocketException means nothing is listening yet.
        /// </summary>
        private static bool PortOpen(int port)
        {
            try { using var c = new TcpClient("127.0.0.1", port); return true; }
            catch (SocketException) { return false; }
        }
    }
}
