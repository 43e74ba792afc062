/*
 * Gathers the server's shared fixed values: collection names, reference prefixes, lookup keys,
 * role and message-ID enums, webhook event names, error descriptors and RSA key text. Nothing here
 * runs logic, and other code reads these members by name, so changing a value changes what that
 * code looks up, stores or sends. Members declared const are copied into the code that uses them
 * at compile time. Members declared as static fields (strings, a Dictionary, ErrorInfo objects)
 * are read at run time, so any code in the process can reassign or change them.
 */
using System;
using System.Collections.Generic;
using DoctorServer.Models.Errors;

namespace DoctorServer.Utilities
{
    public class Constants
    {
        /// <summary>
        /// Maps a reminder lead time in minutes to its display label. For example, key 60 shows as
        /// one hour and key 1440 (24 × 60) as one day, while key 0 maps to the plain text "0". The
        /// Dictionary is a static, mutable field, so any caller that adds or removes an entry
        /// changes it for the whole process.
        /// </summary>
        static public Dictionary<int, string> ReminderBefore = new Dictionary<int, string>() { { 0, "0" }, {15, "15 phút" }, {30, "30 phút" }, {60 , "1 giờ"}, {120, "2 giờ"}, {1440, "1 ngày"} };
        /// <summary>
        /// As a const, this number is copied into each assembly that uses it at compile time, so
        /// those assemblies must be rebuilt to pick up a new value.
        /// </summary>
        public const int LogExtenTime = 60;
        //Roles lưu vào vai trò cho user
        public enum Role
        {
            /// <summary>
            /// Values start at 1, so default(Role), which is 0, matches no named member; an unset
            /// role reads as a bare number, not as Admin.
            /// </summary>
            Admin = 1,
            Doctor = 2,
            Patient = 3
        }
        /// <summary>
        /// These prefixes end in a slash so that appending an id forms a reference string, for
        /// example "Patient/" + "42" gives "Patient/42". They are static fields rather than const,
        /// so they cannot be used as case labels and any code can reassign them.
        /// </summary>
        public static class Reference
        {
            public static string PATIENT = "Patient/";
            public static string ENCOUNTER = "Encounter/";
            public static string PRACTITIONER = "Practitioner/";
            public static string DOCTOR = "Doctor/";
            public static string VISIT = "Vist/";
        }
        /// <summary>
        /// Inside Constants, this nested class hides System.Type, so code in this class that needs
        /// the framework type must write System.Type. Its PRACTITIONER is Reference.PRACTITIONER
        /// without the trailing slash.
        /// </summary>
        public static class Type
        {
            public static string PRACTITIONER = "Practitioner";
        }

