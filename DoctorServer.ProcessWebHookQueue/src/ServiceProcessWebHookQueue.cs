/*
 * Runs as a Windows service that listens on one Redis pub/sub channel and turns each JSON message
 * into calls to the webhooks a group has configured. MessageAction deserializes the message and
 * picks a branch by its numeric MessageID. Most branches store a GroupWebhookTrigger, look up the
 * group's webhooks for the event, and build a payload: HL7 v2 pipe text wrapped in base64 JSON, a
 * FHIR bundle, or plain JSON. They post it and record one GroupWebhookHistory row per call. Some
 * branches then change local state from the reply, such as marking an order as errored, rolling
 * back a deletion or marking a prescription exported, and report status changes through
 * UpdateSubcinicalStatusToHIS. All state is static: OnStart opens the Redis connection and creates
 * the repositories the handlers read, and the Generate helpers build the HL7 messages.
 */
using StackExchange.Redis;
using System;
using System.Configuration;
using System.ServiceProcess;
using System.Collections.Generic;
using log4net;
using DoctorServer.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DoctorServer.Controllers.Repository;
using DoctorServer.Models.OMI;
using DoctorServer.Utilities;
using Hl7.Fhir.Model;
using Hl7.Fhir.Serialization;
using System.Linq;
using DoctorServer.Models.Request;
using DoctorServer.ProcessWebHookQueue.Service;
using DoctorServer.Models.Response;
using Patient = DoctorServer.Models.Patient;
using Group = DoctorServer.Models.Group;
using DoctorServer.Models.Utility;
using NHapi.Base.Parser;
using MongoDB.Bson;

namespace DoctorServer.ProcessWebHookQueue
{
    /// <summary>
    /// Hosted through ServiceBase, but the only instance state is the service name. The
    /// subscription callback, repositories and message builders are all static and shared by every
    /// message.
    /// </summary>
    class ServiceProcessWebHookQueue : ServiceBase
    {
        #region variables         
        /// <summary>
        /// One logger shared by all static members. Request bodies, full HL7 texts and replies are
        /// written to it at Info level, and failures at Fatal or Error.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(ServiceProcessWebHookQueue));

        private static string RedisConnectionString = string.Empty;
        /// <summary>
        /// The multiplexer stays in a static field for the life of the process, which keeps the
        /// connection and the subscription made from it referenced. OnStop leaves it open.
        /// </summary>
        private static ConnectionMultiplexer connection = null;
        private static string ChatChannel = string.Empty;
        /// <summary>
        /// Subscriber obtained from the multiplexer. The handler registered on it is the only entry
        /// point into MessageAction.
        /// </summary>
        private static ISubscriber pubsub = null;
        /// <summary>
        /// Repositories are created once in OnStart and used by every message handled afterwards.
        /// They stay null until OnStart reaches its assignments.
        /// </summary>
        private static GroupWebhookRepository groupWebhookRepository;
        private static VisitRepository visitRepository;
        private static PatientRepository patientRepository;
        private static DoctorRepository doctorRepository;
        private static SubClinicalOrderRepository subClinicalOrderRepository;
        private static SubClinicalVisitRepository subClinicalVisitRepository;
        private static GroupWebhookTriggerRepository groupWebhookTriggerRepository;
        private static GroupWebhookHistoryRepository groupWebhookHistoryRepository;
        private static PrecriptionRepository precriptionRepository;
        private static MedicationRepository medicationRepository;
        private static UsersRepository usersRepository;
        private static NotificationRepository _notificationRepository;
        private static ObservationRepository observationRepository;
        private static GroupRepository groupRepository;

        /// <summary>
        /// Line feed (code point 10) as a one-character string, used when clinical text is turned
        /// into HL7 \X0A\ escapes.
        /// </summary>
        public static string LF = char.ConvertFromUtf32(10);
        #endregion variables

        #region constructors                
        /// <summary>
        /// Sets the name by which the Service Control Manager identifies this service.
        /// </summary>
        public ServiceProcessWebHookQueue()
        {
            this.ServiceName = "DoctorServer.ProcessWebHookQueue";
        }

        /// <summary>
        /// Logs the settings, connects to Redis, subscribes to the channel and creates the
        /// repositories. The channel defaults to RedisProcessWebHookQueue and the Redis host to
        /// localhost when those settings are absent.
        /// </summary>
        protected override void OnStart(string[] args)
        {
            log.Info("OnStart: " + DateTime.Now.ToString());
            // MongoConnectionString and MongoDatabase are read with ToString() outside the try
            // block. If either key is missing, the NullReferenceException escapes OnStart and the
            // service does not start.
            log.Info("MongoConnectionString:" + ConfigurationManager.AppSettings["MongoConnectionString"].ToString());
            log.Info("MongoDatabase:" + ConfigurationManager.AppSettings["MongoDatabase"].ToString());
            log.Info("RedisChannelString:" + (ConfigurationManager.AppSettings["RedisChannelString"] == null ? "RedisProcessWebHookQueue" : ConfigurationManager.AppSettings["RedisChannelString"].ToString()));
            log.Info("RedisConnectionString:" + (ConfigurationManager.AppSettings["RedisConnectionString"] == null ? "localhost" : ConfigurationManager.AppSettings["RedisConnectionString"].ToString()));
            // A failure inside this block, such as an unreachable Redis server or a repository
            // constructor throwing, is logged and swallowed. OnStart then returns normally and the
            // service is reported as started without a working subscription.
            try
            {
                //Thiết lập danh sách các Redis Server 
                RedisConnectionString = ConfigurationManager.AppSettings["RedisConnectionString"] == null ? "localhost" : ConfigurationManager.AppSettings["RedisConnectionString"].ToString();
                ChatChannel = ConfigurationManager.AppSettings["RedisChannelString"] == null ? "RedisProcessWebHookQueue" : ConfigurationManager.AppSettings["RedisChannelString"].ToString();

                //Khởi tạo kết nối
                connection = ConnectionMultiplexer.Connect(RedisConnectionString);

                // Tạo một Publisher Subscriber (Publisher Subscriber)
                pubsub = connection.GetSubscriber();
                // The callback is invoked by the Redis library rather than by the service's own
                // thread. It converts the RedisValue to string and hands it to MessageAction,
                // whose outer try keeps processing errors from reaching the library.
                pubsub.Subscribe(ChatChannel, (channel, message) =>
                {

                    MessageAction((string)message);

                });

                // These assignments run after Subscribe has returned. Every MessageAction branch
                // reads these fields, so a message is handled with live repositories only once
                // this block has completed.
                groupWebhookRepository = new GroupWebhookRepository();
                visitRepository = new VisitRepository();
                precriptionRepository = new PrecriptionRepository();
                medicationRepository = new MedicationRepository();
                patientRepository = new PatientRepository();
                doctorRepository = new DoctorRepository();
                subClinicalOrderRepository = new SubClinicalOrderRepository();
                subClinicalVisitRepository = new SubClinicalVisitRepository();
                groupWebhookTriggerRepository = new GroupWebhookTriggerRepository();
                groupWebhookHistoryRepository = new GroupWebhookHistoryRepository();
                usersRepository = new UsersRepository();
                _notificationRepository = new NotificationRepository();
                observationRepository = new ObservationRepository();
                groupRepository = new GroupRepository();

            }
            catch (Exception exc)
            {
                // Only the exception message is logged here; the stack trace is not, unlike the
                // handler at the end of MessageAction.
                log.Info("Exception: " + exc.Message);
            }
        }

        /// <summary>
        /// Only logs the stop time. The Redis connection, subscription and repositories are left as
        /// they are.
        /// </summary>
        protected override void OnStop()
        {
            log.Info("OnStop: " + DateTime.Now.ToString());
        }

        #endregion constructors

