/*
 * Holds a flat set of application settings as public read-write properties, covering database and
 * cache connections, keys and secrets, service addresses, notification, sign-in, printing and
 * various numeric and boolean switches. The class has no constructor, validation or logic, so any
 * reader gets whatever values were assigned, and an unassigned property keeps its type's default.
 * Every property can be replaced at any time through its public setter, so readers see the latest
 * value written.
 */
namespace DoctorServer.Controllers
{
    /// <summary>
    /// A reference type with only auto-properties; every string member starts as null until
    /// something sets it, so callers must handle a missing setting themselves.
    /// </summary>
    public class AppSettings
    {
        public string MongoConnectionString { get; set; }
        public string MongoDatabase { get; set; }
        public string Secret { get; set; }
        public string SystemId { get; set; }
        /// <summary>
        /// Key material is kept as raw strings; this class does not parse or check the XML.
        /// </summary>
        public string PrivateKeyXML { get; set; }
        public string MSAPublicKeyXML { get; set; }
        public string MSALoginPage { get; set; }
        public string MSALogoutPage { get; set; }
        public string AccountServiceUrl { get; set; }
        public string MediaServerUrl { get; set; }
        public string MediaServerPath { get; set; }
        public string HL7APIURL { get; set; }
        /// <summary>
        /// Integer settings default to 0 when not assigned, and nothing here enforces a range or
        /// sign.
        /// </summary>
        public int SearchFullTextScore { get; set; }
        public int SearchPatientTextScore { get; set; }
        public string SMTPEmail { get; set; }
        public string SMTPPassword { get; set; }
        public string FireBaseServerKey { get; set; }
        public string FireBaseSenderId { get; set; }
        public string FireBaseNotificationsUrl { get; set; }
        public string FireBaseRealTimeDB { get; set; }
        public int InvitationExpireRemainDay { get; set; }
        public string SystemDomain { get; set; }
        public string ApplicationName { get; set; }
        public string PatientPortalDomain { get; set; }
        public int UserActiveExpireDate { get; set; }
        public int CodePatientActiveExpireDate { get; set; }
        public string PACSRESTfulUrl { get; set; }
        public string PACSModality { get; set; }
        /// <summary>
        /// Boolean settings default to false when not assigned, so each switch is off unless set.
        /// </summary>
        public bool PMRHISHASConnect { get; set; }
        public int VideoReminderMinutesBeforeStart { get; set; }
        public string DefaultReasonCovid { get; set; }
        public string GroupCovid19DefaultId { get; set; }
        public string DoctorCovid19DefaultId { get; set; }
        public string FormCovidId { get; set; }
        public bool AutoAddRecordVisitCovid19 { get; set; }
        public string ProcesePdfFile { get; set; }
        public string PDFFolderPath { get; set; }
        public bool ActiveUserPatientViaLink { get; set; }
        public string LinkActiveAccountPatient { get; set; }
        /// <summary>
        /// Held as a single string, with no parsing or splitting in this class.
        /// </summary>
        public string DiseaseRange { get; set; }
        public string OA_APPID { get; set; }
        public string OA_SECRET_KEY { get; set; }
        public string OA_ACCESS_TOKEN { get; set; }
        public string OA_Syntax { get; set; }
        public string ROS { get; set; }
        public string ROSCategoryId { get; set; }
        public string HL7ApiKey { get; set; }
        public string RedisConnectionString { get; set; }
        public string RedisChannelString { get; set; }
        public string P8KeyId { get; set; }
        public string P8NotificationsUrl { get; set; }
        public string P8TeamId { get; set; }
        public string P8BundleIdDP { get; set; }
        public string P8BundleIdPP { get; set; }
        public string P8File { get; set; }
        public string RedisChannelAutoAddTreatmentPatient { get; set; }
        /// <summary>
        /// A plain string; nothing here checks that the path exists or ends with a separator.
        /// </summary>
        public string ContentRootPath { get; set; }
        public string SSOLoginPath { get; set; }
        public string SSOLogoutPath { get; set; }
        public string SSOKeyPublicKey { get; set; }
        public string SSOKeyPrivateKey { get; set; }
        public string SSOHISPublicKey { get; set; }
        public string SSODPPublicKey { get; set; }
        public string PrintTemplateFolder { get; set; }

        public string PrintLaboratoryResult { get; set; }
        public string PrintSubclinicalOrderTemplate { get; set; }
        public string ROSId { get; set; }
        public string PostListInvoiceUrl { get; set; }
        public string HisDuocApiUrl { get; set; }
    }
}