        /// <summary>
        /// Names of stored collections. Code uses the string value, so changing a value sends reads
        /// and writes to a differently named collection, while renaming a constant changes only
        /// source code. All of them are const, so they can appear in switch case labels and are
        /// fixed into callers at build time.
        /// </summary>
        public class Collections
        {
            public const string USER = "User";
            public const string COUNTER = "Counter";
            public const string DOCTOR = "Doctor";
            public const string GROUP = "Group";
            public const string PERSONALGROUP = "PersonalGroup";
            public const string PERSON = "Person";
            public const string LOG = "Log";
            public const string MEDICAL_LOG = "MedicalLog";
            public const string ACCOUNT_TOKEN = "AccountToken";
            public const string INVITATION = "Invitation";
            public const string MEASURE = "Measure";
            public const string MEASURE_CUSTOM = "MeasureCustom";
            /// <summary>
            /// Unlike most values here, this one keeps an underscore, so the stored name is
            /// Measure_Group, not MeasureGroup.
            /// </summary>
            public const string MEASURE_GROUP = "Measure_Group";
            public const string VISIT = "Visit";
            public const string REMINDER = "Reminder";
            public const string WORK_REMINDE_RSAMPLE = "WorkReminderSample";
            public const string REMINDER_LOG = "ReminderLog";
            public const string CASE = "Case";
            public const string TAG = "Tag";
            public const string DISEASE = "Disease";
            public const string DISEASE_TYPE = "DiseaseType";
            public const string DISEASE_SUB_GROUP2 = "DiseaseSubGroup2";
            public const string DISEASE_SUB_GROUP1 = "DiseaseSubGroup1";
            public const string DISEASE_GROUP = "DiseaseGroup";
            public const string DISEASE_CHAPTER = "DiseaseChapter";
            public const string CARD = "Card";
            public const string CUSTOMER = "Customer";
            public const string TREATMENT = "Treatment";
            public const string TREATMENT_REPORT = "TreatmentReport";
            public const string GROUP_TREATMENT = "GroupTreatment";
            public const string GROUP_TREATMENT_REPORT = "GroupTreatmentReport";
            public const string DATA_CHANGED_LOG = "DataChangedLog";
            public const string GROUP_CONTROL = "GroupControl";
            public const string GROUP_FORM = "GroupForm";
            public const string FORM = "Form";
            /// <summary>
            /// FORMELEMENT and FORM_ELEMENT further down hold the same text, so both constants name
            /// one collection.
            /// </summary>
            public const string FORMELEMENT = "FormElement";
            public const string GROUP_REPORT = "GroupReport";
            public const string VISIT_REPORT_DATA = "VisitReportData";
            public const string VISIT_RECORD = "VisitRecord";
            public const string RECORD_FORMULA_RESULT = "RecordFormulaResult";
            public const string NOTIFICATION = "Notification";
            public const string BHYT_XML_Import = "BHYT_XML_Import";
            public const string BHYT_HS = "BHYT_HS";
            public const string GROUP_CATEGORY = "GroupCategory";
            public const string GROUP_TOKEN = "GroupToken";
            public const string FORM_CATEGORY = "FormCategory";
            public const string FORMULA = "Formula";
            public const string FORMULA_RESULT = "FormulaResult";
            public const string REPORT_DATA = "ReportData";  
            public const string OBSERVATION = "Observation";
            public const string OBSERVATIONDRAFT = "ObservationDraft";
            public const string OBSERVATIONTYPE = "ObservationType";
            public const string OTORDER = "OTOrder";
            public const string OT_RANGE_PROPERTY = "OTRangeProperty";
            public const string OBSERVATIONTYPEGROUP = "ObservationTypeGroup";
            public const string MEDICATION = "Medication";
            public const string MEDICATIONGROUP = "MedicationGroup";
            public const string MEDICATIONREQUEST = "MedicationRequest";
            public const string DIAGNOSTICREPORT = "DiagnosticReport";
            public const string CLINICALINFO = "ClinicalInfo";
            public const string SUBCLINICALODER = "SubClinicalOrder";
            public const string SUBCLINICALODERGROUP = "SubClinicalOrderGroup";
            public const string SUBCLINICALODERFREQUENCYUSE = "SubClinicalOrderFrequencyUse";
            public const string DPCODEABLECONCEPT = "DPCodeableConcept";
            /// <summary>
            /// Here and at SUB_CLINICAL_VISIT_RESULT, MASTER_NOTE and CODEFORGETPASSWORD, the value
            /// differs from the constant's name, so search by value when matching a stored
            /// collection name.
            /// </summary>
            public const string LOINCCODE = "Loinc";
            public const string COMMONINFO = "CommonInfo";
            public const string DOCTORVISIT = "DoctorVisit";
            public const string GROUPMEMBER = "GroupMember";
            public const string PATIENT = "Patient";
            public const string DPFORM = "DPForm";
            /// <summary>
            /// ROS is "Ros" but ROS_CATEGORY is "ROSCategory"; the casing differs, and default
            /// string comparison is case-sensitive.
            /// </summary>
            public const string ROS = "Ros";
            public const string ROS_CATEGORY = "ROSCategory";
            public const string SUB_CLINICAL_VISIT = "SubClinicalVisit";
            public const string SUB_CLINICAL_VISIT_RESULT = "SubClinicalResult";
            public const string RECORD = "Record";
            public const string CHAT_MESSAGE = "ChatMessage";
            public const string CHAT_MESSAGE_IMAGE = "ChatMessageImage";
            public const string MASTER_NOTE = "VisitMasterNote";
            public const string MASTER_NOTE_IMAGE = "VisitMasterNoteImage";
            public const string CONVERSATION = "Conversation";
            public const string CONVERSATION_CHANNEL = "ConversationChannel";
            public const string USER_CONVERSATION = "UserConversation";
            public const string CUSTOMCOLUMN_GRID = "CustomColumnGrid";
            public const string DEFAULTCOLUMN_GRID = "DefaulGridColumn";
            public const string FORM_ELEMENT = "FormElement";
            public const string FAMILY_HISTORY = "FamilyHistory";
            public const string PRESCRIPTION = "Prescription";
            public const string PRESCRIPTION_SAMPLE = "PrescriptionSample";
            public const string CODEFORGETPASSWORD = "CodeForgotPassword";
            public const string NEWSCATEGORY = "NewsCategory";
            public const string NEWS = "News";
            public const string MEDICAL_APPOINTMENT = "MedicalAppointment";
            public const string APPOINTMENT_LOG = "AppointmentLog";
            public const string VISIT_LOG = "VisitLog";
            public const string ROLE = "Role";
            public const string USER_ROLE = "UserRole";
            public const string GROUP_USER = "GroupUser";
            public const string GROUP_USER_ROLE = "GroupUserRole";
            public const string USER_GROUP = "UserGroup";
            public const string SYSTEM_CODE = "SystemCode";
            public const string VIDEO_CONFERENCE = "VideoConference";
            public const string TREATMENT_PATIENT_GROUP = "TreatmentPatientGroup";
            public const string RECEIVING_PATIENT_COVID19 = "ReceivingPatientCovid19";
            public const string FIRST_RECORD_COVID19 = "FirstRecordCovid19";
            public const string SENDEMAILFORPATIENT = "SendEmailForPatient";
            public const string DOCTORRANK = "DoctorRank";
            public const string PATIENT_FAMILY_MEMBER = "PatientFamilyMember";
            public const string PATIENT_FAMILY_FORDOCTOR = "PatientFamilyForDoctor";
            public const string ZALO_FOLLOW = "ZaloFollow";
            public const string ROOM_PATIENT = "RoomPatient";
            public const string REPORT_COVID_PATIENT = "ReportCovidPatient";
            public const string GROUP_API_TOKEN = "GroupApiToken";
            public const string GROUP_WEB_HOOK = "GroupWebhook";
            public const string TREATMENT_PROCESS = "TreatmentProcess";
            public const string TREATMENT_PROCESS_PATIENT = "TreatmentProcessPatient";
            public const string TREATMENT_PROCESS_REMINDER_HISTORY = "TreatmentProcessReminderHistory";
            
