/*
 * Wraps one MongoDB database behind a single object: a constructor builds a client from a
 * connection string and selects a database, and every property and helper afterwards works through
 * that one database handle. Each collection property pairs a model type with a fixed collection
 * name and asks the driver for a handle on every read, so no collection state is cached here. The
 * generic helpers take the collection name as an argument instead, while the aggregation helper
 * derives it from the document type's class name. That makes the collection-name strings, not the
 * property names, the link between model types and stored data.
 */
using DoctorServer.Models;
using Microsoft.Extensions.Options;
using MongoDB.Bson;
using MongoDB.Driver;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DoctorServer.Controllers
{
    public class DatabaseContext
    {
        /// <summary>
        /// Same client instance that produced _database, so work done through it and through the
        /// collection properties shares that client's connection pool.
        /// </summary>
        public readonly MongoClient _client;
        private readonly IMongoDatabase _database;
        /// <summary>
        /// Reads the connection string and database name from the bound AppSettings once, at
        /// construction; later changes to the options do not reach this instance. Building the
        /// client does not contact the server, so a malformed connection string fails here but an
        /// unreachable server only shows up on the first operation.
        /// </summary>
        public DatabaseContext(IOptions<AppSettings> settings)
        {
            var client = new MongoClient(settings.Value.MongoConnectionString);
            if (client != null)
            {
                _client = client;
                // GetDatabase only returns a handle; MongoDB creates the database itself on its
                // first write, so a misspelled name silently points at a new, empty database.
                _database = client.GetDatabase(settings.Value.MongoDatabase);
            }
        }
        /// <summary>
        /// Same setup as the options constructor, taking the two values as plain strings so the
        /// context can be built without an options wrapper.
        /// </summary>
        public DatabaseContext(string MongoConnectionString, string MongoDatabase)
        {
            var client = new MongoClient(MongoConnectionString);
            if (client != null)
            {
                _client = client;
                _database = client.GetDatabase(MongoDatabase);
            }
        }
        /// <summary>
        /// Every property below calls GetCollection on each read and returns a lightweight handle
        /// rather than a cached one. The string argument is the stored collection name: renaming a
        /// property is harmless, but changing a string points that property at a different,
        /// possibly empty, collection.
        /// </summary>
        public IMongoCollection<Note> Notes => _database.GetCollection<Note>("Note");
        public IMongoCollection<Reminder> Reminders => _database.GetCollection<Reminder>("Reminder");
        public IMongoCollection<WorkReminderSample> WorkReminderSamples => _database.GetCollection<WorkReminderSample>("WorkReminderSample");
        public IMongoCollection<ReminderLog> ReminderLogs => _database.GetCollection<ReminderLog>("ReminderLog");

        public IMongoCollection<CommonInfo> CommonInfos => _database.GetCollection<CommonInfo>("CommonInfo");
        public IMongoCollection<User> Users => _database.GetCollection<User>("User");
        /// <summary>
        /// Collection names are case-sensitive, so "Ros" is not the same collection as one named
        /// after the ROS class; Aggregate&lt;ROS&gt;() would open "ROS" and find nothing stored
        /// here.
        /// </summary>
        public IMongoCollection<ROS> Ross => _database.GetCollection<ROS>("Ros");
        public IMongoCollection<Modality> Modalities => _database.GetCollection<Modality>("Modality");
        public IMongoCollection<Patient> Patients => _database.GetCollection<Patient>("Patient");
        public IMongoCollection<FamilyHistory> FamilyHistories => _database.GetCollection<FamilyHistory>("FamilyHistory");
        public IMongoCollection<Visit> Visits => _database.GetCollection<Visit>("Visit");
        public IMongoCollection<DoctorVisit> DoctorVisits => _database.GetCollection<DoctorVisit>("DoctorVisit");
        public IMongoCollection<Group> Groups => _database.GetCollection<Group>("Group");
        public IMongoCollection<GroupMember> GroupMembers => _database.GetCollection<GroupMember>("GroupMember");
        public IMongoCollection<Invitation> Invitations => _database.GetCollection<Invitation>("Invitation");
        public IMongoCollection<GroupCategory> GroupCategorys => _database.GetCollection<GroupCategory>("GroupCategory");
        /// <summary>
        /// Documents of class HisObservation live in "Observation", and drafts in
        /// "ObservationDraft", so Aggregate&lt;HisObservation&gt;() or
        /// Aggregate&lt;HisObservationDraft&gt;() would not reach them.
        /// </summary>
        public IMongoCollection<HisObservation> Observations => _database.GetCollection<HisObservation>("Observation");
        public IMongoCollection<HisObservationDraft> ObservationDraft => _database.GetCollection<HisObservationDraft>("ObservationDraft");
        public IMongoCollection<ObservationType> ObservationTypes => _database.GetCollection<ObservationType>("ObservationType");
        public IMongoCollection<ObservationTypeGroup> ObservationTypeGroups => _database.GetCollection<ObservationTypeGroup>("ObservationTypeGroup");
        public IMongoCollection<OTRangeProperty> OTRangeProperties => _database.GetCollection<OTRangeProperty>("OTRangeProperty");
        public IMongoCollection<SubClinicalOrder> SubClinicalOrders => _database.GetCollection<SubClinicalOrder>("SubClinicalOrder");
        public IMongoCollection<SubClinicalOrderGroup> SubClinicalOrderGroups => _database.GetCollection<SubClinicalOrderGroup>("SubClinicalOrderGroup");
        public IMongoCollection<SubClinicalOrderFrequencyUse> SubClinicalOrderFrequencyUses => _database.GetCollection<SubClinicalOrderFrequencyUse>("SubClinicalOrderFrequencyUse");
        public IMongoCollection<ROSCategory> ROSCategorys => _database.GetCollection<ROSCategory>("ROSCategory");
        public IMongoCollection<DPForm> DPForms => _database.GetCollection<DPForm>("DPForm");
        public IMongoCollection<SubClinicalVisit> SubClinicalVisits => _database.GetCollection<SubClinicalVisit>("SubClinicalVisit");
        public IMongoCollection<Record> Records => _database.GetCollection<Record>("Record");

        public IMongoCollection<Doctor> Doctors => _database.GetCollection<Doctor>("Doctor");
        public IMongoCollection<Medication> Medications => _database.GetCollection<Medication>("Medication");
        public IMongoCollection<MedicationGroup> MedicationGroups => _database.GetCollection<MedicationGroup>("MedicationGroup");
        public IMongoCollection<VisitMasterNote> VisitMasterNotes => _database.GetCollection<VisitMasterNote>("VisitMasterNote");
        public IMongoCollection<VisitMasterNoteImage> VisitMasterNoteImages => _database.GetCollection<VisitMasterNoteImage>("VisitMasterNoteImage");



        /// <summary>
        /// Stored under "ChatMessageImage" rather than the class name; use this property, not
        /// Aggregate&lt;ChatImage&gt;(), which would open a collection named "ChatImage".
        /// </summary>
        public IMongoCollection<ChatImage> ChatImages => _database.GetCollection<ChatImage>("ChatMessageImage");

        public IMongoCollection<ChatMessage> ChatMessages => _database.GetCollection<ChatMessage>("ChatMessage");

        public IMongoCollection<FormElement> FormElements => _database.GetCollection<FormElement>("FormElement");
        public IMongoCollection<Formula> Formulas => _database.GetCollection<Formula>("Formula");

        public IMongoCollection<Conversation> Conversations => _database.GetCollection<Conversation>("Conversation");
        public IMongoCollection<ConversationChannel> ConversationChannels => _database.GetCollection<ConversationChannel>("ConversationChannel");
        /// <summary>
        /// Type is UserConversations but the collection is the singular "UserConversation".
        /// </summary>
        public IMongoCollection<UserConversations> UserConversations => _database.GetCollection<UserConversations>("UserConversation");
        public IMongoCollection<CustomColumnGrid> CustomColumnGrids => _database.GetCollection<CustomColumnGrid>("CustomColumnGrid");

        public IMongoCollection<DefaulGridColumn> DefaulGridColumns => _database.GetCollection<DefaulGridColumn>("DefaulGridColumn");

        public IMongoCollection<Disease> Diseases => _database.GetCollection<Disease>("Disease");

        public IMongoCollection<Notification> Notifications => _database.GetCollection<Notification>("Notification");

        /// <summary>
        /// Builds find, projection and sort into one query that runs when ToListAsync is awaited.
        /// Because the projection is read back as T, members excluded by Fields keep their default
        /// values in the returned objects. ConfigureAwait(false) lets the continuation resume on
        /// any thread instead of a captured context.
        /// </summary>
        public async Task<List<T>> GetListObjectByQueryAsync<T>(FilterDefinition<T> filter, ProjectionDefinition<T> Fields, SortDefinition<T> SortBys, string CollectionName)
        {
            var collection = _database.GetCollection<T>(CollectionName).Find<T>(filter).Project<T>(Fields).Sort(SortBys);
            return await collection.ToListAsync().ConfigureAwait(false);
        }
        /// <summary>
        /// Loads every matching document into memory in whatever order the server returns them,
        /// with no sort or limit; the list is empty when nothing matches.
        /// </summary>
        public List<T> GetListObjectByQuery<T>(FilterDefinition<T> QC, string CollectionName)
        {
            var collection = _database.GetCollection<T>(CollectionName).Find(QC).ToList();
            return collection;
        }
        /// <summary>
        /// Counts matches on the server without fetching documents; returns 0 when none match.
        /// </summary>
        public long CountObjectsByQuery<T>(FilterDefinition<T> QC, string CollectionName)
        {
            var collection = _database.GetCollection<T>(CollectionName);
            return collection.Count(QC);
        }

        /// <summary>
        /// Pages are 1-based and non-positive inputs are raised to 1 instead of rejected. Example:
        /// PageNumber 3, PageSize 20 skips (3 - 1) * 20 = 40 and takes 20, giving the 41st to 60th
        /// documents in SortBys order; PageNumber 0 with PageSize -5 becomes page 1 of size 1. If
        /// the sort key has ties, documents with equal keys can move between pages.
        /// </summary>
        public List<T> GetListObjectByQuery<T>(FilterDefinition<T> QC, SortDefinition<T> SortBys, int PageNumber, int PageSize, string CollectionName)
        {
            if (PageNumber <= 0)
                PageNumber = 1;
            if (PageSize <= 0)
                PageSize = 1;
            var collection = _database.GetCollection<T>(CollectionName).Find(QC).Sort(SortBys).Skip((PageNumber - 1) * PageSize).Limit(PageSize).ToList();
            return collection;
        }
        /// <summary>
        /// Filters on the raw "_id" field name, so it works for any T whose identifier is stored as
        /// an ObjectId. FirstOrDefault yields default(T), null for reference types, when no
        /// document has that id.
        /// </summary>
        public T GetObjectById<T>(ObjectId objectId, string CollectionName)
        {
            var collection = _database.GetCollection<T>(CollectionName);
            var filter = Builders<T>.Filter.Eq("_id", objectId);
            return collection.Find(filter).FirstOrDefault();
        }

        /// <summary>
        /// obj must really be a BsonDocument: for any other type the cast throws
        /// InvalidCastException before anything is written, including model objects that the typed
        /// properties would accept. The driver adds an _id to the document when it has none. The
        /// true result carries no information, because insert failures surface as exceptions.
        /// </summary>
        public bool SaveObject(object obj, string collectionName)
        {
            var collection = _database.GetCollection<BsonDocument>(collectionName);
            collection.InsertOne((BsonDocument)obj);
            return true;
        }

        /// <summary>
        /// Opens any collection by name as T, for collections that have no property here or to read
        /// a known collection as another type; the name is used exactly as given.
        /// </summary>
        public IMongoCollection<T> GetCollection<T>(string collectionName)
        {
            return _database.GetCollection<T>(collectionName);
        }
        /// <summary>
        /// Untyped variant returning raw BSON documents, the same shape SaveObject writes.
        /// </summary>
        public IMongoCollection<BsonDocument> GetCollection(string collectionName)
        {
            return _database.GetCollection<BsonDocument>(collectionName);
        }
        /// <summary>
        /// Collection name equals the class name, so Aggregate&lt;CodeForgotPassword&gt;() reaches
        /// the same data as this property.
        /// </summary>
        public IMongoCollection<CodeForgotPassword> CodeForgotPasswords => _database.GetCollection<CodeForgotPassword>("CodeForgotPassword");

        /// <summary>
        /// Uses typeof(TDocument).Name, the short class name without namespace, as the collection
        /// name. Aggregate&lt;Note&gt;() opens "Note" as the Notes property does, but types stored
        /// under another name, such as ChatImage in "ChatMessageImage", are not reachable this way.
        /// Returns an empty pipeline to which callers append stages before executing it.
        /// </summary>
        public IAggregateFluent<TDocument> Aggregate<TDocument>()
        {
            return _database.GetCollection<TDocument>(typeof(TDocument).Name).Aggregate();
        }

        /// <summary>
        /// From here to the end of the class every collection name equals its type's class name, so
        /// Aggregate&lt;T&gt; opens the same collection as the matching property.
        /// </summary>
        public IMongoCollection<NewsCategory> NewsCategory => _database.GetCollection<NewsCategory>("NewsCategory");
        public IMongoCollection<News> News => _database.GetCollection<News>("News");
        public IMongoCollection<MedicalAppointment> MedicalAppointments => _database.GetCollection<MedicalAppointment>("MedicalAppointment");
        public IMongoCollection<AppointmentLog> AppointmentLogs => _database.GetCollection<AppointmentLog>("AppointmentLog");
        public IMongoCollection<Role> Roles => _database.GetCollection<Role>("Role");
        public IMongoCollection<UserRole> UserRoles => _database.GetCollection<UserRole>("UserRole");
        public IMongoCollection<GroupUser> GroupUsers => _database.GetCollection<GroupUser>("GroupUser");
        public IMongoCollection<GroupUserRole> GroupUserRoles => _database.GetCollection<GroupUserRole>("GroupUserRole");
        public IMongoCollection<Prescription> Prescriptions => _database.GetCollection<Prescription>("Prescription");
        public IMongoCollection<PrescriptionSample> PrescriptionSamples => _database.GetCollection<PrescriptionSample>("PrescriptionSample");
        public IMongoCollection<ForbidModifyPrecriptionEntity> ForbidModifyPrecriptionEntity => _database.GetCollection<ForbidModifyPrecriptionEntity>("ForbidModifyPrecriptionEntity");
        public IMongoCollection<Practice> Practices => _database.GetCollection<Practice>("Practice");
        public IMongoCollection<VisitLog> VisitLogs => _database.GetCollection<VisitLog>("VisitLog");

        public IMongoCollection<MedicalLog> MedicalLogs => _database.GetCollection<MedicalLog>("MedicalLog");
        public IMongoCollection<UserGroup> UserGroups => _database.GetCollection<UserGroup>("UserGroup");

        public IMongoCollection<SubClinicalResult> SubClinicalResults => _database.GetCollection<SubClinicalResult>("SubClinicalResult");
        public IMongoCollection<SystemCode> SystemCode => _database.GetCollection<SystemCode>("SystemCode");

        public IMongoCollection<PatientFamilyMember> PatientFamilyMembers => _database.GetCollection<PatientFamilyMember>("PatientFamilyMember");
        public IMongoCollection<VideoConference> VideoConferences => _database.GetCollection<VideoConference>("VideoConference");
        public IMongoCollection<TreatmentPatientGroup> TreatmentPatientGroups => _database.GetCollection<TreatmentPatientGroup>("TreatmentPatientGroup");
        public IMongoCollection<ReceivingPatientCovid19> ReceivingPatientCovid19s => _database.GetCollection<ReceivingPatientCovid19>("ReceivingPatientCovid19");
        public IMongoCollection<FirstRecordCovid19> FirstRecordCovid19s => _database.GetCollection<FirstRecordCovid19>("FirstRecordCovid19");
        public IMongoCollection<SendEmailForPatient> SendEmailForPatients => _database.GetCollection<SendEmailForPatient>("SendEmailForPatient");


        public IMongoCollection<ZaloFollow> ZaloFollows => _database.GetCollection<ZaloFollow>("ZaloFollow");
        public IMongoCollection<RoomPatient> RoomPatients => _database.GetCollection<RoomPatient>("RoomPatient");

        public IMongoCollection<ReportCovidPatient> ReportCovidPatients => _database.GetCollection<ReportCovidPatient>("ReportCovidPatient");
        public IMongoCollection<GroupApiToken> GroupApiTokens => _database.GetCollection<GroupApiToken>("GroupApiToken");
        public IMongoCollection<GroupWebhook> GroupWebhooks => _database.GetCollection<GroupWebhook>("GroupWebhook");
        public IMongoCollection<GroupWebhookTrigger> GroupWebhookTriggers => _database.GetCollection<GroupWebhookTrigger>("GroupWebhookTrigger");
        public IMongoCollection<GroupWebhookHistory> GroupWebhookHistorys => _database.GetCollection<GroupWebhookHistory>("GroupWebhookHistory");
        public IMongoCollection<OTOrder> OTOrder => _database.GetCollection<OTOrder>("OTOrder");
        public IMongoCollection<DoctorRank> DoctorRanks => _database.GetCollection<DoctorRank>("DoctorRank");
        public IMongoCollection<Province> Provinces => _database.GetCollection<Province>("Province");
        public IMongoCollection<District> Districts => _database.GetCollection<District>("District");
        public IMongoCollection<Ward> Wards => _database.GetCollection<Ward>("Ward");
        #region Bổ sung phác đổ trị liệu 30/07/2021
        public IMongoCollection<TreatmentProcess> TreatmentProcesses => _database.GetCollection<TreatmentProcess>("TreatmentProcess");
        public IMongoCollection<TreatmentProcessPatient> TreatmentProcessPatients => _database.GetCollection<TreatmentProcessPatient>("TreatmentProcessPatient");
        public IMongoCollection<TreatmentProcessReminderHistory> TreatmentProcessReminderHistory => _database.GetCollection<TreatmentProcessReminderHistory>("TreatmentProcessReminderHistory");

        public IMongoCollection<MedicalOrder> MedicalOrders => _database.GetCollection<MedicalOrder>("MedicalOrder");
        public IMongoCollection<MedicalOrderVisit> MedicalOrderVisits => _database.GetCollection<MedicalOrderVisit>("MedicalOrderVisit");

        #endregion
        #region Bổ sung bảng chỉ định khám 31/8/2022
        public IMongoCollection<ExaminationService> ExaminationServices => _database.GetCollection<ExaminationService>("ExaminationService");
        #endregion
        #region add waitingScreen 14/5/2021
        public IMongoCollection<WaitingPageConfig> WaitingPageConfigs => _database.GetCollection<WaitingPageConfig>("WaitingPageConfig");
        #endregion
        #region  Bổ sung bản ghi CDS update 27/12/2021
        public IMongoCollection<Criteria> Criterias => _database.GetCollection<Criteria>("Criteria");
        public IMongoCollection<CDSRule> CDSRules => _database.GetCollection<CDSRule>("CDSRule");

        #endregion
        public IMongoCollection<DataAccessGroup> DataAccessGroups => _database.GetCollection<DataAccessGroup>("DataAccessGroup");
        #region ScheduledEvent 11/3/2022
        public IMongoCollection<ScheduledEvent> ScheduledEvents => _database.GetCollection<ScheduledEvent>("ScheduledEvent");
        #endregion
    }
}
