/*
 * Converts the application's prescription, visit and patient models into HL7 FHIR resources from
 * the Hl7.Fhir model library. Each public static method builds a new resource from one input
 * object and shares no state with the others, so the methods can be called in any order. A
 * prescription produces several resources: a List holding its header and the doctor's comment, one
 * MedicationRequest per medication entry, and a Location for the recipient. Every Identifier built
 * here uses the same "PMR" system string paired with a local id or code. CreateReciveLocation
 * builds its address through CreateAddress, and CreatePatient maps sex through GenderToHl7Gender.
 */
using DoctorServer.Models;
using DoctorServer.Models.Utility;
using DoctorServer.Utilities;
using Hl7.Fhir.Model;
using System;
using System.Collections.Generic;
using System.Globalization;
using Patient = Hl7.Fhir.Model.Patient;

namespace DoctorServer.ProcessWebHookQueue.Service
{
    public class Hl7MedicalService
    {
        /// <summary>
        /// Builds the prescription header as a FHIR List whose Entry collection is left empty, so
        /// the medication requests are not linked here; CreateListMedical builds them separately.
        /// </summary>
        public static List CreateMedical(Prescription prescription)
        {
            List fhirMedical = new List();
            fhirMedical.Id = prescription.Id.ToString();
            fhirMedical.Identifier = new List<Identifier>()
            {
                new Identifier("PMR",  prescription.ExportCode)
            };
            fhirMedical.Status = List.ListStatus.Current;
            fhirMedical.Mode = ListMode.Working;
            // Round-trip style timestamp with seven fractional-second digits and a "+hh:mm"
            // offset, formatted with the invariant culture so the digits and separators do not
            // depend on the server's locale.
            fhirMedical.Date = prescription.CreatedDate.ToString("yyyy-MM-ddTHH:mm:ss.fffffffzzz", CultureInfo.InvariantCulture);
            fhirMedical.Entry = new List<List.EntryComponent>();
            Annotation annotation = new Annotation();
            // The annotation text is Markdown, so it is set through TextElement rather than as a
            // plain string.
            annotation.TextElement = new Markdown();
            annotation.TextElement.Value = prescription.DoctorComment;
            fhirMedical.Note = new List<Annotation>();
            fhirMedical.Note.Add(annotation);


            return fhirMedical;
        }
        /// <summary>
        /// Produces one MedicationRequest per entry in prescription.MedicationRequests, in the same
        /// order, and returns an empty list when there are none.
        /// </summary>
        public static List<MedicationRequest> CreateListMedical(Prescription prescription)
        {
            List<MedicationRequest> medicationRequests = new List<MedicationRequest>();
            foreach (var item in prescription.MedicationRequests)
            {
                MedicationRequest  medicationRequest = new MedicationRequest();
                medicationRequest.Id = item.Id.ToString();
                medicationRequest.Identifier = new List<Identifier>()
                {
                    new Identifier ( "PMR", item.MedicationCode)
                };
                medicationRequest.Language = "Vi-vn";
                MedicationRequest.MedicationrequestStatus  medicationrequestStatus = MedicationRequest.MedicationrequestStatus.Active;
                // Status comes from the prescription, not the item, so every request shares it;
                // for example, a deleted prescription with three items yields three Cancelled
                // requests.
                if (prescription.IsDeleted)
                {
                    medicationrequestStatus = MedicationRequest.MedicationrequestStatus.Cancelled;
                }
                medicationRequest.Status = medicationrequestStatus;
                medicationRequest.Intent = MedicationRequest.MedicationRequestIntent.Order;
                // CodeableConcept arguments are system, code and display text, in that order.
                medicationRequest.Category = new List<CodeableConcept>()
                {
                    new CodeableConcept("PMR","community","Uống tại nhà")
                };
                medicationRequest.Priority = RequestPriority.Asap;
                Annotation annotation = new Annotation();
                annotation.TextElement = new Markdown();
                annotation.TextElement.Value = item.Text;
                medicationRequest.Note = new List<Annotation>();
                medicationRequest.Note.Add(annotation);
                MedicationRequest.DispenseRequestComponent dispenseRequestComponent = new MedicationRequest.DispenseRequestComponent();
                Quantity quantity = new Quantity();
                // Amount is cast to a nullable decimal, and the unit is only a free-text name,
                // with no unit system or code.
                quantity.Value = (decimal?)item.Amount;
                quantity.Unit = item.UnitName;
                dispenseRequestComponent.Quantity = quantity;
                medicationRequest.DispenseRequest = dispenseRequestComponent;
                medicationRequests.Add(medicationRequest);
            }


            return medicationRequests;
        }
        public static Encounter CreateEncounter(Visit visit)
        {
            Encounter fhirVisit = new Encounter();
            fhirVisit.Id = visit.Id.ToString();
            // Prefers TestSampleId and falls back to ReferenceCode when TestSampleId is null or
            // empty.
            fhirVisit.Identifier = new List<Identifier>()
            {
                new Identifier("PMR", string.IsNullOrEmpty(visit.TestSampleId) ? visit.ReferenceCode : visit.TestSampleId)
            };
            fhirVisit.Status = Encounter.EncounterStatus.Arrived;
            fhirVisit.Text = new Narrative();
            // The narrative div must be XHTML in that namespace; VisitReason is escaped so
            // characters such as < and & become entities and the markup stays well-formed.
            fhirVisit.Text.Div = "<div xmlns=\"http://www.w3.org/1999/xhtml\">" + System.Security.SecurityElement.Escape(visit.VisitReason) + "</div>";
            Period period = new Period();
            // The DateTimeOffset constructor takes its offset from the DateTime's Kind: zero for
            // UTC, the server's local offset otherwise.
            period.StartElement = new FhirDateTime(new DateTimeOffset(visit.CreatedDate));
            fhirVisit.Period = period;
            fhirVisit.Participant = new List<Encounter.ParticipantComponent>();
            Encounter.ParticipantComponent participantComponent = new Encounter.ParticipantComponent();
            participantComponent.Individual = new ResourceReference();
            // The doctor is referenced only by an identifier carrying DoctorId, not by a resource
            // URL.
            participantComponent.Individual.Identifier = new Identifier("PMR", visit.DoctorId.ToString());
            fhirVisit.Participant.Add(participantComponent);
            return fhirVisit;

        }
        public static Patient CreatePatient(DoctorServer.Models.Patient patient)
        {
            Patient fhirPatient = new Patient();
            HumanName humanName = new HumanName();
            humanName.Text = patient.GetFullName();
            fhirPatient.Name = new List<HumanName>();
            fhirPatient.Name.Add(humanName);
            fhirPatient.Gender = GenderToHl7Gender(patient.Sex);
            // A birth date is set only when DOB has a value, and is written as a date-only string.
            if (patient.DOB != null)
            {
                fhirPatient.BirthDate = ((DateTime)(patient.DOB)).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            }
            // The patient carries two identifiers: its internal Id and its Code.
            List<Identifier> identifiers = new List<Identifier>()
            {
                new Identifier("PMR", patient.Id.ToString())

            };
            identifiers.Add(new Identifier("PMR", patient.Code));
            fhirPatient.Identifier = identifiers;
            // Phone and email are added only when non-empty, so Telecom can be an empty list.
            List < ContactPoint > contacts = new List<ContactPoint>();
            if (!string.IsNullOrEmpty(patient.PhoneNo))
            {
                ContactPoint contact = new ContactPoint();
                contact.Value = patient.PhoneNo;
                contact.System = ContactPoint.ContactPointSystem.Phone;

                contacts.Add(contact);
            }
            if (!string.IsNullOrEmpty(patient.Email))
            {
                ContactPoint contact = new ContactPoint();
                contact.Value = patient.Email;
                contact.System = ContactPoint.ContactPointSystem.Email;
                contacts.Add(contact);
            }
            fhirPatient.Telecom = contacts;
            List<Address> addresses = new List<Address>();
            Address address = new Address();
            // The full address is carried only as one free-text line.
            address.Text = DoctorServer.Utilities.Utilities.GetPatientAddressFull(patient);

            addresses.Add(address);
            fhirPatient.Address = addresses;

            return fhirPatient;
        }
        /// <summary>
        /// Wraps the prescription's recipient details in a FHIR Location.
        /// </summary>
        public static Location CreateReciveLocation(Prescription prescription)
        {
            Location location = new Location();
            // A new random GUID is generated on every call, so repeated calls for the same
            // prescription give different ids.
            location.Id = Guid.NewGuid().ToString();
            location.Name = prescription.RecipientName;
            location.Description = prescription.RecipientNote;
            // The contact point has no System set, only the phone number as its value.
            ContactPoint contactPoint = new ContactPoint();
            contactPoint.Value = prescription.RecipientPhoneNo;
            location.Telecom = new List<ContactPoint>() { contactPoint };
            // City and district are passed as empty strings; only the text carries the recipient
            // address.
            Address address = CreateAddress("", "", prescription.RecipientAddress);
            location.Address = address;

            return location;
        }
        public static Address CreateAddress(string city, string district, string value)
        {
            Address address = new Address();
            address.City = city;
            address.District = district;
            address.Text = value;
            return address;
        }

        /// <summary>
        /// Any value not matched below keeps the initial Unknown, and Sex.Other is also mapped to
        /// Unknown.
        /// </summary>
        public static AdministrativeGender GenderToHl7Gender(DoctorServer.Models.Utility.Sex sex)
        {
            AdministrativeGender hl7Gender = AdministrativeGender.Unknown;

            switch (sex)
            {
                case Sex.Female:
                    hl7Gender = AdministrativeGender.Female;
                    break;
                case Sex.Male:
                    hl7Gender = AdministrativeGender.Male;
                    break;
                case Sex.Other:
                    hl7Gender = AdministrativeGender.Unknown;
                    break;
            }

            return hl7Gender;
        }


    }
}