            public const string GROUP_WEBHOOK_TRIGGER = "GroupWebhookTrigger";
            public const string GROUP_WEBHOOK_HISTORY = "GroupWebhookHistory";
            public const string MEDICAL_ORDER = "MedicalOrder";
            public const string MEDICAL_ORDER_VISIT = "MedicalOrderVisit";
            public const string EXAMINATION_SERVICE = "ExaminationService";
            public const string PROVINCE = "Province";
            public const string DISTRICT = "District";
            public const string WARD = "Ward";
            public const string WAITING_PAGE_CONFIG = "WaitingPageConfig";
            public const string CRITERIA = "Criteria";
            public const string CDSRULE = "CDSRule";
            public const string MODALITY = "Modality";

            public const string DATA_ACCESS_GROUP = "DataAccessGroup";
            public const string SCHEDULED_EVENT = "ScheduledEvent";
        }

        /// <summary>
        /// Each constant is only an English label for its key text. Code that compares keys sees
        /// only the value string, so the spelling and case of each value must stay exactly as
        /// written.
        /// </summary>
        public class VisitKey
        {
            public const string PatientName = "TenBenhNhan";
            public const string PatientAddress = "DiaChiBenhNhan";
            public const string PatientAge = "TuoiBenhNhan";
            public const string PatientYOB = "NamSinhBenhNhan";
            public const string PatientEmail = "EmailBenhNhan";
            public const string PatientPhoneNo = "SDTBenhNhan";
            public const string PatientCode = "MaBenhNhan";
            public const string DoctorName = "TenBacSy";
            public const string DoctorEmail = "EmailBacSy";
            public const string DoctorPhoneNo = "SDTBacSy";
            public const string Symptom = "TrieuChung";
            public const string DiseaseName = "BenhChanDoan";
            public const string Diagnose = "ChanDoan";
            public const string TreatmentName = "ChiDinhDieuTri";
            public const string VisitDate = "NgayKham";
            public const string TreatmentResult = "KetLuanDieuTri";
        }