        #region private methods 
        /// <summary>
        /// Handles one channel message by its MessageID; an ID with no matching branch falls
        /// through with nothing recorded. Most branches follow the same order: parse GroupId and
        /// ReferenceId into ObjectIds, store a trigger, fetch the group's webhooks, and write one
        /// history row per attempted call. The row gets HTTPCode 200 when PostJsonString returned
        /// and 500 when the attempt threw.
        /// </summary>
        private static void MessageAction(string message)
        {
            // The raw text is logged before parsing, so a malformed message still leaves a trace
            // in the log.
            log.Info("Receive msg: " + message);
            try
            {
                // Orther carries a branch-specific payload: a system-action flag, a JSON object
                // with currentUser, a visit log entry, a ready request body or a status code. A
                // null or unparsable message throws here and ends in the outer catch.
                PubSubBaseMessage baseMessage = JsonConvert.DeserializeObject<PubSubBaseMessage>(message);
                // MessageID 1000 builds an HL7 OMI^O23 imaging order for one sub-clinical visit
                // and posts it to each active webhook for the event. The MSA acknowledgement in
                // the reply decides whether the order is kept or marked as an error.
                if (baseMessage.MessageID == 1000)
                {
                    //Thêm tổ hợp chỉ dịnh
                    //query configed api
                    var strGrId = baseMessage.GroupId;
                    var strRefId = baseMessage.ReferenceId;
                    ObjectId groupId = ObjectId.Empty;
                    ObjectId clinicalVisitId = ObjectId.Empty;
                    // True only when Orther equals DEL_FROM_HIS. It suppresses the doctor
                    // notification on failure and sets status SC on acceptance.
                    bool addFromHIS = baseMessage.Orther == Constants.SYSTEM_ACTION.DEL_FROM_HIS;

                    // TryParse leaves the out value at ObjectId.Empty when the text is not a
                    // 24-digit hex id. A bad GroupId or ReferenceId therefore continues as Empty
                    // instead of throwing.
                    ObjectId.TryParse(strGrId, out groupId);
                    ObjectId.TryParse(strRefId, out clinicalVisitId);
                    // The trigger's generated Id links it to every history row written for this
                    // message, via TriggerId. OtherReferenceId is copied unchanged from the
                    // message.
                    var webhookTrigger = new GroupWebhookTrigger()
                    {
                        EventName = baseMessage.EventName,
                        WebhookMessageID = baseMessage.MessageID,
                        GroupId = groupId,
                        ReferenceId = clinicalVisitId,
                        OtherReferenceId = baseMessage.OrtherReferenceId,
                        CreatedDate = DateTime.Now,
                        Id = ObjectId.GenerateNewId()
                    };
                    // The trigger is saved before the webhook lookup. A trigger row therefore
                    // exists even when the group has no webhooks or a later step throws.
                    groupWebhookTriggerRepository.AddWebhookTrigger(webhookTrigger);
                    // A null result skips the whole branch; an empty list just means the loop
                    // below does nothing.
                    var lstWebhookEventAvailable = groupWebhookRepository.GetWebhookByGroupAndEvent(groupId, baseMessage.EventName);
                    // The null-conditional keeps this log call from throwing when no webhooks come
                    // back. It logs the webhook URLs as a JSON array.
                    log.Info(lstWebhookEventAvailable?.Select(t => t.Url).ToList().ToJson());
                    if (lstWebhookEventAvailable != null)
                    {
                        // The group is loaded once, before the loop, because its default
                        // vital-sign entries name the observation types that hold height and
                        // weight. The group must exist, since DefaultObservationVitalSigns is read
                        // from it directly.
                        Group group = groupRepository.GetById(groupId);
                        //GroupDefaultVitalSign: cau hinh mac dinh chieu cao, can nang
                        var defaultHeight = group.DefaultObservationVitalSigns?.FirstOrDefault(t => t.Name == "BodyHeight");
                        var defaultWeight = group.DefaultObservationVitalSigns?.FirstOrDefault(t => t.Name == "BodyWeight");
                       
                        foreach (GroupWebhook webhook in lstWebhookEventAvailable)
                        {
                            // Url and SecretKey come straight from the group's webhook
                            // configuration. SecretKey is stored in history but not passed on this
                            // PACS call.
                            string url = webhook.Url;
                            string secretKey = webhook.SecretKey;
                            log.Info("Webhook: url -> " + url);
                            log.Info("Webhook: chi dinh pacs -> " + strRefId);
                            // A webhook returned for the event is used only if its own Events list
                            // has an entry with this EventName that is also active. Otherwise it
                            // is only logged and no history is written for it.
                            if (webhook.Events.Where(t => t.EventName == baseMessage.EventName && t.EventActive).FirstOrDefault() != null)
                            {
                                log.Info("Config PacsOrderCreated: true");
                                // The sub-clinical visit is re-read for each webhook. Once one
                                // webhook's acceptance has saved Push2Pacs as true, the guard
                                // below stops later webhooks from changing the status again.
                                var subClinicalVisit = subClinicalVisitRepository.GetById(clinicalVisitId);
                                // A missing sub-clinical visit skips this webhook without a
                                // history row.
                                if (subClinicalVisit != null)
                                {
                                    // The order, visit and patient are used without null checks,
                                    // so each must exist. The doctor may be null and is checked
                                    // where its fields are read.
                                    var subClinincalOrder = subClinicalOrderRepository.GetById(subClinicalVisit.SubClinicalOrderId.ToString());
                                    Visit visit = visitRepository.GetVisit(subClinicalVisit.VisitId);
                                    Patient patient = patientRepository.GetPatientById(visit.PatientId);
                                    // GetDoctorById may return null. DoctorId and DoctorName fall
                                    // back to empty strings, and PushNotificationToClient returns
                                    // early in that case.
                                    User doctor = doctorRepository.GetDoctorById(visit.DoctorId);
                                    var dateOfMessage = DateTime.Now;
                                    // One timestamp in yyyyMMddHHmmss form (14 digits) is reused
                                    // for the message, order and requested dates of this order.
                                    var strDateOfMessage = dateOfMessage.ToString("yyyyMMddHHmmss");
                                    // PatientId and PatientCode both carry the patient's Code. The
                                    // BHYT dates use the same 14-digit pattern, and a null
                                    // ValidDate or ExpireDate leaves that field null through the
                                    // null-conditional.
                                    ImagingOrder imagingOrderMessage = new ImagingOrder()
                                    {
                                        SeedingApplication = "PMR",
                                        SeedingFacility = "PMR",
                                        ReceivingApplication = "PACS",
                                        DateOfMessage = strDateOfMessage,
                                        PatientId = patient.Code,
                                        PatientCode = patient.Code,
                                        PatientName = patient.FullName,
                                        SSNNumber = patient.IdNumber,
                                        BHYTCode = patient.BHYTCode,
                                        BHYTValidDate = patient.ValidDate?.ToString("yyyyMMddHHmmss"),
                                        BHYTExpireDate = patient.ExpireDate?.ToString("yyyyMMddHHmmss")
                                    };
                                    // Height and weight stay 0 when the group has no default for
                                    // them, no observation exists, or the observation has no
                                    // integer value.
                                    double height = 0; double weight = 0;
                                    // ObjectId.Parse, unlike TryParse, throws on a malformed OTId.
                                    // This call sits outside the try below, so such a value ends
                                    // the message in the outer catch.
                                    var observationHeight = defaultHeight != null ? observationRepository.GetObservationByVisitId(visit.Id, ObjectId.Parse(defaultHeight.OTId)) : null;
                                    try
                                    {
                                        // The stored integer is divided by 100.0 and rounded to 4
                                        // places, so 172 becomes 1.72. ValueInteger.Value throws
                                        // when ValueInteger is null, and the empty catch leaves
                                        // height at 0 in that case.
                                        height = observationHeight != null ? Math.Round(observationHeight.ValueInteger.Value / 100.0, 4) : 0;
                                    }
                                    catch (Exception) { };
                                    var observationWeight = defaultWeight != null ? observationRepository.GetObservationByVisitId(visit.Id, ObjectId.Parse(defaultWeight.OTId)) : null;
                                    try
                                    {
                                        // Dividing by 1.0 only converts the integer to double, and
                                        // rounding to 2 places keeps whole numbers, so 65 stays
                                        // 65. A null ValueInteger again leaves 0.
                                        weight = observationWeight != null ? Math.Round(observationWeight.ValueInteger.Value / 1.0, 2) : 0;
                                    }
                                    catch (Exception) { };

                                    //set patient DOB YYYYMMDD
                                    if (!string.IsNullOrEmpty(patient.DOBString))
                                    {
                                        // The text is split on slashes and the parts are reversed,
                                        // so p0/p1/p2 becomes p2p1p0 and day/month/year text turns
                                        // into yearmonthday. Any other part count leaves
                                        // DateOfBirth unset, without falling back to DOB.
                                        var dobSplit = patient.DOBString.Split("/");
                                        if (dobSplit.Length == 3)
                                        {
                                            imagingOrderMessage.DateOfBirth = dobSplit[2] + dobSplit[1] + dobSplit[0];
                                        }
                                    }
                                    else
                                    {
                                        // DOB is used only when DOBString is empty; a null DOB
                                        // gives an empty string.
                                        imagingOrderMessage.DateOfBirth = patient.DOB?.ToString("yyyyMMdd") ?? "";
                                    }

                                    //sex M/F/O/U
                                    var strSex = "O";
                                    // Mapping: Male to M, Female to F, Other to U, Unknown to N;
                                    // any other enum value keeps O. GetHLSex holds the same
                                    // mapping for the ADT messages.
                                    if (patient.Sex == Sex.Male)
                                    {
                                        strSex = "M";
                                    }
                                    else if (patient.Sex == Sex.Female)
                                    {
                                        strSex = "F";
                                    }
                                    else if (patient.Sex == Sex.Other)
                                    {
                                        strSex = "U";
                                    }
                                    else if (patient.Sex == Sex.Unknown)
                                    {
                                        strSex = "N";
                                    }
                                    imagingOrderMessage.Sex = strSex;
                                    // Race and Bed are sent empty. Room and Facility both carry
                                    // the visit's room name, and PaticipantLocation carries the
                                    // sub-clinical visit's execution place.
                                    imagingOrderMessage.PatientRace = "";
                                    imagingOrderMessage.PatientAddress = visit.Address;
                                    imagingOrderMessage.PatientPhone = patient.PhoneNo;
                                    imagingOrderMessage.Room = visit.RoomName;
                                    imagingOrderMessage.PaticipantLocation = subClinicalVisit.ExecutionPlace;
                                    imagingOrderMessage.Bed = "";
                                    imagingOrderMessage.Facility = visit.RoomName;
                                    // The external ReferenceID is used when present; otherwise the
                                    // sub-clinical visit's ObjectId text becomes the order number.
                                    // The cancel message in GenrateOMI23Message applies the same
                                    // rule.
                                    imagingOrderMessage.OrderNumber = !string.IsNullOrEmpty(subClinicalVisit.ReferenceID) ? (subClinicalVisit.ReferenceID) : subClinicalVisit.Id.ToString();
                                    imagingOrderMessage.DateOfOrder = strDateOfMessage;
                                    // A missing doctor gives an empty id and name instead of an
                                    // exception.
                                    imagingOrderMessage.DoctorId = doctor != null ? doctor.Id.ToString() : "";
                                    imagingOrderMessage.DoctorName = doctor != null ? doctor.GetFullName() : "";
                                    imagingOrderMessage.DoctorDegree = "";
                                    // The ordered procedure is identified by the
                                    // SubClinicalOrder's Code and Name. Modality is taken from the
                                    // same order a few lines below.
                                    imagingOrderMessage.IdentifierId = subClinincalOrder.Code;
                                    imagingOrderMessage.IdentifierText = subClinincalOrder.Name;
                                    imagingOrderMessage.DateOfRequested = strDateOfMessage;
                                    // HL7 v2 delimiters in the diagnosis are escaped as \E\, \R\,
                                    // \F\, \S\ and \T\. The backslash is replaced first so the
                                    // escapes added afterwards are not escaped again. For example,
                                    // a|b^c becomes a\F\b\S\c, whereas replacing | first would
                                    // turn its escape into \E\F\E\.
                                    imagingOrderMessage.Diagnose = string.IsNullOrEmpty(visit.DiagnoseInit) ? "" : visit.DiagnoseInit.Replace("\\", "\\E\\").Replace("~", "\\R\\").Replace("|", "\\F\\").Replace("^", "\\S\\").Replace("&", "\\T\\");
                                    imagingOrderMessage.ClinicalInfo = visit.ClinicalInfomation;
                                    // Line breaks become the HL7 hex escape \X0A\ so they cannot
                                    // split the segment. The replacements run in the order
                                    // written: a lone \r or \n gives one escape, and a \r\n pair
                                    // gives two, because \r is replaced before the \r\n pattern is
                                    // tried.
                                    imagingOrderMessage.ClinicalInfo = string.IsNullOrEmpty(imagingOrderMessage.ClinicalInfo) ? "" : imagingOrderMessage.ClinicalInfo.Replace("\n\r", "\\X0A\\").Replace("\r", "\\X0A\\").Replace("\r\n", "\\X0A\\").Replace("\n", "\\X0A\\");
                                    imagingOrderMessage.ClinicalInfo = string.IsNullOrEmpty(imagingOrderMessage.ClinicalInfo) ? "" : imagingOrderMessage.ClinicalInfo.Replace(LF, "\\X0A\\");
                                    imagingOrderMessage.Modality = subClinincalOrder.Modality;
                                    log.Info("Hl7MsgOMI_O23 Them Chi Dinh Call Webhook ProcessOrder PACS: ClinicalInfo -> " + imagingOrderMessage.ClinicalInfo);
                                    imagingOrderMessage.Height = height;
                                    imagingOrderMessage.Weight = weight;
                                    // VisitId always carries the local ObjectId text, even when
                                    // VisitCode uses the external ReferenceCode.
                                    imagingOrderMessage.VisitId = visit.Id.ToString();
                                    // VisitCode uses the visit's ReferenceCode when it is not
                                    // empty and falls back to its ObjectId text.
                                    imagingOrderMessage.VisitCode = !string.IsNullOrEmpty(visit.ReferenceCode) ? visit.ReferenceCode : visit.Id.ToString();
                                    // ExpectedAvailabilityDateTime is the visit date in the
                                    // 14-digit format, not the message time.
                                    imagingOrderMessage.ExpectedAvailabilityDateTime = visit.VisitDate.ToString("yyyyMMddHHmmss");
                                    // The pipe-delimited text comes from
                                    // ImagingOrder.ToOMIO23String and is logged in full, including
                                    // patient details.
                                    var strImagingOrderMessage = imagingOrderMessage.ToOMIO23String();
                                    log.Info("Hl7MsgOMI_O23 Them Chi Dinh Call Webhook ProcessOrder PACS: " + strImagingOrderMessage);
                                    string base64ImagingOrderMessage = Utilities.Utilities.Base64Encode(strImagingOrderMessage);
                                    // The HL7 text is base64-encoded and placed in the message
                                    // property of a BaseRESTfulMessage, so the posted JSON body
                                    // has that single field.
                                    string jsonData = JsonConvert.SerializeObject(new BaseRESTfulMessage() { message = base64ImagingOrderMessage });

                                    log.Info("Call Webhook ProcessOrder PACS: " + jsonData);
                                    var pacsRESTfulUrl = url;
                                    log.Info("Webhook PACS: " + pacsRESTfulUrl);
                                    // The history row records the URL, the webhook's SecretKey and
                                    // the full request body up front. HTTPCode and ResponseData
                                    // are filled in once the call has finished or failed.
                                    GroupWebhookHistory history = new GroupWebhookHistory()
                                    {
                                        TriggerId = webhookTrigger.Id,
                                        EventName = webhookTrigger.EventName,
                                        GroupId = webhookTrigger.GroupId,
                                        Url = url,
                                        SecretKey = secretKey,
                                        RequestData = jsonData
                                    };

                                    // send to PACS
                                    try
                                    {
                                        // An empty string is passed as the third argument here.
                                        // The HIS calls pass the HL7ApiKey setting, and some LIS
                                        // and ADT calls pass the webhook's SecretKey.
                                        var rs = Utilities.Utilities.PostJsonString(pacsRESTfulUrl, jsonData, "");
                                        // update trang thai neu khong gui duoc sang pacs
                                        var rsObj = JsonConvert.DeserializeObject<BaseRESTfulMessage>(rs);
                                        var retMsg = DoctorServer.Utilities.Utilities.Base64Decode(rsObj.message);
                                        log.Info("Result from Webhook ProcessOrder PACS: " + retMsg);
                                        // Status changes happen only while Push2Pacs is null or
                                        // false. For an order already accepted, later replies only
                                        // update history.
                                        if (subClinicalVisit.Push2Pacs == null || subClinicalVisit.Push2Pacs == false)
                                        {
                                            // MSA|AA is the HL7 application-accept
                                            // acknowledgement. A reply that does not contain it
                                            // counts as rejected, whatever else it says.
                                            if (!retMsg.Contains("MSA|AA") && !retMsg.Contains("MSA|AA"))
                                            {
                                                // The doctor is notified only when the flag is
                                                // false. The text states which order failed for
                                                // which patient, and the strRefId passed along lets
                                                // the client find the order.
                                                if (!addFromHIS)
                                                {
                                                    PushNotificationToClient("Thêm chỉ định " + subClinicalVisit.Name + " của BN " + patient.FullName + " không thành công", NotificationType.AddClinicalResultFail, "Thêm chỉ định không thành công", "Thêm chỉ định", strRefId, doctor);
                                                }
                                                // A rejected order is marked ER and soft-deleted,
                                                // then saved before the status is reported upstream.
                                                subClinicalVisit.Status = "ER";
                                                subClinicalVisit.IsDeleted = true;
                                                subClinicalVisitRepository.UpdateSubClinicalVisit(subClinicalVisit);
                                                // ER is posted with the sub-clinical visit id to the
                                                // group's UpdateSubclinicalStatus webhooks. Those
                                                // calls write their own history rows under a fresh
                                                // TriggerId.
                                                UpdateSubcinicalStatusToHIS(groupId, "ER", clinicalVisitId.ToString(), null, null);
                                            }
                                            else
                                            {
                                                // Push2Pacs is set before the save, so the guard
                                                // above skips status changes on later replies for
                                                // this order.
                                                subClinicalVisit.Push2Pacs = true;
                                                if (addFromHIS)
                                                {
                                                    // Orders carrying the flag get status SC on
                                                    // acceptance; other orders keep their current
                                                    // status.
                                                    subClinicalVisit.Status = "SC";
                                                }
                                                subClinicalVisitRepository.UpdateSubClinicalVisit(subClinicalVisit);
                                            }
                                        }
                                        // 200 means only that the POST and the reply decoding did
                                        // not throw; the acknowledgement result is not reflected
                                        // in HTTPCode. ResponseData holds the decoded HL7 reply,
                                        // not the raw JSON.
                                        history.HTTPCode = 200;
                                        history.ResponseData = retMsg;
                                    }
                                    catch (Exception ex)
                                    {
                                        // A network error, a non-JSON reply or a failed decode all
                                        // land here and are handled like a rejection: notify, mark
                                        // ER, soft-delete and report ER upstream. This happens
                                        // even if Push2Pacs was already true.
                                        log.Fatal(ex);
                                        history.HTTPCode = 500;
                                        history.ResponseData = "";
                                        if (!addFromHIS)
                                        {
                                            PushNotificationToClient("Thêm chỉ định " + subClinicalVisit.Name + " của BN " + patient.FullName + " không thành công", NotificationType.AddClinicalResultFail, "Thêm chỉ định không thành công", "Thêm chỉ định", strRefId, doctor);
                                        }
                                        subClinicalVisit.Status = "ER";
                                        subClinicalVisit.IsDeleted = true;
                                        subClinicalVisitRepository.UpdateSubClinicalVisit(subClinicalVisit);
                                        UpdateSubcinicalStatusToHIS(groupId, "ER", clinicalVisitId.ToString(), null, null);
                                    }
                                    // One history row is added per webhook that passed the
                                    // active-event check and found its sub-clinical visit.
                                    groupWebhookHistoryRepository.AddHistory(history);
                                }
                            }
                            else
                            {
                                log.Info("Config PacsOrderCreated: false");
                            }
                        }

                    }
                }
                else if (baseMessage.MessageID == 1001)
                {
                    //Thêm tổ hợp chỉ dịnh
                    //query configed api
                    var strGrId = baseMessage.GroupId;
                    // MessageID 1001 is the lab counterpart of 1000. It builds an OML^O21 order
                    // with control code NW through GenerateOMI21Message and checks the raw reply
                    // for MSA|AA.
                    var strRefId = baseMessage.ReferenceId;
                    ObjectId groupId = ObjectId.Empty;
                    ObjectId clinicalVisitId = ObjectId.Empty;
                    // The flag has the same meaning as in the imaging branch: it controls
                    // notification on failure and status SC on acceptance.
                    bool addFromHIS = baseMessage.Orther == Constants.SYSTEM_ACTION.DEL_FROM_HIS;

                    ObjectId.TryParse(strGrId, out groupId);
                    ObjectId.TryParse(strRefId, out clinicalVisitId);
                    var webhookTrigger = new GroupWebhookTrigger()
                    {
                        EventName = baseMessage.EventName,
                        WebhookMessageID = baseMessage.MessageID,
                        GroupId = groupId,
                        ReferenceId = clinicalVisitId,
                        CreatedDate = DateTime.Now,
                        Id = ObjectId.GenerateNewId()
                    };
                    groupWebhookTriggerRepository.AddWebhookTrigger(webhookTrigger);
                    var lstWebhookEventAvailable = groupWebhookRepository.GetWebhookByGroupAndEvent(groupId, baseMessage.EventName);
                    if (lstWebhookEventAvailable != null)
                    {
                        foreach (GroupWebhook webhook in lstWebhookEventAvailable)
                        {
                            string url = webhook.Url;
                            string secretKey = webhook.SecretKey;
                            log.Info("Webhook: url -> " + url);
                            log.Info("Webhook: chi dinh Lis -> " + strRefId);
                            if (webhook.Events.Where(t => t.EventName == baseMessage.EventName && t.EventActive).FirstOrDefault() != null)
                            {
                                log.Info("Config LisOrderCreated: true");

                                // The sub-clinical visit is re-read per webhook, as in the imaging
                                // branch. A missing one skips the webhook silently.
                                var subClinicalVisit = subClinicalVisitRepository.GetById(clinicalVisitId);
                                if (subClinicalVisit != null)
                                {
                                    var subClinincalOrder = subClinicalOrderRepository.GetById(subClinicalVisit.SubClinicalOrderId.ToString());
                                    Visit visit = visitRepository.GetVisit(subClinicalVisit.VisitId);
                                    Patient patient = patientRepository.GetPatientById(visit.PatientId);
                                    User doctor = doctorRepository.GetDoctorById(visit.DoctorId);
                                    // GenerateOMI21Message returns the ImagingOrder object rather
                                    // than text, so the same builder serves creation here and
                                    // cancellation in the 1013 branch. NW and CA are the HL7 order
                                    // control codes for a new order and a cancel.
                                    ImagingOrder imagingOrderMessage = GenerateOMI21Message(patient, visit, doctor, subClinincalOrder, clinicalVisitId);

                                    string hl7OMLO21 = imagingOrderMessage.ToOMLO21String("NW");
                                    log.Info("Hl7MsgOMLO21: " + hl7OMLO21);
                                    string base64Url = Utilities.Utilities.Base64Encode(hl7OMLO21);

                                    BaseRESTfulMessage baseRESTfulMessage = new BaseRESTfulMessage();
                                    baseRESTfulMessage.message = base64Url;

                                    // No GroupWebhookHistory row is written in this branch. The
                                    // outcome is visible only in the log and in the sub-clinical
                                    // visit's saved status.
                                    try
                                    {
                                        string jsonData = JsonConvert.SerializeObject(baseRESTfulMessage);
                                        log.Info("Call ProcessOrder LIS: " + jsonData);
                                        log.Info("LISRESTfulUrl LIS: " + url);
                                        // This call passes the webhook's SecretKey as the third
                                        // argument, unlike the PACS calls in this method.
                                        var rs = DoctorServer.Utilities.Utilities.PostJsonString(url, jsonData, secretKey);
                                        log.Info("Result from Webhook ProcessOrder LIS: " + rs);
                                        // The LIS reply is searched as returned, without the
                                        // base64 decoding applied to PACS replies.
                                        if (!rs.Contains("MSA|AA"))
                                        {
                                            if (!addFromHIS)
                                            {
                                                PushNotificationToClient("Thêm chỉ định " + subClinicalVisit.Name + " của BN " + patient.FullName + " không thành công", NotificationType.AddClinicalResultFail, "Thêm chỉ định không thành công", "Thêm chỉ định", strRefId, doctor);
                                            }
                                            // A rejected lab order follows the same path as a
                                            // rejected imaging order: mark ER, soft-delete, save,
                                            // and report ER upstream.
                                            subClinicalVisit.Status = "ER";
                                            subClinicalVisit.IsDeleted = true;
                                            subClinicalVisitRepository.UpdateSubClinicalVisit(subClinicalVisit);
                                            UpdateSubcinicalStatusToHIS(groupId, "ER", clinicalVisitId.ToString(), null, null);
                                        }
                                        else
                                        {
                                            // On acceptance, only orders carrying the flag are
                                            // saved, with status SC. Push2Pacs is not touched for
                                            // lab orders.
                                            if (addFromHIS)
                                            {
                                                subClinicalVisit.Status = "SC";
                                                subClinicalVisitRepository.UpdateSubClinicalVisit(subClinicalVisit);
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // Exceptions here come from the POST or from building the
                                        // JSON body, and they are handled exactly like a
                                        // rejection.
                                        if (!addFromHIS)
                                        {
                                            PushNotificationToClient("Thêm chỉ định " + subClinicalVisit.Name + " của BN " + patient.FullName + " không thành công", NotificationType.AddClinicalResultFail, "Thêm chỉ định không thành công", "Thêm chỉ định", strRefId, doctor);
                                        }
                                        log.Fatal(ex);
                                        subClinicalVisit.Status = "ER";
                                        subClinicalVisit.IsDeleted = true;
                                        subClinicalVisitRepository.UpdateSubClinicalVisit(subClinicalVisit);
                                        UpdateSubcinicalStatusToHIS(groupId, "ER", clinicalVisitId.ToString(), null, null);
                                    }
                                }
                            }
                            else
                            {
                                log.Info("Config PacsOrderCreated: false");
                            }

                        }

                    }
                }
                else if (baseMessage.MessageID == 1002)
                {
                    //Thêm thuốc
                    //query configed api
                    var strGrId = baseMessage.GroupId;
                    // MessageID 1002 exports one prescription as JSON to each webhook's
                    // /api/PmrExport/Export endpoint. When the reply is valid, the prescription is
                    // marked Exported and the exporting user is recorded.
                    var strRefId = baseMessage.ReferenceId;
                    ObjectId groupId = ObjectId.Empty;
                    ObjectId prescriptionId = ObjectId.Empty;

                    ObjectId.TryParse(strGrId, out groupId);
                    ObjectId.TryParse(strRefId, out prescriptionId);
                    var webhookTrigger = new GroupWebhookTrigger()
                    {
                        EventName = baseMessage.EventName,
                        WebhookMessageID = baseMessage.MessageID,
                        GroupId = groupId,
                        ReferenceId = prescriptionId,
                        CreatedDate = DateTime.Now,
                        Id = ObjectId.GenerateNewId()
                    };
                    groupWebhookTriggerRepository.AddWebhookTrigger(webhookTrigger);
                    var lstWebhookEventAvailable = groupWebhookRepository.GetWebhookByGroupAndEvent(groupId, baseMessage.EventName);
                    if (lstWebhookEventAvailable != null)
                    {
                        foreach (GroupWebhook webhook in lstWebhookEventAvailable)
                        {
                            string url = webhook.Url;
                            string secretKey = webhook.SecretKey;
                            log.Info("Webhook: url -> " + url);
                            log.Info("Webhook: chi dinh pacs -> " + strRefId);

                            // The prescription and its visit are looked up inside the webhook
                            // loop, once per webhook. A missing prescription throws on VisitId and
                            // ends the whole message in the outer catch.
                            var precription = precriptionRepository.GetPrecriptionById(prescriptionId);
                            var visit = visitRepository.GetVisit(precription.VisitId);

                            // A missing visit skips this webhook with no history row.
                            if (visit != null)
                            {
                                //call webhook
                                PrecriptionExportRequest precriptionHis = new PrecriptionExportRequest();
                                precriptionHis.PatientCode = visit.PatientCode;
                                precriptionHis.PatientName = visit.PatientName;
                                precriptionHis.PatientId = visit.PatientId.ToString();
                                precriptionHis.visitId = visit.Id.ToString();
                                precriptionHis.prescriptionId = precription.Id.ToString();
                                precriptionHis.ListMedicines = new List<MedicationItem>();
                                precriptionHis.DoctorComment = precription.DoctorComment;
                                precriptionHis.RecipientName = precription.RecipientName;
                                precriptionHis.RecipientPhoneNo = precription.RecipientPhoneNo;
                                precriptionHis.RecipientAddress = precription.RecipientAddress;
                                precriptionHis.RecipientTimePlan = precription.RecipientTimePlan;
                                precriptionHis.RecipientNote = precription.RecipientNote;
                                // PaymentMethod is cast to a nullable int, so a null payment
                                // method stays null in the JSON.
                                precriptionHis.PaymentMethod = (int?)precription.PaymentMethod;
                                // When MedicationRequests is null, nothing is sent and no history
                                // row is written for this webhook. An empty list still sends an
                                // export with no medicines.
                                if (precription.MedicationRequests != null)
                                {

                                    // Each prescription detail becomes one MedicationItem. The
                                    // list is rebuilt for every webhook because precriptionHis is
                                    // created inside the loop.
                                    foreach (MedicationPrescriptionDetailRequest medicationPrescriptionDetailRequest in precription.MedicationRequests)
                                    {
                                        MedicationItem medicationItem = new MedicationItem();
                                        medicationItem.Amount = medicationPrescriptionDetailRequest.Amount;
                                        medicationItem.ExistingAmount = medicationPrescriptionDetailRequest.ExistingAmount;
                                        medicationItem.MedicationName = medicationPrescriptionDetailRequest.MedicationName;
                                        medicationItem.Pmrcode = medicationPrescriptionDetailRequest.MedicationCode;
                                        // Priority is cast to int for the request, and Pmrcode
                                        // carries the medication code.
                                        medicationItem.Priority = (int)medicationPrescriptionDetailRequest.Priority;
                                        medicationItem.UnitName = medicationPrescriptionDetailRequest.UnitName;
                                        precriptionHis.ListMedicines.Add(medicationItem);
                                    }

                                    // The request object is concatenated into the log as an
                                    // object, not as JSON; the serialized body is logged two lines
                                    // below.
                                    log.Info("Hl7MsgOMI_O23 Them thuoc Call Webhook ProcessOrder HIS: " + precriptionHis);
                                    var jsonData = JsonConvert.SerializeObject(precriptionHis);
                                    log.Info("Call Webhook ProcessOrder HIS: " + jsonData);

                                    // The export path is appended to the webhook's configured Url,
                                    // while the history row below stores the configured Url
                                    // without it.
                                    var hisRESTfulUrl = url + "/api/PmrExport/Export";
                                    log.Info("Webhook HIS: " + hisRESTfulUrl);

                                    GroupWebhookHistory history = new GroupWebhookHistory()
                                    {
                                        TriggerId = webhookTrigger.Id,
                                        EventName = webhookTrigger.EventName,
                                        GroupId = webhookTrigger.GroupId,
                                        Url = url,
                                        SecretKey = secretKey,
                                        RequestData = jsonData
                                    };
                                    log.Info("Result from Webhook ortherJson: " + baseMessage.Orther);
                                    // Orther must be JSON with a currentUser field holding the
                                    // exporting user's id. A null or non-JSON Orther throws here
                                    // and ends the message in the outer catch.
                                    var resultOrther = JsonConvert.DeserializeObject<OrtherClass>(baseMessage.Orther);
                                    log.Info("Result from Webhook ortherJson: " + resultOrther);
                                    log.Info("Result from Webhook ortherJson: " + resultOrther.currentUser);
                                    ObjectId objExporter = ObjectId.Empty;
                                    // An unparsable currentUser leaves objExporter at Empty before
                                    // the user lookup.
                                    ObjectId.TryParse(resultOrther.currentUser, out objExporter);
                                    var exporter = usersRepository.GetUserByUserId(objExporter);
                                    // Without a known exporter no call is made, but a history row
                                    // with HTTPCode 500 and an empty response is still written.
                                    if (exporter == null)
                                    {
                                        history.HTTPCode = 500;
                                        history.ResponseData = "";
                                    }
                                    else
                                    {
                                        try
                                        {
                                            // The HL7ApiKey app setting is passed as the third
                                            // argument here, not the webhook's SecretKey.
                                            var rs = Utilities.Utilities.PostJsonString(hisRESTfulUrl, jsonData, ConfigurationManager.AppSettings["HL7ApiKey"]);
                                            history.HTTPCode = 200;
                                            log.Info("Result from Webhook ProcessOrder PACS: " + rs);
                                            history.ResponseData = rs;
                                            // The reply is parsed as a Result. Only IsValid true
                                            // changes the prescription, and the string form of
                                            // JsonData becomes the ExportCode.
                                            var rsModel = JsonConvert.DeserializeObject<Result>(rs);
                                            if (rsModel.IsValid)
                                            {
                                                // OldStatus is copied before Status is overwritten,
                                                // so the previous state is kept alongside the
                                                // export.
                                                precription.OldStatus = precription.Status;
                                                precription.Status = PrescriptionStatus.Exported;
                                                precription.ExporterId = objExporter;
                                                precription.ExporterName = exporter.GetFullName();
                                                precription.ExportCode = rsModel.JsonData.ToString();
                                                precriptionRepository.UpdateMedicationStatusAndCode(precription);
                                            }

                                        }
                                        catch (Exception e)
                                        {
                                            // Here the catch covers the POST and the parse of the
                                            // reply. A reply that is not a valid Result is
                                            // therefore recorded as 500 even though the POST
                                            // returned.
                                            history.HTTPCode = 500;
                                            history.ResponseData = "";
                                            log.Info("Result from Webhook MedicationCreated HIS Exception: " + e.Message);
                                        }
                                    }
                                    // One history row per webhook that reached the export step,
                                    // whether or not an exporter was found.
                                    groupWebhookHistoryRepository.AddHistory(history);

                                }
                            }
                        }
                    }
                }
                else if (baseMessage.MessageID == 1003)
                {
                    //Xóa chỉ định
                    log.Info("Xoa chi dinh pacs: " + baseMessage.GroupId + " - " + baseMessage.ReferenceId);
                    // MessageID 1003 cancels an imaging order at PACS. Unlike 1000, Orther is kept
                    // as a string and compared with DEL_FROM_HIS and AUTO, which decide how a
                    // refused cancellation is handled.
                    var strGrId = baseMessage.GroupId;
                    var strRefId = baseMessage.ReferenceId;
                    var addFromHIS = baseMessage.Orther;
                    ObjectId groupId = ObjectId.Empty;
                    ObjectId subClinincalVisitId = ObjectId.Empty;

                    ObjectId.TryParse(strGrId, out groupId);
                    ObjectId.TryParse(strRefId, out subClinincalVisitId);
                    // OtherReferenceId is copied from the message, as in the 1000 branch.
                    var webhookTrigger = new GroupWebhookTrigger()
                    {
                        EventName = baseMessage.EventName,
                        WebhookMessageID = baseMessage.MessageID,
                        GroupId = groupId,
                        ReferenceId = subClinincalVisitId,
                        CreatedDate = DateTime.Now,
                        Id = ObjectId.GenerateNewId(),
                        OtherReferenceId = baseMessage.OrtherReferenceId
                    };
                    groupWebhookTriggerRepository.AddWebhookTrigger(webhookTrigger);
                    var lstWebhookEventAvailable = groupWebhookRepository.GetWebhookByGroupAndEvent(groupId, baseMessage.EventName);
                    log.Info("danh sach webhook fl xoa chi dinh nhom: " + lstWebhookEventAvailable.Count().ToString());
                    if (lstWebhookEventAvailable != null)
                    {
                        log.Info("Config PacsOrderCancelled: true");

                        // The sub-clinical visit is fetched with GetByIdAndDeleted, a different
                        // lookup from the GetById used when orders are created.
                        var subClinicalVisit = subClinicalVisitRepository.GetByIdAndDeleted(subClinincalVisitId);
                        if (subClinicalVisit != null)
                        {
                            var subClinincalOrder = subClinicalOrderRepository.GetById(subClinicalVisit.SubClinicalOrderId.ToString());
                            Visit visit = visitRepository.GetVisit(subClinicalVisit.VisitId);
                            Patient patient = patientRepository.GetPatientById(visit.PatientId);
                            // The cancel message is built once, right after these lookups and
                            // before the webhook loop. Every active webhook therefore receives the
                            // same text with one timestamp.
                            User doctor = doctorRepository.GetDoctorById(visit.DoctorId);
                            //create REST message 
                            string newMessage = GenrateOMI23Message(subClinicalVisit, subClinincalOrder, patient, visit, doctor);
                            log.Info("Hl7MsgOMI_O23 Xoa Chi Dinh Call Webhook ProcessOrder PACS: " + newMessage);
                            string base64ImagingOrderMessage = Utilities.Utilities.Base64Encode(newMessage);
                            string jsonData = JsonConvert.SerializeObject(new BaseRESTfulMessage() { message = base64ImagingOrderMessage });
                            foreach (GroupWebhook webhook in lstWebhookEventAvailable)
                            {
                                string url = webhook.Url;
                                string secretKey = webhook.SecretKey;
                                log.Info("Webhook: url -> " + url);
                                log.Info("Webhook: chi dinh pacs -> " + subClinicalVisit.ReferenceID);
                                // The same per-webhook active-event check as in the creation
                                // branch; webhooks that fail it get no history row.
                                if (webhook.Events.Where(t => t.EventName == baseMessage.EventName && t.EventActive).FirstOrDefault() != null)
                                {
                                    log.Info("Call Webhook ProcessOrder PACS: " + jsonData);
                                    var pacsRESTfulUrl = url;
                                    log.Info("Webhook PACS: " + pacsRESTfulUrl);
                                    GroupWebhookHistory history = new GroupWebhookHistory()
                                    {
                                        TriggerId = webhookTrigger.Id,
                                        EventName = webhookTrigger.EventName,
                                        GroupId = webhookTrigger.GroupId,
                                        Url = url,
                                        SecretKey = secretKey,
                                        RequestData = jsonData
                                    };

                                    // send to PACS
                                    try
                                    {

                                        // An empty third argument, as in the creation call to
                                        // PACS.
                                        var rs = Utilities.Utilities.PostJsonString(pacsRESTfulUrl, jsonData, "");
                                        history.HTTPCode = 200;
                                        log.Info("Result from Webhook CancelOrder PACS: " + rs);
                                        // Unlike the creation branch, ResponseData keeps the raw
                                        // JSON reply. HTTPCode is set to 200 before decoding, and
                                        // a decode failure overwrites both values in the catch.
                                        history.ResponseData = rs;
                                        var rsObj = JsonConvert.DeserializeObject<BaseRESTfulMessage>(rs);
                                        var retMsg = DoctorServer.Utilities.Utilities.Base64Decode(rsObj.message);
                                        log.Info("Result from Webhook CancelOrder PACS Decode: " + retMsg);
                                        // A cancellation counts as accepted when the decoded reply
                                        // contains AA| followed by the order's ReferenceID. CA is
                                        // then posted upstream for the sub-clinical visit.
                                        if (retMsg.Contains(("AA|" + subClinicalVisit.ReferenceID)))
                                        {
                                            log.Info("Result from Webhook ProcessOrder PACS: Success");
                                            UpdateSubcinicalStatusToHIS(groupId, "CA", subClinincalVisitId.ToString(), patient, doctor);
                                        }
                                        else if (retMsg.Contains(("AE|" + subClinicalVisit.ReferenceID)) && retMsg.Contains("ERR|||^204||^10"))
                                        {
                                            // An AE (application error) for this order that also
                                            // contains this exact ERR fragment is treated as a
                                            // successful cancellation, and CA is posted as well.
                                            log.Info("Result from Webhook ProcessOrder PACS: Success");
                                            //Case 3: Pacs da gui len thong bao cho bac sĩ đã đọc, ca đã hủy ở PACS, nhưng vẫn gửi từ HIS xuống respone là AE
                                            UpdateSubcinicalStatusToHIS(groupId, "CA", subClinincalVisitId.ToString(), patient, doctor);
                                        }
                                        else
                                        {
                                            // Any other reply is a refused cancellation, and
                                            // Orther decides what follows. DEL_FROM_HIS reverts
                                            // the deletion and reports CF; AUTO reverts and
                                            // notifies the doctor; any other value only logs.
                                            log.Info("Result from Webhook ProcessOrder PACS: Fail Không thể xóa chỉ định");
                                            //Gửi lỗi lên his - request từ HIS dùng DEL_FROM_HIS
                                            if (addFromHIS == Constants.SYSTEM_ACTION.DEL_FROM_HIS)
                                            {
                                                //Rollback lại trạng thái chỉ định cũ
                                                subClinicalVisitRepository.RevertDeleteSubClinicalResult(subClinicalVisit.Id, visit.Id);
                                                // The revert runs first and CF is posted after it,
                                                // keyed by the sub-clinical visit id from the
                                                // message.
                                                UpdateSubcinicalStatusToHIS(groupId, "CF", subClinincalVisitId.ToString(), null, null);
                                            }
                                            else if (addFromHIS == Constants.SYSTEM_ACTION.AUTO)
                                            {
                                                //Rollback lại trạng thái chỉ định cũ
                                                subClinicalVisitRepository.RevertDeleteSubClinicalResult(subClinicalVisit.Id, visit.Id);

                                                //Thông báo cho bác sĩ xóa không thành công
                                                PushNotificationToClient("Xóa chỉ định " + subClinicalVisit.Name + " của BN " + patient.FullName + " không thành công", NotificationType.DeleleCLSFail, "Xóa chỉ định không thành công", "Hủy chỉ định", subClinicalVisit.ReferenceID, doctor);
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // A transport or decode failure records 500 but neither
                                        // reverts the deletion nor notifies anyone.
                                        log.Fatal(ex);
                                        history.HTTPCode = 500;
                                        history.ResponseData = "";

                                    }
                                    groupWebhookHistoryRepository.AddHistory(history);
                                }
                                else
                                {
                                    log.Info("Config PacsOrderCancelled: false");
                                }
                            }
                        }
                        else
                        {
                            // Reached when no sub-clinical visit matches; no history row is
                            // written.
                            log.Info("Config PacsOrderCancelled: Khong tim thay chi dinh cho ca kham.");
                        }
                    }
                }
                else if (baseMessage.MessageID == 1013)
                {
                    //Xóa chỉ định Lis
                    log.Info("Xoa chi dinh lis: " + baseMessage.GroupId + " - " + baseMessage.ReferenceId);
                    // MessageID 1013 cancels a lab order at LIS by sending the
                    // GenerateOMI21Message order with control code CA. The reply is matched
                    // against the visit's TestSampleId, which GenerateOMI21Message uses as the lab
                    // order number.
                    var strGrId = baseMessage.GroupId;
                    var strRefId = baseMessage.ReferenceId;
                    var addFromHIS = baseMessage.Orther;
                    ObjectId groupId = ObjectId.Empty;
                    ObjectId subClinincalVisitId = ObjectId.Empty;

                    ObjectId.TryParse(strGrId, out groupId);
                    ObjectId.TryParse(strRefId, out subClinincalVisitId);
                    var webhookTrigger = new GroupWebhookTrigger()
                    {
                        EventName = baseMessage.EventName,
                        WebhookMessageID = baseMessage.MessageID,
                        GroupId = groupId,
                        ReferenceId = subClinincalVisitId,
                        CreatedDate = DateTime.Now,
                        Id = ObjectId.GenerateNewId()
                    };
                    groupWebhookTriggerRepository.AddWebhookTrigger(webhookTrigger);
                    var lstWebhookEventAvailable = groupWebhookRepository.GetWebhookByGroupAndEvent(groupId, baseMessage.EventName);
                    log.Info("danh sach webhook fl xoa chi dinh nhom: " + lstWebhookEventAvailable.Count().ToString());
                    if (lstWebhookEventAvailable != null)
                    {
                        log.Info("Config LisOrderCancelled: true");

                        // Same lookup as in the imaging cancel branch; a missing record only logs.
                        var subClinicalVisit = subClinicalVisitRepository.GetByIdAndDeleted(subClinincalVisitId);
                        if (subClinicalVisit != null)
                        {
                            var subClinincalOrder = subClinicalOrderRepository.GetById(subClinicalVisit.SubClinicalOrderId.ToString());
                            Visit visit = visitRepository.GetVisit(subClinicalVisit.VisitId);
                            Patient patient = patientRepository.GetPatientById(visit.PatientId);
                            // After these lookups, subClinicalVisit.Id is passed as the
                            // place-order number, the same role clinicalVisitId plays in 1001. The
                            // resulting text is then base64-wrapped once for all webhooks.
                            User doctor = doctorRepository.GetDoctorById(visit.DoctorId);
                            //create REST message 
                            string newMessage = GenerateOMI21Message(patient, visit, doctor, subClinincalOrder, subClinicalVisit.Id).ToOMLO21String("CA");
                            log.Info("Hl7MsgOMI_O23 Xoa Chi Dinh Call Webhook LisOrderCancelled: " + newMessage);
                            string base64ImagingOrderMessage = Utilities.Utilities.Base64Encode(newMessage);
                            string jsonData = JsonConvert.SerializeObject(new BaseRESTfulMessage() { message = base64ImagingOrderMessage });
                            foreach (GroupWebhook webhook in lstWebhookEventAvailable)
                            {
                                string url = webhook.Url;
                                string secretKey = webhook.SecretKey;
                                log.Info("Webhook: url -> " + url);
                                log.Info("Webhook: chi dinh lis -> " + "Mã CĐ DP" + ": " + strRefId);
                                if (webhook.Events.Where(t => t.EventName == baseMessage.EventName && t.EventActive).FirstOrDefault() != null)
                                {
                                    log.Info("Call Webhook LisOrderCancelled: " + jsonData);
                                    GroupWebhookHistory history = new GroupWebhookHistory()
                                    {
                                        TriggerId = webhookTrigger.Id,
                                        EventName = webhookTrigger.EventName,
                                        GroupId = webhookTrigger.GroupId,
                                        Url = url,
                                        SecretKey = secretKey,
                                        RequestData = jsonData
                                    };
                                    // send to LIS
                                    try
                                    {

                                        // An empty third argument is passed here, although the
                                        // 1001 creation call passes the webhook's SecretKey.
                                        var rs = Utilities.Utilities.PostJsonString(url, jsonData, "");
                                        history.HTTPCode = 200;
                                        history.ResponseData = rs;
                                        log.Info("Result from Webhook LisOrderCancelled Decode: " + rs);
                                        var testSampelId = visit.TestSampleId;
                                        // AA| followed by TestSampleId counts as accepted. The
                                        // match runs on the raw reply, which is not base64-decoded
                                        // in this branch.
                                        if (rs.Contains(("AA|" + testSampelId)))
                                        {
                                            log.Info("Result from Webhook LisOrderCancelled: Success");
                                            UpdateSubcinicalStatusToHIS(groupId, "CA", subClinincalVisitId.ToString(), patient, doctor);
                                        }
                                        else if (rs.Contains(("AE|" + testSampelId)))
                                        {
                                            // An AE for the same sample is also treated as
                                            // cancelled, and CA is posted upstream just as for AA.
                                            log.Info("Result from Webhook LisOrderCancelled: ERR|||^101||^1|OrderCode|Không tồn tại chỉ định ");
                                            UpdateSubcinicalStatusToHIS(groupId, "CA", subClinincalVisitId.ToString(), patient, doctor);
                                        }
                                        else
                                        {
                                            // Other replies take the same Orther-based path as the
                                            // imaging cancel: DEL_FROM_HIS reverts and reports CF,
                                            // AUTO reverts and notifies, and anything else only
                                            // logs.
                                            log.Info("ERR from Webhook LisOrderCancelled: Không thể xóa chỉ định");
                                            //Gửi lỗi lên his - request từ HIS dùng DEL_FROM_HIS
                                            if (addFromHIS == Constants.SYSTEM_ACTION.DEL_FROM_HIS)
                                            {
                                                //Rollback lại trạng thái chỉ định cũ
                                                subClinicalVisitRepository.RevertDeleteSubClinicalResult(subClinicalVisit.Id, visit.Id);
                                                UpdateSubcinicalStatusToHIS(groupId, "CF", subClinincalVisitId.ToString(), null, null);
                                            }
                                            else if (addFromHIS == Constants.SYSTEM_ACTION.AUTO)
                                            {
                                                // The notification here refers to strRefId, the
                                                // sub-clinical visit id from the message, whereas
                                                // the imaging cancel passes the ReferenceID.
                                                string content = "Xóa chỉ định " + subClinicalVisit.Name + " của BN " + patient.FullName + " không thành công";
                                                //Rollback lại trạng thái chỉ định cũ
                                                subClinicalVisitRepository.RevertDeleteSubClinicalResult(subClinicalVisit.Id, visit.Id);

                                                //Thông báo cho bác sĩ xóa không thành công
                                                PushNotificationToClient(content, NotificationType.DeleleCLSFail, "Xóa chỉ định không thành công", "Hủy chỉ định", strRefId, doctor);
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // As in the imaging cancel, a thrown exception records 500
                                        // without reverting or notifying.
                                        log.Fatal(ex);
                                        history.HTTPCode = 500;
                                        history.ResponseData = "";
                                    }
                                    groupWebhookHistoryRepository.AddHistory(history);
                                }
                                else
                                {
                                    log.Info("Config LisOrderCancelled: false");
                                }
                            }
                        }
                        else
                        {
                            log.Info("Config LisOrderCancelled: Khong tim thay chi dinh cho ca kham.");
                        }
                    }
                }
                else if (baseMessage.MessageID == 1004)
                {
                    // MessageID 1004 posts the visit's current conclusion to each webhook as JSON,
                    // with Status 0 and the requesting user taken from Orther.
                    log.Info("Webhook UpdateVisitConclusion: " + baseMessage.ReferenceId);
                    var strGrId = baseMessage.GroupId;
                    var strRefId = baseMessage.ReferenceId;
                    ObjectId groupId = ObjectId.Empty;
                    ObjectId visitId = ObjectId.Empty;

                    ObjectId.TryParse(strGrId, out groupId);
                    ObjectId.TryParse(strRefId, out visitId);
                    var webhookTrigger = new GroupWebhookTrigger()
                    {
                        EventName = baseMessage.EventName,
                        WebhookMessageID = baseMessage.MessageID,
                        GroupId = groupId,
                        ReferenceId = visitId,
                        CreatedDate = DateTime.Now,
                        Id = ObjectId.GenerateNewId()
                    };
                    groupWebhookTriggerRepository.AddWebhookTrigger(webhookTrigger);
                    var lstWebhookEventAvailable = groupWebhookRepository.GetWebhookByGroupAndEvent(groupId, baseMessage.EventName);
                    // The visit is loaded after the trigger is saved. A missing visit or a null
                    // webhook list ends the branch with only the trigger written.
                    Visit visit = visitRepository.GetVisit(visitId);
                    if (visit != null && lstWebhookEventAvailable != null)
                    {
                        foreach (GroupWebhook webhook in lstWebhookEventAvailable)
                        {
                            string url = webhook.Url;
                            string secretKey = webhook.SecretKey;
                            log.Info("Webhook: url -> " + url);
                            log.Info("Webhook: update visit conclusion -> " + strRefId);

                            // Orther is deserialized once per webhook. A null or malformed Orther
                            // throws into the outer catch, which also skips any remaining
                            // webhooks.
                            WebhookOtherData model = JsonConvert.DeserializeObject<WebhookOtherData>(baseMessage.Orther);

                            // The conclusion is read from the stored visit, not from the message,
                            // so the text sent is whatever is saved when this runs.
                            var requestData = JsonConvert.SerializeObject(new { VisitId = visitId.ToString(), Status = 0, UserId = model.currentUser, Conclusion = visit.Conclusion });
                            GroupWebhookHistory history = new GroupWebhookHistory()
                            {
                                TriggerId = webhookTrigger.Id,
                                EventName = webhookTrigger.EventName,
                                GroupId = webhookTrigger.GroupId,
                                Url = url,
                                SecretKey = secretKey,
                                RequestData = requestData
                            };

                            try
                            {
                                // HIS calls in this method pass the HL7ApiKey app setting as the
                                // third argument.
                                var rs = Utilities.Utilities.PostJsonString(url, requestData, ConfigurationManager.AppSettings["HL7ApiKey"]);
                                history.HTTPCode = 200;
                                log.Info("Result from Webhook UpdateVisitConclusion HIS: " + rs);
                                history.ResponseData = rs;
                            }
                            catch (Exception e)
                            {
                                history.HTTPCode = 500;
                                history.ResponseData = "";
                                log.Info("Result from Webhook UpdateVisitConclusion HIS Exception: " + e.Message);
                            }
                            // One history row per webhook, with the serialized request and either
                            // the raw reply or an empty string.
                            groupWebhookHistoryRepository.AddHistory(history);
                        }
                    }
                }
                else if (baseMessage.MessageID == 1014)
                {
                    // MessageID 1014 follows the same flow as 1004 but sends the visit's
                    // ClinicalInfomation as stored. The HL7 escaping used in the PACS messages is
                    // not applied.
                    log.Info("Webhook UpdateVisitClinicalInfo: " + baseMessage.ReferenceId);
                    var strGrId = baseMessage.GroupId;
                    var strRefId = baseMessage.ReferenceId;
                    ObjectId groupId = ObjectId.Empty;
                    ObjectId visitId = ObjectId.Empty;

                    ObjectId.TryParse(strGrId, out groupId);
                    ObjectId.TryParse(strRefId, out visitId);
                    var webhookTrigger = new GroupWebhookTrigger()
                    {
                        EventName = baseMessage.EventName,
                        WebhookMessageID = baseMessage.MessageID,
                        GroupId = groupId,
                        ReferenceId = visitId,
                        CreatedDate = DateTime.Now,
                        Id = ObjectId.GenerateNewId()
                    };
                    groupWebhookTriggerRepository.AddWebhookTrigger(webhookTrigger);
                    var lstWebhookEventAvailable = groupWebhookRepository.GetWebhookByGroupAndEvent(groupId, baseMessage.EventName);

                    Visit visit = visitRepository.GetVisit(visitId);
                    if (visit != null && lstWebhookEventAvailable != null)
                    {
                        foreach (GroupWebhook webhook in lstWebhookEventAvailable)
                        {
                            string url = webhook.Url;
                            string secretKey = webhook.SecretKey;
                            log.Info("Webhook: url -> " + url);
                            log.Info("Webhook: update visit Clinical Info -> " + strRefId);

                            // Orther must hold the currentUser field used as UserId; it is parsed
                            // per webhook, as in 1004.
                            WebhookOtherData model = JsonConvert.DeserializeObject<WebhookOtherData>(baseMessage.Orther);

                            // Status is fixed at 0 here, as in the conclusion update.
                            var requestData = JsonConvert.SerializeObject(new
                            {
                                VisitId = visitId.ToString(),
                                Status = 0,
                                UserId = model.currentUser,
                                ClinicalInfomation = visit.ClinicalInfomation,
                            });

                            GroupWebhookHistory history = new GroupWebhookHistory()
                            {
                                TriggerId = webhookTrigger.Id,
                                EventName = webhookTrigger.EventName,
                                GroupId = webhookTrigger.GroupId,
                                Url = url,
                                SecretKey = secretKey,
                                RequestData = requestData
                            };

                            try
                            {
                                var rs = Utilities.Utilities.PostJsonString(url, requestData, (ConfigurationManager.AppSettings["HL7ApiKey"]));
                                history.HTTPCode = 200;
                                log.Info("Result from Webhook UpdateVisitClinicalInfo HIS: " + rs);
                                history.ResponseData = rs;
                            }
                            catch (Exception e)
                            {
                                history.HTTPCode = 500;
                                history.ResponseData = "";
                                log.Info("Result from Webhook UpdateVisitClinicalInfo HIS Exception: " + e.Message);
                            }
                            groupWebhookHistoryRepository.AddHistory(history);
                        }
                    }
                }
                else if (baseMessage.MessageID == 1005)
                {
                    //Webhook: sync visit log
                    var strGrId = baseMessage.GroupId;
                    // MessageID 1005 forwards one visit log entry, carried as JSON in Orther,
                    // together with the visit id.
                    var strRefId = baseMessage.ReferenceId;
                    ObjectId groupId = ObjectId.Empty;
                    ObjectId visitId = ObjectId.Empty;

                    ObjectId.TryParse(strGrId, out groupId);
                    ObjectId.TryParse(strRefId, out visitId);
                    var webhookTrigger = new GroupWebhookTrigger()
                    {
                        EventName = baseMessage.EventName,
                        WebhookMessageID = baseMessage.MessageID,
                        GroupId = groupId,
                        ReferenceId = visitId,
                        CreatedDate = DateTime.Now,
                        Id = ObjectId.GenerateNewId()
                    };
                    groupWebhookTriggerRepository.AddWebhookTrigger(webhookTrigger);
                    var lstWebhookEventAvailable = groupWebhookRepository.GetWebhookByGroupAndEvent(groupId, baseMessage.EventName);

                    Visit visit = visitRepository.GetVisit(visitId);
                    if (visit != null && lstWebhookEventAvailable != null)
                    {
                        foreach (GroupWebhook webhook in lstWebhookEventAvailable)
                        {
                            string url = webhook.Url;
                            string secretKey = webhook.SecretKey;
                            log.Info("Webhook: url -> " + url);
                            log.Info("Webhook: sync visit log -> " + strRefId);

                            // Orther must deserialize to VisitLogString. Its Type is cast to int
                            // and its UserId converted to text for the request.
                            VisitLogString logData = JsonConvert.DeserializeObject<VisitLogString>(baseMessage.Orther);

                            VisitLogRequest visitLogs = new VisitLogRequest();
                            // VisitCode is set from the visit Id, not from ReferenceCode, so
                            // VisitCode and VisitId carry the same value. Username is sent empty.
                            visitLogs.VisitCode = visit.Id.ToString();
                            visitLogs.VisitId = visit.Id.ToString();
                            visitLogs.Content = logData.Content;
                            visitLogs.DateTime = logData.CreatedDate;
                            visitLogs.ReferInfo = logData.ReferInfo;
                            visitLogs.Type = (int)logData.Type;
                            visitLogs.UserDisplay = logData.ModifiedBy;
                            visitLogs.UserId = logData.UserId.ToString();
                            visitLogs.Username = "";

                            var jsonData = JsonConvert.SerializeObject(visitLogs);
                            GroupWebhookHistory history = new GroupWebhookHistory()
                            {
                                TriggerId = webhookTrigger.Id,
                                EventName = webhookTrigger.EventName,
                                GroupId = webhookTrigger.GroupId,
                                Url = url,
                                SecretKey = secretKey,
                                RequestData = jsonData
                            };

                            try
                            {
                                log.Info("Data Send Webhook SyncLog: " + jsonData);
                                // The full body is logged first, then posted with the HL7ApiKey
                                // setting.
                                var rs = Utilities.Utilities.PostJsonString(url, jsonData, (ConfigurationManager.AppSettings["HL7ApiKey"]));
                                history.HTTPCode = 200;
                                log.Info("Result from Webhook SyncLog: " + rs);
                                history.ResponseData = rs;
                            }
                            catch (Exception e)
                            {
                                history.HTTPCode = 500;
                                history.ResponseData = "";
                                log.Info("Result from Webhook SyncLog Exception: " + e.Message);
                            }
                            groupWebhookHistoryRepository.AddHistory(history);
                        }
                    }
                }
                else if (baseMessage.MessageID == 1007)
                {
                    //Webhook: get  info from his
                    var strGrId = baseMessage.GroupId;
                    // MessageID 1007 reports who performed a sub-clinical result. The approving
                    // doctor's and the technician's user names are mapped to user ids for the
                    // receiver.
                    var strRefId = baseMessage.ReferenceId;
                    ObjectId groupId = ObjectId.Empty;
                    ObjectId subClinicalResultId = ObjectId.Empty;

                    ObjectId.TryParse(strGrId, out groupId);
                    ObjectId.TryParse(strRefId, out subClinicalResultId);
                    var webhookTrigger = new GroupWebhookTrigger()
                    {
                        EventName = baseMessage.EventName,
                        WebhookMessageID = baseMessage.MessageID,
                        GroupId = groupId,
                        ReferenceId = subClinicalResultId,
                        CreatedDate = DateTime.Now,
                        Id = ObjectId.GenerateNewId()
                    };
                    groupWebhookTriggerRepository.AddWebhookTrigger(webhookTrigger);
                    var lstWebhookEventAvailable = groupWebhookRepository.GetWebhookByGroupAndEvent(groupId, baseMessage.EventName);

                    // ReferenceId names a SubClinicalResult here, not a visit or sub-clinical
                    // visit. The payload sends that result's SubClinicalVisitId.
                    SubClinicalResult subClinicalResult = subClinicalVisitRepository.GetSubClinicalResultById(subClinicalResultId);
                    if (subClinicalResult != null && lstWebhookEventAvailable != null)
                    {
                        foreach (GroupWebhook webhook in lstWebhookEventAvailable)
                        {
                            string url = webhook.Url;
                            string secretKey = webhook.SecretKey;
                            log.Info("Webhook: url -> " + url);
                            log.Info("Webhook: HISOrderInfo strRefId -> " + strRefId);
                            // AppprovedDoctorId and TechnicianId are looked up as user names; a
                            // user that is not found leaves the matching id unset in the request.
                            var doctor = usersRepository.GetUserByUserName(subClinicalResult.AppprovedDoctorId);
                            var ktv = usersRepository.GetUserByUserName(subClinicalResult.TechnicianId);
                            UpdateSubclinicalInfoRequest requestData = new UpdateSubclinicalInfoRequest();
                            requestData.SubClinicalVisitId = subClinicalResult.SubClinicalVisitId.ToString();
                            // For a deleted result, PerformerDoctorPmrId is sent as null and
                            // StatusService keeps its default, while the technician id is still
                            // sent when found. Otherwise StatusService is 2 and both ids are
                            // filled when their users exist.
                            if (subClinicalResult.IsDeleted)
                            {
                                requestData.PerformerDoctorPmrId = null;
                                if (ktv != null)
                                {
                                    requestData.SupporterPmrId = ktv.Id.ToString();
                                }
                            }
                            else
                            {
                                requestData.StatusService = 2;
                                if (doctor != null)
                                {
                                    requestData.PerformerDoctorPmrId = doctor.Id.ToString();
                                }
                                else
                                {
                                    log.Info("HISOrderInfo: doctorId not exist " + subClinicalResult.AppprovedDoctorId);
                                }
                                if (ktv != null)
                                {
                                    requestData.SupporterPmrId = ktv.Id.ToString();
                                }
                                else
                                {
                                    log.Info("HISOrderInfo: KTVId not exist " + subClinicalResult.TechnicianId);
                                }
                            }
                            // The request is serialized after the branch above, so ids left unset
                            // appear with whatever default UpdateSubclinicalInfoRequest gives
                            // them.
                            var jsonData = JsonConvert.SerializeObject(requestData);
                            log.Info("HISOrderInfo jsonData: " + jsonData);
                            GroupWebhookHistory history = new GroupWebhookHistory()
                            {
                                TriggerId = webhookTrigger.Id,
                                EventName = webhookTrigger.EventName,
                                GroupId = webhookTrigger.GroupId,
                                Url = url,
                                SecretKey = secretKey,
                                RequestData = jsonData
                            };

                            try
                            {
                                // Same call pattern as the other HIS updates: HL7ApiKey as the
                                // third argument, raw reply stored on success.
                                var rs = Utilities.Utilities.PostJsonString(url, jsonData, (ConfigurationManager.AppSettings["HL7ApiKey"]));
                                history.HTTPCode = 200;
                                log.Info("HISOrderInfo result: " + rs);
                                history.ResponseData = rs;
                            }
                            catch (Exception e)
                            {
                                history.HTTPCode = 500;
                                history.ResponseData = "";
                                log.Info("HISOrderInfo Exception: " + e.Message);
                            }
                            groupWebhookHistoryRepository.AddHistory(history);
                        }
                    }
                }
                else if (baseMessage.MessageID == 1008)
                {
                    //Webhook: update visit
                    var strGrId = baseMessage.GroupId;
                    // MessageID 1008 treats Orther as a ready request body and posts it unchanged.
                    // The visit is loaded only to check that it exists.
                    var strRefId = baseMessage.ReferenceId;
                    ObjectId groupId = ObjectId.Empty;
                    ObjectId visitId = ObjectId.Empty;

                    ObjectId.TryParse(strGrId, out groupId);
                    ObjectId.TryParse(strRefId, out visitId);
                    var webhookTrigger = new GroupWebhookTrigger()
                    {
                        EventName = baseMessage.EventName,
                        WebhookMessageID = baseMessage.MessageID,
                        GroupId = groupId,
                        ReferenceId = visitId,
                        CreatedDate = DateTime.Now,
                        Id = ObjectId.GenerateNewId()
                    };
                    groupWebhookTriggerRepository.AddWebhookTrigger(webhookTrigger);
                    var lstWebhookEventAvailable = groupWebhookRepository.GetWebhookByGroupAndEvent(groupId, baseMessage.EventName);

                    Visit visit = visitRepository.GetVisit(visitId);
                    if (visit != null && lstWebhookEventAvailable != null)
                    {
                        foreach (GroupWebhook webhook in lstWebhookEventAvailable)
                        {
                            string url = webhook.Url;
                            string secretKey = webhook.SecretKey;
                            log.Info("Webhook: url -> " + url);
                            log.Info("Webhook: update visit -> " + strRefId);

                            // The body is not validated here. The history row stores exactly the
                            // text that was posted.
                            var requestData = baseMessage.Orther;
                            GroupWebhookHistory history = new GroupWebhookHistory()
                            {
                                TriggerId = webhookTrigger.Id,
                                EventName = webhookTrigger.EventName,
                                GroupId = webhookTrigger.GroupId,
                                Url = url,
                                SecretKey = secretKey,
                                RequestData = requestData
                            };

                            try
                            {
                                var rs = Utilities.Utilities.PostJsonString(url, requestData, (ConfigurationManager.AppSettings["HL7ApiKey"]));
                                history.HTTPCode = 200;
                                log.Info("Result from Webhook UpdateVisit: " + rs);
                                history.ResponseData = rs;
                            }
                            catch (Exception e)
                            {
                                history.HTTPCode = 500;
                                history.ResponseData = "";
                                log.Info("Result from Webhook UpdateVisit Exception: " + e.Message);
                            }
                            groupWebhookHistoryRepository.AddHistory(history);
                        }
                    }
                }
                else if (baseMessage.MessageID == 1009)
                {
                    //Webhook: update patient
                    var strGrId = baseMessage.GroupId;
                    // MessageID 1009 is the same pass-through as 1008, gated on the patient
                    // existing instead of the visit.
                    var strRefId = baseMessage.ReferenceId;
                    ObjectId groupId = ObjectId.Empty;
                    ObjectId patientId = ObjectId.Empty;

                    ObjectId.TryParse(strGrId, out groupId);
                    ObjectId.TryParse(strRefId, out patientId);
                    var webhookTrigger = new GroupWebhookTrigger()
                    {
                        EventName = baseMessage.EventName,
                        WebhookMessageID = baseMessage.MessageID,
                        GroupId = groupId,
                        ReferenceId = patientId,
                        CreatedDate = DateTime.Now,
                        Id = ObjectId.GenerateNewId()
                    };
                    groupWebhookTriggerRepository.AddWebhookTrigger(webhookTrigger);
                    var lstWebhookEventAvailable = groupWebhookRepository.GetWebhookByGroupAndEvent(groupId, baseMessage.EventName);

                    // The patient record is used only for this existence check; nothing from it
                    // goes into the body.
                    Patient patient = patientRepository.GetPatientById(patientId);
                    if (patient != null && lstWebhookEventAvailable != null)
                    {
                        foreach (GroupWebhook webhook in lstWebhookEventAvailable)
                        {
                            string url = webhook.Url;
                            string secretKey = webhook.SecretKey;
                            log.Info("Webhook: url -> " + url);
                            log.Info("Webhook: update patient -> " + strRefId);

                            var requestData = baseMessage.Orther;
                            GroupWebhookHistory history = new GroupWebhookHistory()
                            {
                                TriggerId = webhookTrigger.Id,
                                EventName = webhookTrigger.EventName,
                                GroupId = webhookTrigger.GroupId,
                                Url = url,
                                SecretKey = secretKey,
                                RequestData = requestData
                            };

                            try
                            {
                                var rs = Utilities.Utilities.PostJsonString(url, requestData, (ConfigurationManager.AppSettings["HL7ApiKey"]));
                                history.HTTPCode = 200;
                                log.Info("Result from Webhook UpdateVisit: " + rs);
                                history.ResponseData = rs;
                            }
                            catch (Exception e)
                            {
                                history.HTTPCode = 500;
                                history.ResponseData = "";
                                log.Info("Result from Webhook UpdateVisit Exception: " + e.Message);
                            }
                            groupWebhookHistoryRepository.AddHistory(history);
                        }
                    }
                }
                else if (baseMessage.MessageID == 1011)
                {
                    //Webhook: update patient

                    var strGrId = baseMessage.GroupId;
                    // MessageID 1011 sends an HL7 v2.7 ADT message for the patient: an A08 update
                    // with height and weight when a visit is found, and an A01 otherwise. The
                    // message is encoded with NHapi's PipeParser and base64-wrapped.
                    var strRefId = baseMessage.ReferenceId;
                    ObjectId groupId = ObjectId.Empty;
                    ObjectId patientId = ObjectId.Empty;

                    ObjectId.TryParse(strGrId, out groupId);
                    ObjectId.TryParse(strRefId, out patientId);

                    var webhookTrigger = new GroupWebhookTrigger()
                    {
                        EventName = baseMessage.EventName,
                        WebhookMessageID = baseMessage.MessageID,
                        GroupId = groupId,
                        ReferenceId = patientId,
                        OtherReferenceId = baseMessage.OrtherReferenceId,
                        CreatedDate = DateTime.Now,
                        Id = ObjectId.GenerateNewId()
                    };
                    groupWebhookTriggerRepository.AddWebhookTrigger(webhookTrigger);
                    var lstWebhookEventAvailable = groupWebhookRepository.GetWebhookByGroupAndEvent(groupId, baseMessage.EventName);

                    Patient patient = patientRepository.GetPatientById(patientId);

                    if (patient != null && lstWebhookEventAvailable != null)
                    {
                        string content = "";
                        ObjectId visitId = ObjectId.Empty;
                        // OrtherReferenceId may name the visit. Absent or unparsable text leaves
                        // Empty and triggers the fallback below.
                        ObjectId.TryParse(baseMessage.OrtherReferenceId, out visitId);
                        //If not exist visit id, use latest
                        if (visitId == ObjectId.Empty)
                        {
                            // The fallback takes the patient's visit with the latest VisitDate.
                            // With no visits, visitId stays Empty and the A01 path runs.
                            var visit = visitRepository.GetVisitsByPatientId(patient.Id).OrderByDescending(t => t.VisitDate).FirstOrDefault();
                            visitId = visit != null ? visit.Id : ObjectId.Empty;
                        }
                        if (visitId != ObjectId.Empty)
                        {
                            //load visit info
                            //GroupDefaultVitalSign: cau hinh mac dinh chieu cao, can nang
                            Group group = groupRepository.GetById(groupId);
                            // The group must exist. Its BodyHeight and BodyWeight defaults drive
                            // the same observation lookups as in the 1000 branch.
                            var defaultHeight = group.DefaultObservationVitalSigns?.FirstOrDefault(t => t.Name == "BodyHeight");
                            var defaultWeight = group.DefaultObservationVitalSigns?.FirstOrDefault(t => t.Name == "BodyWeight");
                            double height = 0; double weight = 0;
                            var observationHeight = defaultHeight != null ? observationRepository.GetObservationByVisitId(visitId, ObjectId.Parse(defaultHeight.OTId)) : null;
                            try
                            {
                                // Same conversions as in the imaging order: a stored 172 gives
                                // 1.72, a weight of 65 stays 65, and a missing value leaves 0.
                                height = observationHeight != null ? Math.Round(observationHeight.ValueInteger.Value / 100.0, 4) : 0;
                            }
                            catch (Exception) { };
                            var observationWeight = defaultWeight != null ? observationRepository.GetObservationByVisitId(visitId, ObjectId.Parse(defaultWeight.OTId)) : null;
                            try
                            {
                                weight = observationWeight != null ? Math.Round(observationWeight.ValueInteger.Value / 1.0, 2) : 0;
                            }
                            catch (Exception) { };
                            //visit
                            var visit = visitRepository.GetVisit(visitId);
                            // Weight is passed before height, matching GenerateADTA08v27's
                            // parameter order, where cannang is weight and chieucao is height.
                            var adtMessage = GenerateADTA08v27(patient, visit, weight, height);
                            var generator = new PipeParser();
                            // PipeParser.Encode turns the NHapi object into HL7 pipe text with
                            // segments separated by carriage returns.
                            string encodedMessage = generator.Encode(adtMessage);
                            log.Info("Webhook: update UpdatePatientVisitHL7 -> " + encodedMessage);
                            content = Utilities.Utilities.Base64Encode(encodedMessage);
                        }
                        else
                        {
                            //create patient
                            var adtMessage = GenerateADTA01v27(patient);
                            // The A01 carries only patient and insurance data, because there is no
                            // visit to supply OBX or PV1 values.
                            var generator = new PipeParser();
                            string encodedMessage = generator.Encode(adtMessage);
                            log.Info("Webhook: update UpdatePatientVisitHL7 -> " + encodedMessage);
                            content = Utilities.Utilities.Base64Encode(encodedMessage);
                        }
                        // The body is built once, outside the loop, and reused for every webhook.
                        string jsonData = JsonConvert.SerializeObject(new BaseRESTfulMessage() { message = content });
                        foreach (GroupWebhook webhook in lstWebhookEventAvailable)
                        {
                            string url = webhook.Url;
                            string secretKey = webhook.SecretKey;
                            log.Info("Webhook: url -> " + url);
                            log.Info("Webhook: update UpdatePatientVisitHL7 -> " + strRefId);

                            GroupWebhookHistory history = new GroupWebhookHistory()
                            {
                                TriggerId = webhookTrigger.Id,
                                EventName = webhookTrigger.EventName,
                                GroupId = webhookTrigger.GroupId,
                                Url = url,
                                SecretKey = secretKey,
                            };

                            try
                            {
                                // RequestData is assigned inside the try but before anything that
                                // can throw, so it is present in history either way.
                                history.RequestData = jsonData;
                                log.Info("Call UpdatePatientVisitHL7: " + jsonData);
                                log.Info("UpdatePatientVisitHL7: " + url);
                                // The webhook's SecretKey is passed as the third argument on this
                                // call.
                                var rs = Utilities.Utilities.PostJsonString(url, jsonData, secretKey);
                                // The reply is decoded only as a check. A reply that is not base64
                                // JSON throws and is recorded as 500; a decodable one is stored
                                // raw with 200.
                                var rsObj = JsonConvert.DeserializeObject<BaseRESTfulMessage>(rs);
                                var retMsg = DoctorServer.Utilities.Utilities.Base64Decode(rsObj.message);
                                history.HTTPCode = 200;
                                log.Info("Result from Webhook UpdatePatientVisitHL7: " + rs);
                                history.ResponseData = rs;
                            }
                            catch (Exception e)
                            {
                                history.HTTPCode = 500;
                                history.ResponseData = "";
                                log.Info("Result from Webhook UpdatePatientVisitHL7 Exception: " + e.Message);
                            }
                            groupWebhookHistoryRepository.AddHistory(history);
                        }
                    }

                }
                else if (baseMessage.MessageID == 1018)
                {
                    //Webhook: update patient

                    var strGrId = baseMessage.GroupId;
                    // MessageID 1018 posts the patient's demographics as plain JSON to each
                    // webhook, keyed by OrtherReferenceId.
                    var strRefId = baseMessage.ReferenceId;
                    ObjectId groupId = ObjectId.Empty;
                    ObjectId patientId = ObjectId.Empty;

                    ObjectId.TryParse(strGrId, out groupId);
                    ObjectId.TryParse(strRefId, out patientId);

                    var webhookTrigger = new GroupWebhookTrigger()
                    {
                        EventName = baseMessage.EventName,
                        WebhookMessageID = baseMessage.MessageID,
                        GroupId = groupId,
                        ReferenceId = patientId,
                        OtherReferenceId = baseMessage.OrtherReferenceId,
                        CreatedDate = DateTime.Now,
                        Id = ObjectId.GenerateNewId()
                    };
                    groupWebhookTriggerRepository.AddWebhookTrigger(webhookTrigger);
                    var lstWebhookEventAvailable = groupWebhookRepository.GetWebhookByGroupAndEvent(groupId, baseMessage.EventName);

                    Patient patient = patientRepository.GetPatientById(patientId);
                    // Id comes from OrtherReferenceId, not the local patient id. Sex is the enum's
                    // integer value, BirthYear is null when DOB is null, and the address is
                    // assembled by GetPatientAddressFull.
                    if (patient != null && lstWebhookEventAvailable != null)
                    {
                        //call webhook
                        var jsonData = JsonConvert.SerializeObject(new
                        {
                            Id = baseMessage.OrtherReferenceId,
                            Name = patient.FullName,
                            Sex = (int)patient.Sex,
                            BirthDay = patient.DOB,
                            BirthYear = patient.DOB?.Year,
                            Address = Utilities.Utilities.GetPatientAddressFull(patient),
                            PhoneNo = patient.PhoneNo
                        });
                        foreach (GroupWebhook webhook in lstWebhookEventAvailable)
                        {
                            string url = webhook.Url;
                            log.Info("Webhook: url -> " + url);
                            log.Info("Webhook: update UpdatePatientToLIS -> " + strRefId);

                            // This history row has no SecretKey, and the call below passes an
                            // empty third argument.
                            GroupWebhookHistory history = new GroupWebhookHistory()
                            {
                                TriggerId = webhookTrigger.Id,
                                EventName = webhookTrigger.EventName,
                                GroupId = webhookTrigger.GroupId,
                                Url = url,
                            };

                            try
                            {
                                history.RequestData = jsonData;
                                log.Info("Call UpdatePatientToLIS: " + jsonData);
                                log.Info("UpdatePatientToLIS: " + url);
                                var rs = Utilities.Utilities.PostJsonString(url, jsonData, "");
                                // Deserializing the reply is only a shape check. A reply that
                                // fails it is recorded as 500 with an empty response.
                                var rsObj = JsonConvert.DeserializeObject<BaseRESTfulMessage>(rs);
                                history.HTTPCode = 200;
                                log.Info("Result from Webhook UpdatePatientToLIS: " + rs);
                                history.ResponseData = rs;
                            }
                            catch (Exception e)
                            {
                                history.HTTPCode = 500;
                                history.ResponseData = "";
                                log.Info("Result from Webhook UpdatePatientToLIS Exception: " + e.Message);
                            }
                            groupWebhookHistoryRepository.AddHistory(history);
                        }
                    }

                }
                else if (baseMessage.MessageID == 1010)
                {
                    // MessageID 1010 stores no trigger. Orther is taken as the status code and
                    // ReferenceId as the sub-clinical visit id, and both are forwarded unchanged
                    // to the status webhooks.
                    var strGrId = baseMessage.GroupId;
                    ObjectId groupId = ObjectId.Empty;
                    ObjectId.TryParse(strGrId, out groupId);
                    ObjectId visitId = ObjectId.Empty;
                    ObjectId.TryParse(baseMessage.ReferenceId, out visitId);
                    UpdateSubcinicalStatusToHIS(groupId, baseMessage.Orther, baseMessage.ReferenceId, null, null);
                }
                else if (baseMessage.MessageID == 1012)
                {
                    //query configed api
                    var strGrId = baseMessage.GroupId;
                    // MessageID 1012 builds a FHIR collection Bundle from the prescription and
                    // posts its JSON to the group's CreatePrescriptionHL7 webhooks. When the reply
                    // is valid, the prescription is marked Exported.
                    var strRefId = baseMessage.ReferenceId;
                    ObjectId groupId = ObjectId.Empty;
                    ObjectId prescriptionId = ObjectId.Empty;

                    ObjectId.TryParse(strGrId, out groupId);
                    ObjectId.TryParse(strRefId, out prescriptionId);
                    var webhookTrigger = new GroupWebhookTrigger()
                    {
                        EventName = baseMessage.EventName,
                        WebhookMessageID = baseMessage.MessageID,
                        GroupId = groupId,
                        ReferenceId = prescriptionId,
                        CreatedDate = DateTime.Now,
                        Id = ObjectId.GenerateNewId()
                    };
                    groupWebhookTriggerRepository.AddWebhookTrigger(webhookTrigger);
                    // The webhook lookup uses the fixed event name CreatePrescriptionHL7, while
                    // the trigger above records the message's EventName, so the two can differ.
                    var lstWebhookEventAvailable = groupWebhookRepository.GetWebhookByGroupAndEvent(groupId, "CreatePrescriptionHL7");
                    if (lstWebhookEventAvailable != null)
                    {
                        // Prescription, visit and patient are read once before the loop. A missing
                        // prescription throws on VisitId into the outer catch.
                        var precription = precriptionRepository.GetPrecriptionById(prescriptionId);
                        var visit = visitRepository.GetVisit(precription.VisitId);
                        var patient = patientRepository.GetPatientById(precription.PatientId);

                        // Hl7MedicalService builds the FHIR resources. They are appended in this
                        // order: encounter, patient, the resource from CreateMedical, the supply
                        // delivery, each medication request, and last the sending practitioner.
                        var practitioner = Hl7MedicalService.CreateMedical(precription);
                        var medicalRequestList = Hl7MedicalService.CreateListMedical(precription);
                        var encouter = Hl7MedicalService.CreateEncounter(visit);

                        var patientInfo = Hl7MedicalService.CreatePatient(patient);
                        var receiveLocation = Hl7MedicalService.CreateReciveLocation(precription);

                        Bundle medicalRequestBundle = new Bundle();
                        medicalRequestBundle.Type = Bundle.BundleType.Collection;

                        //Info encounter
                        Bundle.EntryComponent entryEncounter = new Bundle.EntryComponent();
                        entryEncounter.FullUrl = encouter.Id;
                        entryEncounter.Resource = encouter;
                        medicalRequestBundle.Entry.Add(entryEncounter);

                        //Info Patient
                        Bundle.EntryComponent entryPatient = new Bundle.EntryComponent();
                        entryPatient.FullUrl = patientInfo.Id;
                        entryPatient.Resource = patientInfo;
                        medicalRequestBundle.Entry.Add(entryPatient);

                        //Info Medical Composition
                        Bundle.EntryComponent entryMedicalRequest = new Bundle.EntryComponent();
                        entryMedicalRequest.FullUrl = patientInfo.Id;
                        entryMedicalRequest.Resource = practitioner;
                        medicalRequestBundle.Entry.Add(entryMedicalRequest);

                        //Thông tin nơi nhận
                        SupplyDelivery supplyDelivery = new SupplyDelivery();
                        // Destination is a local reference formed from # and the receive
                        // location's Id.
                        supplyDelivery.Destination = new ResourceReference()
                        {
                            Reference = "#" + receiveLocation.Id
                        };

                        Bundle.EntryComponent entrySupplyDelivery = new Bundle.EntryComponent();
                        entrySupplyDelivery.FullUrl = patientInfo.Id;
                        entrySupplyDelivery.Resource = supplyDelivery;
                        medicalRequestBundle.Entry.Add(entrySupplyDelivery);

                        //Info Medical Reqeust
                        foreach (var medicalRequest in medicalRequestList)
                        {
                            Bundle.EntryComponent entryMedicalInfo = new Bundle.EntryComponent();
                            entryMedicalInfo.FullUrl = patientInfo.Id;
                            entryMedicalInfo.Resource = medicalRequest;
                            medicalRequestBundle.Entry.Add(entryMedicalInfo);
                        }

                        // Total is taken before the sender Practitioner is appended. With 3
                        // medication requests, Total is 7 (4 fixed entries plus 3) while the
                        // bundle ends with 8 entries.
                        medicalRequestBundle.Total = medicalRequestBundle.Entry.Count;
                        // Orther must hold currentUser, the exporting user's id; a null or
                        // non-JSON Orther throws here.
                        var orherJson = JsonConvert.DeserializeObject<OrtherClass>(baseMessage.Orther);
                        ObjectId objExporter = ObjectId.Empty;
                        ObjectId.TryParse(orherJson.currentUser, out objExporter);
                        // The sender is identified by the currentUser text, used both as its
                        // identifier value and as the entry's FullUrl.
                        Practitioner practitionerBundle = new Practitioner();
                        practitionerBundle.Identifier.Add(new Identifier()
                        {
                            Value = orherJson.currentUser
                        });
                        Bundle.EntryComponent entrySentPractitioner = new Bundle.EntryComponent();
                        entrySentPractitioner.FullUrl = orherJson.currentUser;
                        entrySentPractitioner.Resource = practitionerBundle;
                        medicalRequestBundle.Entry.Add(entrySentPractitioner);
                        // The FHIR serializer from the Hl7.Fhir library produces the body, not
                        // Json.NET. It runs once and the result is reused for every webhook.
                        var requestData = new FhirJsonSerializer().SerializeToString(medicalRequestBundle);
                        // The exporter is fetched once; it is read only after a valid reply, for
                        // ExporterName.
                        var exporter = usersRepository.GetUserByUserId(objExporter);
                        foreach (GroupWebhook webhook in lstWebhookEventAvailable)
                        {
                            string url = webhook.Url;
                            string secretKey = webhook.SecretKey; //dung api key khac
                            try
                            {
                                log.Info("request from Webhook CreatePrescriptionHL7: " + requestData);

                                // The HL7ApiKey app setting is passed as the third argument.
                                var rs = Utilities.Utilities.PostJsonString(url, requestData, (ConfigurationManager.AppSettings["HL7ApiKey"]));

                                log.Info("Result from Webhook CreatePrescriptionHL7: " + rs);
                                var rsModel = JsonConvert.DeserializeObject<Result>(rs);
                                // A valid reply triggers the same update as the 1002 branch:
                                // OldStatus keeps the prior status, and ExportCode takes the
                                // reply's JsonData.
                                if (rsModel.IsValid)
                                {
                                    precription.OldStatus = precription.Status;
                                    precription.Status = PrescriptionStatus.Exported;
                                    precription.ExporterId = objExporter;
                                    precription.ExporterName = exporter.GetFullName();
                                    precription.ExportCode = rsModel.JsonData.ToString();
                                    precriptionRepository.UpdateMedicationStatusAndCode(precription);
                                }
                            }
                            catch (Exception e)
                            {
                                // No GroupWebhookHistory row is written in this branch. Failures
                                // appear only as Error log entries, and the loop continues with
                                // the next webhook.
                                log.Error("Result from Webhook CreatePrescriptionHL7 Exception: " + e.Message);
                            }
                        }

                    }
                }
                else if (baseMessage.MessageID == 1015)
                {
                    //Webhook: update visit
                    log.Info("Webhook UpdateVisitDisease: " + baseMessage.ReferenceId);
                    // MessageID 1015 sends the codes of the visit's diseases, with Field set to
                    // VisitInfo.
                    var strGrId = baseMessage.GroupId;
                    var strRefId = baseMessage.ReferenceId;
                    ObjectId groupId = ObjectId.Empty;
                    ObjectId visitId = ObjectId.Empty;

                    ObjectId.TryParse(strGrId, out groupId);
                    ObjectId.TryParse(strRefId, out visitId);
                    var webhookTrigger = new GroupWebhookTrigger()
                    {
                        EventName = baseMessage.EventName,
                        WebhookMessageID = baseMessage.MessageID,
                        GroupId = groupId,
                        ReferenceId = visitId,
                        CreatedDate = DateTime.Now,
                        Id = ObjectId.GenerateNewId()
                    };
                    groupWebhookTriggerRepository.AddWebhookTrigger(webhookTrigger);
                    var lstWebhookEventAvailable = groupWebhookRepository.GetWebhookByGroupAndEvent(groupId, baseMessage.EventName);

                    Visit visit = visitRepository.GetVisit(visitId);
                    if (visit != null && lstWebhookEventAvailable != null)
                    {
                        foreach (GroupWebhook webhook in lstWebhookEventAvailable)
                        {
                            string url = webhook.Url;
                            string secretKey = webhook.SecretKey;
                            log.Info("Webhook: url -> " + url);
                            log.Info("Webhook: update UpdateVisitDisease -> " + strRefId);

                            var diseases = new List<string>();
                            // A null Diseases list becomes an empty array, so receivers always get
                            // a Diseases property.
                            diseases = visit.Diseases == null ? new List<string>() : visit.Diseases.Select(en => en.Code).ToList();
                            var requestData = JsonConvert.SerializeObject(new { VisitId = visitId.ToString(), Diseases = diseases, Field = "VisitInfo" });
                            GroupWebhookHistory history = new GroupWebhookHistory()
                            {
                                TriggerId = webhookTrigger.Id,
                                EventName = webhookTrigger.EventName,
                                GroupId = webhookTrigger.GroupId,
                                Url = url,
                                SecretKey = secretKey,
                                RequestData = requestData
                            };

                            try
                            {
                                var rs = Utilities.Utilities.PostJsonString(url, requestData, (ConfigurationManager.AppSettings["HL7ApiKey"]));
                                history.HTTPCode = 200;
                                log.Info("Result from Webhook UpdateVisitDisease HIS: " + rs);
                                history.ResponseData = rs;
                            }
                            catch (Exception e)
                            {
                                history.HTTPCode = 500;
                                history.ResponseData = "";
                                log.Info("Result from Webhook UpdateVisitDisease HIS Exception: " + e.Message);
                            }
                            groupWebhookHistoryRepository.AddHistory(history);
                        }
                    }
                }
                else if (baseMessage.MessageID == 1019)
                {
                    //Webhook: update visit
                    log.Info("Webhook UpdateVisitVitalSign: " + baseMessage.ReferenceId);
                    // MessageID 1019 sends the visit's vital-sign observations, each with its
                    // OTCode under the LOINC code system, plus the requesting user from Orther.
                    var strGrId = baseMessage.GroupId;
                    var strRefId = baseMessage.ReferenceId;
                    ObjectId groupId = ObjectId.Empty;
                    ObjectId visitId = ObjectId.Empty;

                    ObjectId.TryParse(strGrId, out groupId);
                    ObjectId.TryParse(strRefId, out visitId);
                    var webhookTrigger = new GroupWebhookTrigger()
                    {
                        EventName = baseMessage.EventName,
                        WebhookMessageID = baseMessage.MessageID,
                        GroupId = groupId,
                        ReferenceId = visitId,
                        CreatedDate = DateTime.Now,
                        Id = ObjectId.GenerateNewId()
                    };
                    groupWebhookTriggerRepository.AddWebhookTrigger(webhookTrigger);
                    var lstWebhookEventAvailable = groupWebhookRepository.GetWebhookByGroupAndEvent(groupId, baseMessage.EventName);

                    Visit visit = visitRepository.GetVisit(visitId);
                    if (visit != null && lstWebhookEventAvailable != null)
                    {
                        foreach (GroupWebhook webhook in lstWebhookEventAvailable)
                        {
                            string url = webhook.Url;
                            string secretKey = webhook.SecretKey;
                            log.Info("Webhook: url -> " + url);
                            log.Info("Webhook: update UpdateVisitDisease -> " + strRefId);

                            // Observations are fetched per webhook, filtered to the vital_signs
                            // category for this one visit.
                            var observations = observationRepository.GetObservationOfVisits(new List<ObjectId>() { visitId }, (int)ObservationCategory.vital_signs);
                            var lstVitalSign = new List<ObservationHIS>();
                            foreach (var obs in observations)
                            {
                                float value = 0;
                                // The value goes through its string form. Text that float.TryParse
                                // rejects becomes 0, and parsing uses the server's current
                                // culture.
                                float.TryParse(observationRepository.GetValue(obs).ToString(), out value);

                                lstVitalSign.Add(new ObservationHIS()
                                {
                                    CodeMap = obs.OTCode,
                                    CodeSystem = "LOINC",
                                    Value = value,
                                });
                            }

                            WebhookOtherData model = JsonConvert.DeserializeObject<WebhookOtherData>(baseMessage.Orther);
                            // Orther is parsed here for currentUser. A null or malformed Orther
                            // throws after the observations were already read.
                            var requestData = JsonConvert.SerializeObject(new { VisitId = visitId.ToString(), Observations = lstVitalSign, field = "VitalSign", UserId = model.currentUser });
                            GroupWebhookHistory history = new GroupWebhookHistory()
                            {
                                TriggerId = webhookTrigger.Id,
                                EventName = webhookTrigger.EventName,
                                GroupId = webhookTrigger.GroupId,
                                Url = url,
                                SecretKey = secretKey,
                                RequestData = requestData
                            };

                            try
                            {
                                var rs = Utilities.Utilities.PostJsonString(url, requestData, (ConfigurationManager.AppSettings["HL7ApiKey"]));
                                history.HTTPCode = 200;
                                log.Info("Result from Webhook UpdateVisitVitalSign HIS: " + rs);
                                history.ResponseData = rs;
                            }
                            catch (Exception e)
                            {
                                history.HTTPCode = 500;
                                history.ResponseData = "";
                                log.Info("Result from Webhook UpdateVisitVitalSign HIS Exception: " + e.Message);
                            }
                            groupWebhookHistoryRepository.AddHistory(history);
                        }
                    }
                }
                else if (baseMessage.MessageID == 1016)
                {
                    // MessageID 1016 first sends the visit's DiagnoseInit to the HIS webhooks. It
                    // then resends every PACS order returned by FilterUpdate2Pacs as an updated
                    // OMI^O23, each under its own trigger with event UpdateVisitDiagnoseInit2Pacs
                    // and message ID 1017.
                    log.Info("Webhook UpdateVisitDiagnoseInit: " + baseMessage.ReferenceId);
                    var strGrId = baseMessage.GroupId;
                    var strRefId = baseMessage.ReferenceId;
                    ObjectId groupId = ObjectId.Empty;
                    ObjectId visitId = ObjectId.Empty;

                    ObjectId.TryParse(strGrId, out groupId);
                    ObjectId.TryParse(strRefId, out visitId);
                    var webhookTrigger = new GroupWebhookTrigger()
                    {
                        EventName = baseMessage.EventName,
                        WebhookMessageID = baseMessage.MessageID,
                        GroupId = groupId,
                        ReferenceId = visitId,
                        CreatedDate = DateTime.Now,
                        Id = ObjectId.GenerateNewId()
                    };
                    groupWebhookTriggerRepository.AddWebhookTrigger(webhookTrigger);
                    var lstWebhookEventAvailable = groupWebhookRepository.GetWebhookByGroupAndEvent(groupId, baseMessage.EventName);
                    Visit visit = visitRepository.GetVisit(visitId);

                    //GroupDefaultVitalSign: cau hinh mac dinh chieu cao, can nang
                    Group group = groupRepository.GetById(groupId);
                    // The group is loaded before the visit check because its height and weight
                    // defaults are needed in the PACS part further down.
                    var defaultHeight = group.DefaultObservationVitalSigns?.FirstOrDefault(t => t.Name == "BodyHeight");
                    var defaultWeight = group.DefaultObservationVitalSigns?.FirstOrDefault(t => t.Name == "BodyWeight");

                    if (visit != null && lstWebhookEventAvailable != null)
                    {
                        foreach (GroupWebhook webhook in lstWebhookEventAvailable)
                        {
                            string url = webhook.Url;
                            string secretKey = webhook.SecretKey;
                            log.Info("Webhook: url -> " + url);
                            log.Info("Webhook: update UpdateVisitDiagnoseInit -> " + strRefId);

                            // The diagnosis is sent as stored, with Field set to VisitInfo.
                            var requestData = JsonConvert.SerializeObject(new { VisitId = visitId.ToString(), DiagnoseInit = visit.DiagnoseInit, Field = "VisitInfo" });
                            GroupWebhookHistory history = new GroupWebhookHistory()
                            {
                                TriggerId = webhookTrigger.Id,
                                EventName = webhookTrigger.EventName,
                                GroupId = webhookTrigger.GroupId,
                                Url = url,
                                SecretKey = secretKey,
                                RequestData = requestData
                            };

                            try
                            {
                                var rs = Utilities.Utilities.PostJsonString(url, requestData, (ConfigurationManager.AppSettings["HL7ApiKey"]));
                                history.HTTPCode = 200;
                                log.Info("Result from Webhook UpdateVisitDiagnoseInit HIS: " + rs);
                                history.ResponseData = rs;
                            }
                            catch (Exception e)
                            {
                                history.HTTPCode = 500;
                                history.ResponseData = "";
                                log.Info("Result from Webhook UpdateVisitDiagnoseInit HIS Exception: " + e.Message);
                            }
                            groupWebhookHistoryRepository.AddHistory(history);
                        }
                    }


                    //Update to Pacs
                    var filter = subClinicalVisitRepository.FilterUpdate2Pacs(new FilterUpdate2PacsRequest() { VisitId = visitId });
                    // The PACS part runs whether or not any HIS webhook was found above; a null or
                    // empty filter result ends the branch.
                    if (filter != null && filter.Count > 0)
                    {
                        //Call webhook update
                        foreach (var subClinical in filter)
                        {
                            #region engage webhook              
                            // Each order gets its own trigger, so history rows for different
                            // orders do not share a TriggerId. OtherReferenceId is copied from the
                            // message.
                            var pacsWebhookTrigger = new GroupWebhookTrigger()
                            {
                                EventName = "UpdateVisitDiagnoseInit2Pacs",
                                WebhookMessageID = 1017,
                                GroupId = groupId,
                                ReferenceId = subClinical.Id,
                                OtherReferenceId = baseMessage.OrtherReferenceId,
                                CreatedDate = DateTime.Now,
                                Id = ObjectId.GenerateNewId()
                            };
                            groupWebhookTriggerRepository.AddWebhookTrigger(pacsWebhookTrigger);
                            // The webhook list variable from the HIS part is reused and refetched
                            // for each order.
                            lstWebhookEventAvailable = groupWebhookRepository.GetWebhookByGroupAndEvent(groupId, "UpdateVisitDiagnoseInit2Pacs");
                            log.Info(lstWebhookEventAvailable?.Select(t => t.Url).ToList().ToJson());
                            if (lstWebhookEventAvailable != null)
                            {
                                foreach (GroupWebhook webhook in lstWebhookEventAvailable)
                                {
                                    string url = webhook.Url;
                                    string secretKey = webhook.SecretKey;
                                    log.Info("Webhook: url -> " + url);
                                    log.Info("Webhook: cap nhat chi dinh pacs -> " + strRefId);
                                    // Only webhooks with an active UpdateVisitDiagnoseInit2Pacs
                                    // entry in their Events list are called.
                                    if (webhook.Events.Where(t => t.EventName == "UpdateVisitDiagnoseInit2Pacs" && t.EventActive).FirstOrDefault() != null)
                                    {
                                        log.Info("Config UpdateVisitDiagnoseInit2Pacs: true");
                                        // The full sub-clinical visit is re-read by the id the
                                        // filter returned; a missing one skips the webhook.
                                        var subClinicalVisit = subClinicalVisitRepository.GetById(subClinical.Id);
                                        if (subClinicalVisit != null)
                                        {
                                            var subClinincalOrder = subClinicalOrderRepository.GetById(subClinicalVisit.SubClinicalOrderId.ToString());
                                            // Patient and doctor are looked up again for every
                                            // order and webhook pair.
                                            Patient patient = patientRepository.GetPatientById(visit.PatientId);
                                            User doctor = doctorRepository.GetDoctorById(visit.DoctorId);
                                            var dateOfMessage = DateTime.Now;
                                            var strDateOfMessage = dateOfMessage.ToString("yyyyMMddHHmmss");
                                            // This update message has no BHYT fields and no
                                            // execution place, and Facility is empty, unlike the
                                            // creation message in the 1000 branch.
                                            ImagingOrder imagingOrderMessage = new ImagingOrder()
                                            {
                                                SeedingApplication = "PMR",
                                                SeedingFacility = "PMR",
                                                ReceivingApplication = "PACS",
                                                DateOfMessage = strDateOfMessage,
                                                PatientId = patient.Code,
                                                PatientCode = patient.Code,
                                                PatientName = patient.FullName
                                            };


                                            //chieu cao
                                            double height = 0; double weight = 0;
                                            // Observations are looked up only when the group
                                            // default exists. ObjectId.Parse sits outside the try,
                                            // so a malformed OTId throws into the outer catch.
                                            if (defaultHeight != null)
                                            {
                                                var observationHeight = observationRepository.GetObservationByVisitId(visit.Id, ObjectId.Parse(defaultHeight?.OTId));
                                                try
                                                {
                                                    height = observationHeight != null ? Math.Round(observationHeight.ValueInteger.Value / 100.0, 4) : 0;
                                                }
                                                catch (Exception) { };
                                            }

                                            //can nang
                                            if (defaultWeight != null)
                                            {
                                                var observationWeight = observationRepository.GetObservationByVisitId(visit.Id, ObjectId.Parse(defaultWeight?.OTId));
                                                try
                                                {
                                                    weight = observationWeight != null ? Math.Round(observationWeight.ValueInteger.Value / 1.0, 2) : 0;
                                                }
                                                catch (Exception) { };
                                            }

                                            //set patient DOB YYYYMMDD
                                            if (!string.IsNullOrEmpty(patient.DOBString))
                                            {
                                                var dobSplit = patient.DOBString.Split("/");
                                                if (dobSplit.Length == 3)
                                                {
                                                    imagingOrderMessage.DateOfBirth = dobSplit[2] + dobSplit[1] + dobSplit[0];
                                                }
                                            }
                                            else
                                            {
                                                imagingOrderMessage.DateOfBirth = patient.DOB?.ToString("yyyyMMdd") ?? "";
                                            }

                                            //sex M/F/O/U
                                            var strSex = "O";
                                            if (patient.Sex == Sex.Male)
                                            {
                                                strSex = "M";
                                            }
                                            else if (patient.Sex == Sex.Female)
                                            {
                                                strSex = "F";
                                            }
                                            else if (patient.Sex == Sex.Other)
                                            {
                                                strSex = "U";

                                            }
                                            else if (patient.Sex == Sex.Unknown)
                                            {
                                                strSex = "N";
                                            }
                                            imagingOrderMessage.Sex = strSex;
                                            imagingOrderMessage.PatientRace = "";
                                            imagingOrderMessage.PatientAddress = visit.Address;
                                            imagingOrderMessage.PatientPhone = patient.PhoneNo;
                                            imagingOrderMessage.Room = visit.RoomName;
                                            imagingOrderMessage.Bed = "";
                                            imagingOrderMessage.Facility = "";
                                            imagingOrderMessage.OrderNumber = !string.IsNullOrEmpty(subClinicalVisit.ReferenceID) ? (subClinicalVisit.ReferenceID) : subClinicalVisit.Id.ToString();
                                            imagingOrderMessage.DateOfOrder = strDateOfMessage;
                                            imagingOrderMessage.DoctorId = doctor != null ? doctor.Id.ToString() : "";
                                            imagingOrderMessage.DoctorName = doctor != null ? doctor.GetFullName() : "";
                                            imagingOrderMessage.DoctorDegree = "";
                                            imagingOrderMessage.IdentifierId = subClinincalOrder.Code;
                                            imagingOrderMessage.IdentifierText = subClinincalOrder.Name;
                                            imagingOrderMessage.DateOfRequested = strDateOfMessage;
                                            // DiagnoseInit is passed without the delimiter
                                            // escaping the 1000 branch applies, while clinical
                                            // information still gets the line-break escaping.
                                            imagingOrderMessage.Diagnose = visit.DiagnoseInit;
                                            imagingOrderMessage.ClinicalInfo = visit.ClinicalInfomation;
                                            imagingOrderMessage.ClinicalInfo = string.IsNullOrEmpty(imagingOrderMessage.ClinicalInfo) ? "" : imagingOrderMessage.ClinicalInfo.Replace("\n\r", "\\X0A\\").Replace("\r", "\\X0A\\").Replace("\r\n", "\\X0A\\").Replace("\n", "\\X0A\\");
                                            imagingOrderMessage.ClinicalInfo = string.IsNullOrEmpty(imagingOrderMessage.ClinicalInfo) ? "" : imagingOrderMessage.ClinicalInfo.Replace(LF, "\\X0A\\");
                                            imagingOrderMessage.Modality = subClinincalOrder.Modality;
                                            log.Info("Hl7MsgOMI_O23 Cap nhat Chi Dinh Call Webhook ProcessOrder PACS: ClinicalInfo -> " + imagingOrderMessage.ClinicalInfo);
                                            imagingOrderMessage.Height = height;
                                            imagingOrderMessage.Weight = weight;
                                            imagingOrderMessage.VisitId = visit.Id.ToString();
                                            imagingOrderMessage.VisitCode = !string.IsNullOrEmpty(visit.ReferenceCode) ? visit.ReferenceCode : visit.Id.ToString();
                                            imagingOrderMessage.ExpectedAvailabilityDateTime = visit.VisitDate.ToString("yyyyMMddHHmmss");
                                            // The update variant from ImagingOrder is used here
                                            // instead of the creation text.
                                            var strImagingOrderMessage = imagingOrderMessage.ToOMIO23UpdateString();
                                            log.Info("Hl7MsgOMI_O23 Cap nhat Chi Dinh Call Webhook ProcessOrder PACS: " + strImagingOrderMessage);
                                            string base64ImagingOrderMessage = Utilities.Utilities.Base64Encode(strImagingOrderMessage);
                                            string jsonData = JsonConvert.SerializeObject(new BaseRESTfulMessage() { message = base64ImagingOrderMessage });

                                            log.Info("Call Webhook ProcessOrder PACS: " + jsonData);
                                            var pacsRESTfulUrl = url;
                                            log.Info("Webhook PACS: " + pacsRESTfulUrl);
                                            GroupWebhookHistory history = new GroupWebhookHistory()
                                            {
                                                TriggerId = pacsWebhookTrigger.Id,
                                                EventName = pacsWebhookTrigger.EventName,
                                                GroupId = pacsWebhookTrigger.GroupId,
                                                Url = url,
                                                SecretKey = secretKey,
                                                RequestData = jsonData
                                            };

                                            // send to PACS
                                            try
                                            {
                                                // An empty third argument, as in the other PACS
                                                // calls.
                                                var rs = Utilities.Utilities.PostJsonString(pacsRESTfulUrl, jsonData, "");
                                                var rsObj = JsonConvert.DeserializeObject<BaseRESTfulMessage>(rs);
                                                var retMsg = DoctorServer.Utilities.Utilities.Base64Decode(rsObj.message);
                                                log.Info("Result from Webhook ProcessOrder PACS: " + retMsg);
                                                // The acknowledgement is decoded and stored but not
                                                // inspected, and no local status changes in this
                                                // branch.
                                                history.HTTPCode = 200;
                                                history.ResponseData = retMsg;
                                            }
                                            catch (Exception ex)
                                            {
                                                log.Fatal(ex);
                                                history.HTTPCode = 500;
                                                history.ResponseData = "";
                                            }
                                            groupWebhookHistoryRepository.AddHistory(history);
                                        }
                                    }
                                    else
                                    {
                                        log.Info("Config UpdateVisitDiagnoseInit2Pacs: false");
                                    }
                                }
                            }
                            #endregion
                        }
                    }
                }
                else if (baseMessage.MessageID == 1021)
                {
                    //Webhook: update visit
                    var strGrId = baseMessage.GroupId;
                    // MessageID 1021 sends a sub-clinical result (conclusion, description, reading
                    // doctor) to PACS as an ORUMessage. The trigger and the webhook lookup use the
                    // fixed event UpdateSubClinicalResult2Pacs, whatever the message's EventName.
                    var strRefId = baseMessage.ReferenceId;
                    var refOtherId = baseMessage.OrtherReferenceId;
                    // Orther must be a JSON object; JObject.Parse below throws on anything else.
                    var result = baseMessage.Orther;
                    ObjectId groupId = ObjectId.Empty;
                    ObjectId orderId = ObjectId.Empty;

                    ObjectId.TryParse(strGrId, out groupId);
                    ObjectId.TryParse(strRefId, out orderId);
                    var webhookTrigger = new GroupWebhookTrigger()
                    {
                        EventName = "UpdateSubClinicalResult2Pacs",
                        WebhookMessageID = 1021,
                        GroupId = groupId,
                        ReferenceId = orderId,
                        OtherReferenceId = baseMessage.OrtherReferenceId,
                        CreatedDate = DateTime.Now,
                        Id = ObjectId.GenerateNewId()
                    };
                    groupWebhookTriggerRepository.AddWebhookTrigger(webhookTrigger);
                    var lstWebhookEventAvailable = groupWebhookRepository.GetWebhookByGroupAndEvent(groupId, "UpdateSubClinicalResult2Pacs");
                    log.Info(lstWebhookEventAvailable?.Select(t => t.Url).ToList().ToJson());
                    if (lstWebhookEventAvailable != null)
                    {
                        foreach (GroupWebhook webhook in lstWebhookEventAvailable)
                        {
                            string url = webhook.Url;
                            string secretKey = webhook.SecretKey;
                            log.Info("Webhook: url -> " + url);
                            log.Info("Webhook: cap nhat chi dinh pacs -> " + strRefId);
                            if (webhook.Events.Where(t => t.EventName == "UpdateSubClinicalResult2Pacs" && t.EventActive).FirstOrDefault() != null)
                            {
                                log.Info("Config UpdateVisitDiagnoseInit2Pacs: true");
                                var subClinicalVisit = subClinicalVisitRepository.GetById(orderId);
                                if (subClinicalVisit != null)
                                {
                                    // Parsed once per webhook, after the sub-clinical visit is
                                    // found. The Conclusion, Description, DoctorName and Doctor
                                    // fields are used.
                                    var jsonObj = JObject.Parse(result).ToObject<UpdateSubclinicalResult2PacsResponse>();
                                    var subClinincalOrder = subClinicalOrderRepository.GetById(subClinicalVisit.SubClinicalOrderId.ToString());
                                    Visit visit = visitRepository.GetVisit(subClinicalVisit.VisitId);
                                    User doctor = doctorRepository.GetDoctorById(visit.DoctorId);

                                    var dateOfMessage = DateTime.Now;
                                    var strDateOfMessage = dateOfMessage.ToString("yyyyMMddHHmmss");


                                    // Patient data comes from the visit's own copies (PatientId,
                                    // PatientCode, PatientName, PatientSex), not from the patient
                                    // record. Sex maps Female to F and every other value to M.
                                    // OrderNumber prefers OrtherReferenceId and falls back to the
                                    // sub-clinical visit id.
                                    ORUMessage imagingOrderMessage = new ORUMessage()
                                    {
                                        SeedingApplication = "PMR",
                                        SeedingFacility = "PMR",
                                        ReceivingApplication = "PMRPACS",
                                        ReceivingFacility = "CYRETRO",
                                        DateOfMessage = strDateOfMessage,
                                        PatientId = visit.PatientId.ToString(),
                                        PatientCode = visit.PatientCode,
                                        PatientName = visit.PatientName,
                                        Sex = visit.PatientSex == Sex.Female ? "F" : "M",
                                        OrderNumber = string.IsNullOrEmpty(refOtherId) ? subClinicalVisit.Id.ToString() : refOtherId,
                                        IdentifierId = subClinincalOrder.Code,
                                        IdentifierText = subClinincalOrder.Name,
                                        DateOfRequested = strDateOfMessage,
                                        Conclusion = jsonObj.Conclusion,
                                        Description = jsonObj.Description,
                                        Modality = subClinincalOrder.Modality,
                                        PaticipantFullname = jsonObj.DoctorName,
                                        PaticipantUserName = jsonObj.Doctor,
                                    };
                                    // The text comes from the ORUMessage's own ToOMIO23String
                                    // method, then goes through the same base64 and JSON wrapping
                                    // as the other PACS calls.
                                    var strImagingOrderMessage = imagingOrderMessage.ToOMIO23String();
                                    log.Info("Hl7MsgOMI_O23 Cap nhat Chi Dinh Call Webhook ProcessOrder PACS: " + strImagingOrderMessage);
                                    string base64ImagingOrderMessage = Utilities.Utilities.Base64Encode(strImagingOrderMessage);
                                    string jsonData = JsonConvert.SerializeObject(new BaseRESTfulMessage() { message = base64ImagingOrderMessage });

                                    log.Info("Call Webhook ProcessOrder PACS: " + jsonData);
                                    var pacsRESTfulUrl = url;
                                    log.Info("Webhook PACS: " + pacsRESTfulUrl);
                                    GroupWebhookHistory history = new GroupWebhookHistory()
                                    {
                                        TriggerId = webhookTrigger.Id,
                                        EventName = webhookTrigger.EventName,
                                        GroupId = webhookTrigger.GroupId,
                                        Url = url,
                                        SecretKey = secretKey,
                                        RequestData = jsonData
                                    };

                                    // send to PACS
                                    try
                                    {
                                        var rs = Utilities.Utilities.PostJsonString(pacsRESTfulUrl, jsonData, "");
                                        var rsObj = JsonConvert.DeserializeObject<BaseRESTfulMessage>(rs);
                                        var retMsg = DoctorServer.Utilities.Utilities.Base64Decode(rsObj.message);
                                        log.Info("Result from Webhook ProcessOrder PACS: " + retMsg);
                                        // The decoded reply is stored, and the acknowledgement is
                                        // not inspected.
                                        history.HTTPCode = 200;
                                        history.ResponseData = retMsg;

                                    }
                                    catch (Exception ex)
                                    {
                                        log.Fatal(ex);
                                        history.HTTPCode = 500;
                                        history.ResponseData = "";

                                    }
                                    groupWebhookHistoryRepository.AddHistory(history);
                                }
                            }
                            else
                            {
                                log.Info("Config UpdateVisitDiagnoseInit2Pacs: false");
                            }
                            log.Info("Webhook UpdateVisitDiagnoseInit: " + baseMessage.ReferenceId);
                        }
                    }
                }
                else if (baseMessage.MessageID == 1020)
                {
                    // MessageID 1020 forwards Orther as the request body to the
                    // UpdateDoctorInfoHIS webhooks. ReferenceId is used only in the log.
                    var strGrId = baseMessage.GroupId;
                    ObjectId groupId = ObjectId.Empty;
                    ObjectId.TryParse(strGrId, out groupId);
                    UpdateDoctorToHIS(groupId, baseMessage.ReferenceId, baseMessage.Orther);
                }
            }
            catch (Exception ex)
            {
                // Any exception from a branch ends processing of this message here. Work already
                // done, such as the trigger row, earlier webhook calls and their history, is not
                // undone, and the message is not retried.
                log.Info("Exception:" + ex.StackTrace);
                log.Fatal(ex);
            }
        }

        /// <summary>
        /// Posts a sub-clinical status code to every UpdateSubclinicalStatus webhook of the group,
        /// with one history row each. Codes come from the branches above (ER, CA, CF) or from
        /// Orther in a 1010 message. No trigger row is stored here.
        /// </summary>
        private static void UpdateSubcinicalStatusToHIS(ObjectId groupId, string statusCode, string subClinicalVisitId, Patient patient, User doctor)
        {
            var lstWebhookEvent = groupWebhookRepository.GetWebhookByGroupAndEvent(groupId, "UpdateSubclinicalStatus");
            if (lstWebhookEvent != null)
            {
                foreach (GroupWebhook webhook in lstWebhookEvent)
                {
                    string url = webhook.Url;
                    string secretKey = webhook.SecretKey;
                    log.Info("Webhook: url -> " + url);
                    log.Info("Webhook: update Subcinical status -> " + subClinicalVisitId);

                    // The body has only two properties: the sub-clinical visit id as text and the
                    // status code.
                    var requestData = JsonConvert.SerializeObject(new { SubClinicalVisitId = subClinicalVisitId, Status = statusCode });
                    GroupWebhookHistory history = new GroupWebhookHistory()
                    {
                        TriggerId = ObjectId.GenerateNewId(),
                        EventName = "UpdateSubclinicalStatus",
                        GroupId = groupId,
                        Url = url,
                        SecretKey = secretKey,
                        RequestData = requestData
                    };

                    try
                    {
                        log.Info("Data Webhook update Subcinical Status: " + requestData);
                        // Exceptions are caught per webhook, so one failing endpoint does not stop
                        // the others. The caller is not told about failures.
                        var rs = DoctorServer.Utilities.Utilities.PostJsonString(url, requestData, ConfigurationManager.AppSettings["HL7ApiKey"]);
                        history.HTTPCode = 200;
                        history.ResponseData = rs;
                    }
                    catch (Exception e)
                    {
                        history.HTTPCode = 500;
                        history.ResponseData = "";
                        log.Info("Webhook: update Subcinical Status Exception: " + e.Message);
                    }
                    groupWebhookHistoryRepository.AddHistory(history);
                }
            }
        }

        /// <summary>
        /// Posts userRequest unchanged to each UpdateDoctorInfoHIS webhook of the group. msaId is
        /// used only in the log, and each history row gets a fresh TriggerId with no stored
        /// trigger.
        /// </summary>
        private static void UpdateDoctorToHIS(ObjectId groupId, string msaId, string userRequest)
        {
            var lstWebhookEvent = groupWebhookRepository.GetWebhookByGroupAndEvent(groupId, "UpdateDoctorInfoHIS");
            if (lstWebhookEvent != null)
            {
                foreach (GroupWebhook webhook in lstWebhookEvent)
                {
                    string url = webhook.Url;
                    string secretKey = webhook.SecretKey;
                    log.Info("Webhook: url -> " + url);
                    log.Info("Webhook: UpdateDoctorToHIS msaId-> " + msaId);

                    GroupWebhookHistory history = new GroupWebhookHistory()
                    {
                        TriggerId = ObjectId.GenerateNewId(),
                        EventName = "UpdateDoctorInfoHIS",
                        GroupId = groupId,
                        Url = url,
                        SecretKey = secretKey,
                        RequestData = userRequest
                    };

                    try
                    {
                        log.Info("Data Webhook update Subcinical Status: " + userRequest);
                        // As in the status update, the HL7ApiKey setting is passed and failures
                        // are caught per webhook.
                        var rs = DoctorServer.Utilities.Utilities.PostJsonString(url, userRequest, ConfigurationManager.AppSettings["HL7ApiKey"]);
                        history.HTTPCode = 200;
                        history.ResponseData = rs;
                    }
                    catch (Exception e)
                    {
                        history.HTTPCode = 500;
                        history.ResponseData = "";
                        log.Info("Webhook: update Subcinical Status Exception: " + e.Message);
                    }
                    groupWebhookHistoryRepository.AddHistory(history);
                }
            }
        }

        /// <summary>
        /// Stores a Notification for the doctor, then posts the same message to the URL in the
        /// PushNotificationUrl setting. It returns early when doctor is null. Nothing is caught
        /// here, so a missing setting or a failed post throws into the calling branch after the
        /// notification is already stored.
        /// </summary>
        private static void PushNotificationToClient(string message, NotificationType notificationType, string title, string referName, string strRefId, User doctor)
        {
            if (doctor == null) return;
            //thêm notify 
            Notification notification = new Notification();
            notification.UserId = doctor.Id;
            notification.Type = notificationType;
            notification.ContentHtml = message;
            // ReferenceInfo carries the id the caller passed, either the sub-clinical visit id or
            // its ReferenceID depending on the branch.
            notification.ReferenceInfo = strRefId;
            notification.ReferenceName = referName;
            notification.ActionHtml = string.Empty;
            notification.CreatedDate = DateTime.Now;
            notification.DateLog = DateTime.Now;
            notification.ImageLink = doctor.ImageUrl;
            _notificationRepository.InsertNotification(notification);

            // ToString on a missing setting throws here, after the insert above has already run.
            var notifyUrl = ConfigurationManager.AppSettings["PushNotificationUrl"].ToString();
            var dataRequestObj = new PushNotificationRequest()
            {
                Message = message,
                Title = title,
                Type = notificationType,
                UserId = doctor.Id.ToString(),
                ReferenceInfo = strRefId
            };

            var notifyRequestJsonData = JsonConvert.SerializeObject(dataRequestObj);
            // The reply is discarded; only an exception affects the caller.
            DoctorServer.Utilities.Utilities.PostJsonString(notifyUrl, notifyRequestJsonData, ConfigurationManager.AppSettings["HL7ApiKey"]);
        }

        /// <summary>
        /// Builds an HL7 v2.7 ADT^A01 from patient data alone: header, event time, identity,
        /// demographics and insurance. MSH and EVN share one timestamp, and the control id is a new
        /// ObjectId string, so each call yields a distinct id.
        /// </summary>
        private static NHapi.Model.V27.Message.ADT_A01 GenerateADTA01v27(Patient patient)
        {
            DateTime timeNow = DateTime.Now;
            string messageID = ObjectId.GenerateNewId().ToString();
            NHapi.Model.V27.Message.ADT_A01 message = new NHapi.Model.V27.Message.ADT_A01();
            // These are the standard component, repetition, escape and subcomponent delimiters;
            // the field separator | is supplied by the encoder.
            message.MSH.EncodingCharacters.Value = "^~\\&";
            message.MSH.SendingApplication.NamespaceID.Value = "PMR";
            message.MSH.SendingFacility.NamespaceID.Value = "PMR";
            message.MSH.ReceivingApplication.NamespaceID.Value = "PACS";
            message.MSH.ReceivingFacility.NamespaceID.Value = "DRAVONEX"; // HIS
            message.MSH.DateTimeOfMessage.SetLongDateWithFractionOfSecond(timeNow);
            message.MSH.MessageType.MessageCode.Value = "ADT";
            message.MSH.MessageType.TriggerEvent.Value = "A01";
            message.MSH.MessageType.MessageStructure.Value = "ADT_A01";
            message.MSH.MessageControlID.Value = messageID;
            // Processing ID P marks a production message.
            message.MSH.ProcessingID.ProcessingID.Value = "P";
            message.MSH.ProcessingID.ProcessingMode.Value = "Production";
            message.MSH.VersionID.VersionID.Value = "2.7";
            // AL asks for both accept and application acknowledgements in all cases.
            message.MSH.AcceptAcknowledgmentType.Value = "AL";
            message.MSH.ApplicationAcknowledgmentType.Value = "AL";
            message.MSH.CountryCode.Value = "VNM";
            // The first character-set repetition is set to UNICODE UTF-8 when NHapi returns it.
            var characterSet = message.MSH.GetCharacterSet(0);
            if (characterSet != null)
            {
                characterSet.Value = "UNICODE UTF-8";
            }

            message.EVN.RecordedDateTime.SetLongDateWithFractionOfSecond(timeNow);

            // Patient
            message.PID.SetIDPID.Value = patient.Id.ToString();
            // SetIDPID above carries the patient's ObjectId here, while the identifier list
            // carries the patient Code.
            message.PID.GetPatientIdentifierList(0).IDNumber.Value = patient.Code;
            // The whole FullName goes into the surname component, and no given name is set.
            message.PID.GetPatientName(0).FamilyName.Surname.Value = patient.FullName;
            // SetShortDate writes a date-only value; a null DOB leaves the field empty.
            if (patient.DOB.HasValue) message.PID.DateTimeOfBirth.SetShortDate(patient.DOB.Value);
            message.PID.AdministrativeSex.Identifier.Value = GetHLSex(patient.Sex);
            message.PID.GetPatientAddress(0).StreetAddress.StreetOrMailingAddress.Value = Utilities.Utilities.GetPatientAddressFull(patient);
            message.PID.GetPatientTelecommunicationInformation(0).TelephoneNumber.Value = patient.PhoneNo;
            // BHYTCode fills the health plan id of the first insurance group. The plan dates are
            // set at day precision only when present.
            message.GetINSURANCE().IN1.HealthPlanID.Identifier.Value = patient.BHYTCode;
            if (patient.ValidDate.HasValue) message.GetINSURANCE().IN1.PlanEffectiveDate.setYearMonthDayPrecision(patient.ValidDate.Value.Year, patient.ValidDate.Value.Month, patient.ValidDate.Value.Day);
            if (patient.ExpireDate.HasValue) message.GetINSURANCE().IN1.PlanExpirationDate.setYearMonthDayPrecision(patient.ExpireDate.Value.Year, patient.ExpireDate.Value.Month, patient.ExpireDate.Value.Day);
            return message;
        }

        /// <summary>
        /// Builds an HL7 v2.7 ADT^A08 patient update, which in v2.7 uses the ADT_A01 structure. It
        /// adds two OBX segments for height and weight and a PV1 for the visit. As the assignments
        /// below show, cannang is the weight and chieucao the height.
        /// </summary>
        private static NHapi.Model.V27.Message.ADT_A01 GenerateADTA08v27(Patient patient, Visit visit, double cannang, double chieucao)
        {
            DateTime timeNow = DateTime.Now;
            string messageID = ObjectId.GenerateNewId().ToString();
            NHapi.Model.V27.Message.ADT_A01 message = new NHapi.Model.V27.Message.ADT_A01();
            message.MSH.EncodingCharacters.Value = "^~\\&";
            message.MSH.SendingApplication.NamespaceID.Value = "PMR";
            message.MSH.SendingFacility.NamespaceID.Value = "PMR";
            message.MSH.ReceivingApplication.NamespaceID.Value = "PACS";
            message.MSH.ReceivingFacility.NamespaceID.Value = "DRAVONEX"; // HIS
            message.MSH.DateTimeOfMessage.SetLongDateWithFractionOfSecond(timeNow);
            message.MSH.MessageType.MessageCode.Value = "ADT";
            message.MSH.MessageType.TriggerEvent.Value = "A08";
            message.MSH.MessageType.MessageStructure.Value = "ADT_A01";
            message.MSH.MessageControlID.Value = messageID;
            message.MSH.ProcessingID.ProcessingID.Value = "P";
            message.MSH.ProcessingID.ProcessingMode.Value = "Production";
            message.MSH.VersionID.VersionID.Value = "2.7";
            message.MSH.AcceptAcknowledgmentType.Value = "AL";
            message.MSH.ApplicationAcknowledgmentType.Value = "AL";
            message.MSH.CountryCode.Value = "VNM";
            var characterSet = message.MSH.GetCharacterSet(0);
            if (characterSet != null)
            {
                characterSet.Value = "UNICODE UTF-8";
            }

            message.EVN.RecordedDateTime.SetLongDateWithFractionOfSecond(timeNow);

            // Patient
            message.PID.SetIDPID.Value = "1";
            // SetIDPID was fixed at 1 just above, unlike the A01, which uses the patient Id. The
            // Code fills both the identifier list and the alternate id.
            message.PID.GetPatientIdentifierList(0).IDNumber.Value = patient.Code;
            message.PID.GetPatientName(0).FamilyName.Surname.Value = patient.FullName;
            message.PID.AlternatePatientIDPID.IDNumber.Value = patient.Code;
            if (patient.DOB.HasValue) message.PID.DateTimeOfBirth.SetShortDate(patient.DOB.Value);
            message.PID.AdministrativeSex.Identifier.Value = GetHLSex(patient.Sex);
            message.PID.GetPatientAddress(0).StreetAddress.StreetOrMailingAddress.Value = Utilities.Utilities.GetPatientAddressFull(patient);
            // The phone goes in the home phone field here, not in the telecommunication field the
            // A01 uses.
            message.PID.GetPhoneNumberHome(0).TelephoneNumber.Value = patient.PhoneNo;


            // OBX 1 is height in m and OBX 2 is weight in kg, both numeric (NM) with final status
            // F. 0 is sent when no observation was found.
            var height = message.AddOBX();
            height.SetIDOBX.Value = "1";
            height.Units.Text.Value = "m";
            height.ValueType.Value = "NM";
            height.ObservationResultStatus.Value = "F";
            height.ObservationIdentifier.Text.Value = "BODY HEIGHT";
            var va = height.GetObservationValue(0);
            // OBX-5 is variable-typed, so an NM datatype bound to the same message is created and
            // placed in the first observation value.
            var nm = new NHapi.Model.V27.Datatype.NM(va.Message);
            // InvariantCulture keeps a dot as the decimal separator whatever the server culture,
            // so 1.72 is written rather than 1,72.
            nm.Value = chieucao.ToString(System.Globalization.CultureInfo.InvariantCulture);
            va.Data = nm;


            var weight = message.AddOBX();
            weight.SetIDOBX.Value = "2";
            weight.Units.Text.Value = "kg";
            weight.ValueType.Value = "NM";
            weight.ObservationResultStatus.Value = "F";
            weight.ObservationIdentifier.Text.Value = "BODY WEIGHT";
            var vw = weight.GetObservationValue(0);
            var nmw = new NHapi.Model.V27.Datatype.NM(vw.Message);
            nmw.Value = cannang.ToString(System.Globalization.CultureInfo.InvariantCulture);
            vw.Data = nmw;


           

            // PV1 sets patient class O, the visit number from ReferenceCode, and the admit time
            // from VisitDate in yyyyMMddHHmmss. Room and attending doctor are sent empty.
            message.PV1.SetIDPV1.Value = "1";
            message.PV1.VisitNumber.IDNumber.Value = visit.ReferenceCode;
            message.PV1.PatientClass.Identifier.Value = "O";
            message.PV1.AssignedPatientLocation.Room.NamespaceID.Value = "";
            message.PV1.GetAttendingDoctor(0).GivenName.Value = "";
            message.PV1.AdmitDateTime.Value = visit.VisitDate.ToString("yyyyMMddHHmmss");

            // Same insurance handling as the A01: dates are written only when present, at day
            // precision.
            message.GetINSURANCE().IN1.HealthPlanID.Identifier.Value = patient.BHYTCode;
            if (patient.ValidDate.HasValue) message.GetINSURANCE().IN1.PlanEffectiveDate.setYearMonthDayPrecision(patient.ValidDate.Value.Year, patient.ValidDate.Value.Month, patient.ValidDate.Value.Day);
            if (patient.ExpireDate.HasValue) message.GetINSURANCE().IN1.PlanExpirationDate.setYearMonthDayPrecision(patient.ExpireDate.Value.Year, patient.ExpireDate.Value.Month, patient.ExpireDate.Value.Day);
            return message;
        }

        /// <summary>
        /// Tạo hoặc hủy chỉ định
        /// </summary>
        /// <param name="subClinicalVisit"></param>
        /// <param name="subClinincalOrder"></param>
        /// <param name="patient"></param>
        /// <param name="visit"></param>
        /// <param name="doctor"></param>
        /// <returns></returns>
        private static string GenrateOMI23Message(SubClinicalVisit subClinicalVisit, SubClinicalOrder subClinincalOrder, Patient patient, Visit visit, User doctor)
        {
            // Fills the same patient, order and doctor fields as the creation message, but without
            // height, weight, insurance or clinical information. It returns the cancel variant
            // text, which the caller base64-wraps.
            var dateOfMessage = DateTime.Now;
            var strDateOfMessage = dateOfMessage.ToString("yyyyMMddHHmmss");
            ImagingOrder imagingOrderMessage = new ImagingOrder()
            {
                SeedingApplication = "PMR",
                SeedingFacility = "PMR",
                ReceivingApplication = "PACS",
                DateOfMessage = strDateOfMessage,
                PatientId = patient.Code,
                PatientCode = patient.Code,
                PatientName = patient.FullName
            };
            //set patient DOB YYYYMMDD
            if (!string.IsNullOrEmpty(patient.DOBString))
            {
                var dobSplit = patient.DOBString.Split("/");
                if (dobSplit.Length == 3)
                {
                    imagingOrderMessage.DateOfBirth = dobSplit[2] + dobSplit[1] + dobSplit[0];
                }
            }
            else
            {
                imagingOrderMessage.DateOfBirth = patient.DOB?.ToString("yyyyMMdd") ?? "";
            }

            //sex M/F/O/U
            var strSex = "O";
            if (patient.Sex == Sex.Male)
            {
                strSex = "M";
            }
            else if (patient.Sex == Sex.Female)
            {
                strSex = "F";
            }
            else if (patient.Sex == Sex.Other)
            {
                strSex = "U";

            }
            else if (patient.Sex == Sex.Unknown)
            {
                strSex = "N";
            }
            imagingOrderMessage.Sex = strSex;
            imagingOrderMessage.PatientRace = "";
            imagingOrderMessage.PatientAddress = visit.Address;
            imagingOrderMessage.PatientPhone = patient.PhoneNo;
            imagingOrderMessage.Room = visit.RoomName;
            imagingOrderMessage.Bed = "";
            imagingOrderMessage.Facility = "";
            // Same ReferenceID-or-Id rule as the 1000 branch. For an unchanged ReferenceID, the
            // cancel therefore carries the same order number as the creation.
            imagingOrderMessage.OrderNumber = string.IsNullOrEmpty(subClinicalVisit.ReferenceID) ? subClinicalVisit.Id.ToString() : subClinicalVisit.ReferenceID;
            imagingOrderMessage.DateOfOrder = strDateOfMessage;
            imagingOrderMessage.DoctorId = doctor != null ? doctor.Id.ToString() : "";
            imagingOrderMessage.DoctorName = doctor != null ? doctor.GetFullName() : "";
            imagingOrderMessage.DoctorDegree = "";
            imagingOrderMessage.IdentifierId = subClinincalOrder.Code;
            imagingOrderMessage.IdentifierText = subClinincalOrder.Name;
            imagingOrderMessage.DateOfRequested = strDateOfMessage;
            // DiagnoseInit is passed without delimiter escaping.
            imagingOrderMessage.Diagnose = visit.DiagnoseInit;
            imagingOrderMessage.Modality = subClinincalOrder.Modality;
            imagingOrderMessage.ExpectedAvailabilityDateTime = visit.VisitDate.ToString("yyyyMMddHHmmss");
            // ImagingOrder produces the cancel text from these fields.
            return imagingOrderMessage.ToOMIO23CancelOrderString();
        }

        private static ImagingOrder GenerateOMI21Message(Patient patient, Visit visit, User doctor, SubClinicalOrder subClinincalOrder, ObjectId subClinicalVisitId)
        {
            // Prepares the lab order shared by the 1001 creation and 1013 cancellation branches.
            // It returns the ImagingOrder so the caller chooses the order control code.
            var dateOfMessage = DateTime.Now;
            var strDateOfMessage = dateOfMessage.ToString("yyyyMMddHHmmss");
            // The receiving application is LIS. The date of birth below comes only from DOB;
            // DOBString is not consulted here.
            ImagingOrder imagingOrderMessage = new ImagingOrder()
            {
                SeedingApplication = "PMR",
                SeedingFacility = "PMR",
                ReceivingApplication = "LIS",
                DateOfMessage = strDateOfMessage,
                PatientId = patient.Code,
                PatientCode = patient.Code,
                PatientName = patient.FullName
            };
            //set patient DOB YYYYMMDD
            imagingOrderMessage.DateOfBirth = patient.DOB?.ToString("yyyyMMdd") ?? "";

            //sex M/F/O/U
            var strSex = "O";
            if (patient.Sex == Sex.Male)
            {
                strSex = "M";
            }
            else if (patient.Sex == Sex.Female)
            {
                strSex = "F";
            }
            else if (patient.Sex == Sex.Other)
            {
                strSex = "U";

            }
            else if (patient.Sex == Sex.Unknown)
            {
                strSex = "N";
            }
            imagingOrderMessage.Sex = strSex;
            imagingOrderMessage.PatientRace = "";
            imagingOrderMessage.PatientAddress = visit.Address;
            imagingOrderMessage.PatientPhone = patient.PhoneNo;
            imagingOrderMessage.Room = visit.RoomName;
            imagingOrderMessage.Bed = "";
            imagingOrderMessage.Facility = "";
            // OrderNumber is the visit's TestSampleId, so all lab orders of one visit share an
            // order number, and the 1013 branch matches the LIS reply on that same value. The
            // per-order id goes in PlaceOrderNumber.
            imagingOrderMessage.OrderNumber = visit.TestSampleId;
            imagingOrderMessage.DateOfOrder = strDateOfMessage;
            // DoctorId carries the doctor's Username, not the Id used in imaging orders.
            imagingOrderMessage.DoctorId = doctor != null ? doctor.Username.ToString() : "";
            imagingOrderMessage.DoctorName = doctor != null ? doctor.GetFullName() : "";
            imagingOrderMessage.DoctorDegree = "";
            imagingOrderMessage.IdentifierId = subClinincalOrder.Code.ToString();
            imagingOrderMessage.IdentifierText = subClinincalOrder.Name;
            // DateOfRequested reuses the message time. The Diagnose assignment after it uses
            // Conclusion unless that equals the empty string. A null Conclusion is not equal to
            // string.Empty, so it passes through as null rather than being replaced by
            // ClinicalInfomation.
            imagingOrderMessage.DateOfRequested = strDateOfMessage;
            //set Diagnose de dung ghi ClinicalInformation doi voi phan mem LIS Itest
            imagingOrderMessage.Diagnose = (visit.Conclusion == string.Empty) ? visit.ClinicalInfomation : visit.Conclusion;
            // Modality is fixed to LAB for every lab order, whatever the SubClinicalOrder holds.
            imagingOrderMessage.Modality = "LAB";
            imagingOrderMessage.SSNNumber = patient.IdNumber;
            // The sub-clinical visit id identifies the individual order, since OrderNumber is
            // shared by the whole visit.
            imagingOrderMessage.PlaceOrderNumber = subClinicalVisitId.ToString();
            return imagingOrderMessage;
        }
        /// <summary>
        /// Maps Sex to the one-letter code written to PID administrative sex: Male M, Female F,
        /// Other U, Unknown N, anything else O. The order builders repeat this mapping inline.
        /// </summary>
        private static string GetHLSex(Sex sex)
        {
            var strSex = "O";
            if (sex == Sex.Male)
            {
                strSex = "M";
            }
            else if (sex == Sex.Female)
            {
                strSex = "F";
            }
            else if (sex == Sex.Other)
            {
                strSex = "U";

            }
            else if (sex == Sex.Unknown)
            {
                strSex = "N";
            }
            return strSex;
        }
        #endregion private methods
        /// <summary>
        /// Shape of Orther for the prescription branches 1002 and 1012. Only currentUser, the
        /// exporting user's id as text, is read, and other JSON properties are ignored by Json.NET.
        /// </summary>
        class OrtherClass
        {
            public string currentUser { get; set; }
        }
    }
}