        /// <summary>
        /// RSA keys held as text. The XML members follow the RSAKeyValue layout that .NET's
        /// RSA.FromXmlString reads, with base64 Modulus and Exponent elements. PublicKeyPEM holds
        /// only a base64 body without BEGIN and END lines, so it must be wrapped in those lines or
        /// base64-decoded before a PEM or DER reader accepts it.
        /// </summary>
        public class MSARSAInfo
        {
            public const string PrivateKeyXML = "<RSA_PRIVATE_KEY_XML_PLACEHOLDER>";
            public const string PublicKeyXML = "<RSAKeyValue><Modulus>v0HYfW4XfVBv5kImZlOskqUESkIt1Jf3vQIpPl6ESK6p6ENJMaYAUGWPV2M7oDUc4pqDKm8/fz8veI9Ng1tNCQ==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
            public const string PublicKeyPEM = "MIFeMA0GCSqGSIb3DQEBAQUAA4FMADCBSAKBQL9B2H1uF31Qb+ZCJmZTrJKlBEpCLdSX970CKT5ehEiuqehDSTGmAFBlj1djO6A1HOKagypvP38/L3iPTYNbTQkCAwEAAQ==";
            /// <summary>
            /// This key's modulus text differs from PublicKeyXML's, so the two members are separate
            /// keys and cannot stand in for each other.
            /// </summary>
            public const string MSAPublicKeyXML = "<RSAKeyValue><Modulus>m/1G7r7OpBK5Xbsog25GXpP4Ypi99NAao0xCOOUz+hz8fZGtmWVwg13ohEa0UaeKRRyi4rO+HT/eSAy5FUUipQ==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
        }
        /// <summary>
        /// Numeric webhook message IDs, numbered 1000 to 1021 with no gaps. Each member's name
        /// equals a WebhookEvents string, so WebhookMessageID.SyncLog.ToString() gives "SyncLog",
        /// the same text as WebhookEvents.SyncLog. Changing a number changes the value every use of
        /// that member carries; the next unused number is 1022.
        /// </summary>
        public enum WebhookMessageID
        {
            PacsOrderCreated = 1000,
            LisOrderCreated = 1001,
            MedicationCreated = 1002,
            PacsOrderCancelled = 1003,
            UpdateVisitConclusion = 1004,
            SyncLog = 1005,
            HISOrderCancelled = 1006,
            HISOrderInfo = 1007,
            UpdateVisit = 1008,
            UpdatePatient = 1009,
            UpdateSubclinicalStatus = 1010,
            UpdatePatientVisitHL7 = 1011,
            CreatePrescriptionHL7 = 1012,
            /// <summary>
            /// This member is out of numeric order: it is 1013, after CreatePrescriptionHL7 at
            /// 1012, while its counterpart LisOrderCreated is 1001.
            /// </summary>
            LisOrderCancelled = 1013,
            UpdateVisitClinicalInfo = 1014,
            UpdateVisitDisease = 1015,
            UpdateVisitDiagnoseInit = 1016,
            UpdateVisitDiagnoseInit2Pacs = 1017,
            UpdatePatientToLIS = 1018,
            UpdateVisitVitalSign = 1019,
            UpdateDoctorInfoHIS = 1020,
            UpdateSubClinicalResult2Pacs = 1021
            
        }
        /// <summary>
        /// The 2000 range keeps these values apart from WebhookMessageID's 1000 to 1021 when both
        /// enums are cast to int.
        /// </summary>
        public enum PubSubMessageID
        {
            OnAutoAddTreatmentPatient = 2000,
            OnAutoAddUserAccountPatient = 2001
        }

        /// <summary>
        /// String event names. Twenty-two of them match WebhookMessageID members one for one.
        /// OnAutoAddUserAccountPatient instead matches a PubSubMessageID member, and
        /// OnAutoAddTreatmentPatient has no string here.
        /// </summary>
        public class WebhookEvents
        {
            public const string PacsOrderCreated = "PacsOrderCreated";
            public const string LisOrderCreated = "LisOrderCreated";
            public const string MedicationCreated = "MedicationCreated";
            public const string PacsOrderCancelled = "PacsOrderCancelled";
            public const string LisOrderCancelled = "LisOrderCancelled";
            public const string HISOrderCancelled = "HISOrderCancelled";
            public const string HISOrderInfo = "HISOrderInfo";
            public const string UpdateVisitConclusion = "UpdateVisitConclusion";
            public const string SyncLog = "SyncLog";
            public const string UpdateVisit = "UpdateVisit";
            public const string UpdatePatient = "UpdatePatient";
            public const string UpdateSubclinicalStatus = "UpdateSubclinicalStatus";
            public const string UpdatePatientVisitHL7 = "UpdatePatientVisitHL7";
            public const string CreatePrescriptionHL7 = "CreatePrescriptionHL7";
            public const string UpdateVisitClinicalInfo = "UpdateVisitClinicalInfo";
            public const string UpdateVisitDisease = "UpdateVisitDisease";
            public const string UpdateVisitDiagnoseInit = "UpdateVisitDiagnoseInit";
            public const string UpdateVisitDiagnoseInit2Pacs = "UpdateVisitDiagnoseInit2Pacs";
            public const string UpdatePatientToLIS = "UpdatePatientToLIS";
            public const string UpdateVisitVitalSign = "UpdateVisitVitalSign";
            public const string UpdateDoctorInfoHIS = "UpdateDoctorInfoHIS";
            public const string UpdateSubClinicalResult2Pacs = "UpdateSubClinicalResult2Pacs";
            public const string OnAutoAddUserAccountPatient = "OnAutoAddUserAccountPatient";
        }

        /// <summary>
        /// Sign-in failures. TokenRepository throws an Exception whose message is the Code as text,
        /// so InValidKey gives "1" and Error gives "2".
        /// </summary>
        public static class SecurityError
        {
            public static ErrorInfo InValidKey = new ErrorInfo(1, "Invalid key");
            public static ErrorInfo Error = new ErrorInfo(2, "Error");
        }

        /// <summary>
        /// Plain text markers kept as static fields rather than const, so they can be reassigned at
        /// run time and cannot appear as case labels.
        /// </summary>
        public static class ReturnErrorsString
        {
            public static string NOT_FOUND = "NOT EXIST";
            public static string EXCEPTION = "Throw Exception";
        }

        /// <summary>
        /// Each value equals its own field name, for example DEL_ANYWAY holds "DEL_ANYWAY", so
        /// nameof on a field yields the same text as the field itself.
        /// </summary>
        public static class SYSTEM_ACTION
        {
            public static string DEL_ANYWAY = "DEL_ANYWAY";
            public static string DEL_FROM_HIS = "DEL_FROM_HIS";
            public static string AUTO = "AUTO";
        }
        /// <summary>
        /// Codes in the style of HL7 order status values: IP in process, SC scheduled, A some
        /// results available, CM completed, CA cancelled, ER error. They are static fields, not
        /// const.
        /// </summary>
        public class SubclinicalVisitHL7Status
        {
            public static string IP = "IP";
            public static string SC = "SC";
            public static string A = "A";
            public static string CM = "CM";
            public static string CA = "CA";
            public static string ER = "ER";
        }
        /// <summary>
        /// This constant is declared directly on Constants rather than in a nested class, so
        /// callers write Constants.APIHL7_KEYNAME; as a const, its text is fixed into callers at
        /// build time.
        /// </summary>
        public const string APIHL7_KEYNAME = "ApiKey";
    }
}
