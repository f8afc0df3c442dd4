/*
 * Reads a Redemption appointment item into an AppointmentDocument. It copies the basic values, the
 * recipients grouped by type and the appointment type, and for a series it also copies the
 * recurrence pattern and exceptions. For an item that is not an exception,
 * putBasicItemValuesIntoDocument runs first, and the document it returns is the one filled from
 * then on. Recurrence values are read only for a recurring item that is not itself an exception
 * occurrence, and readRecurrenceExceptions gets the same document and the pattern already read.
 */
using System;
using System.Collections.Generic;
using Microsoft.Office.Interop.Outlook;
using Redemption;
using de.c1.valrelio.jxo.appointment;
using de.c1.valrelio.jxo.core;
using eu.valrelio.vxo.Core;
using OutlookItem = eu.valrelio.vxo.Core.OutlookItem;


namespace eu.valrelio.vxo.Appointment
{
    public partial class AppointmentDocumentService
    {
        /// <summary>
        /// Transfers the values of an appointment item into an appointment document; the reverse of
        /// putPlainDocumentValuesIntoItem. An exception occurrence (isException) has no id and no
        /// recurrence of its own.
        /// </summary>
        protected AppointmentDocument putItemValuesIntoDocument(OutlookItem item, AppointmentDocument document, bool saveAsFile, bool isException)
        {
            if (logger.IsDebugEnabled)
            {
                logger.Debug("Putting item values into document...");
            }

            // The cast assumes the wrapped object is an RDOAppointmentItem; any other kind of
            // wrapped item throws InvalidCastException here.
            var appointmentItem = (RDOAppointmentItem)item.InnerObject;
            if (!isException)
            {
                // The returned document replaces the argument, so every later setter writes into
                // whatever putBasicItemValuesIntoDocument handed back.
                document = putBasicItemValuesIntoDocument(item, document);
            }

            // basic values
            document.setSubject(appointmentItem.Subject);
            document.setBody(appointmentItem.Body);
            document.setLocation(appointmentItem.Location);
            document.setDtStart(appointmentItem.Start);
            document.setDtEnd(appointmentItem.End);
            // Compared with the local DateTime.Now at the moment of reading: an appointment that
            // ended a minute ago is already not in future.
            document.setInFuture(appointmentItem.End > DateTime.Now);
            document.setPriority(appointmentItem.Importance);
            document.setPrivate(appointmentItem.Sensitivity == (int)OlSensitivity.olPrivate);
            // -1 stands for no reminder, while a set reminder of 0 minutes stays 0, so the two
            // cases remain distinct.
            document.setReminder(appointmentItem.ReminderSet ? appointmentItem.ReminderMinutesBeforeStart : -1);

            AppointmentBusyStatus busyStatus;
            // A busy state missing from the map leaves the document's busy status unchanged
            // instead of failing.
            if (Consts.Appointment.BusyStatus().TryGetValue(appointmentItem.BusyStatus, out busyStatus))
            {
                document.setBusyStatus(busyStatus);
            }

            // recipients by their type, each as e-mail and name like transferRecipients writes them
            var attendees = new Dictionary<AppointmentRecipientType, List<DTOMapAttendees>>();
            RDORecipients recipients = appointmentItem.Recipients;
            // Redemption collections are indexed from 1, so the loop runs from 1 to Count
            // inclusive and does not run when there are no recipients.
            for (int i = 1; i <= recipients.Count; i++)
            {
                var recipient = recipients.Item(i);
                // The numeric Redemption recipient type is cast straight to
                // AppointmentRecipientType, so the two must share their numbers.
                var type = (AppointmentRecipientType)recipient.Type;
                if (!attendees.ContainsKey(type))
                {
                    attendees.Add(type, new List<DTOMapAttendees>());
                }
                attendees[type].Add(new DTOMapAttendees(new DTOMapAttendeesEntry[] {
                    new DTOMapAttendeesEntry(AttendeeListKey.EMAIL, recipient.Address),
                    new DTOMapAttendeesEntry(AttendeeListKey.NAME, recipient.Name) }));
            }
            // A recipient type with no entries yields null here, not an empty array.
            document.setAttendeesOrganizer(getAttendees(attendees, AppointmentRecipientType.ORGANIZER));
            document.setAttendeesRequired(getAttendees(attendees, AppointmentRecipientType.REQUIRED));
            document.setAttendeesOptional(getAttendees(attendees, AppointmentRecipientType.OPTIONAL));
            document.setAttendeesResource(getAttendees(attendees, AppointmentRecipientType.RESOURCE));

            bool isMeeting = appointmentItem.MeetingStatus != rdoMeetingStatus.olNonMeeting;
            document.setHasInvitations(isMeeting);
            // All-day wins over meeting: an all-day meeting is typed ALL_DAY_EVENT while
            // hasInvitations is still true.
            AppointmentType appointmentType = appointmentItem.AllDayEvent ? AppointmentType.ALL_DAY_EVENT
                : (isMeeting ? AppointmentType.MEETING : AppointmentType.APPOINTMENT);
            document.setAppointmentType(appointmentType);
            // The same type is stored twice, once as the enum and once as its integer value.
            document.setType((int)appointmentType);

            // values for recurrence
            if (!isException && appointmentItem.IsRecurring)
            {
                if (logger.IsDebugEnabled)
                {
                    logger.Debug("Reading recurrence values ...");
                }
                document.setRecurrence(true);
                RDORecurrencePattern recurrencePattern = appointmentItem.GetRecurrencePattern();
                // A recurrence type matching no case leaves the document's recurrence type unset,
                // while interval and pattern dates are still copied below.
                switch (recurrencePattern.RecurrenceType)
                {
                    case rdoRecurrenceType.olRecursDaily:
                        document.setRecurrenceType(Consts.Appointment.RECURRENCE_TYPE_DAILY);
                        break;
                    case rdoRecurrenceType.olRecursWeekly:
                        document.setRecurrenceType(Consts.Appointment.RECURRENCE_TYPE_WEEKLY);
                        break;
                    case rdoRecurrenceType.olRecursMonthly:
                        document.setRecurrenceType(Consts.Appointment.RECURRENCE_TYPE_MONTHLY);
                        break;
                    case rdoRecurrenceType.olRecursYearly:
                        document.setRecurrenceType(Consts.Appointment.RECURRENCE_TYPE_YEARLY);
                        break;
                }
                document.setRecurrenceInterval(recurrencePattern.Interval);
                document.setDtRecurrenceStart(recurrencePattern.PatternStartDate);
                document.setDtRecurrenceEnd(recurrencePattern.PatternEndDate);

                // the exception documents carry the external id of the series
                document.setExternalId(GetExternalIdFromItem(item));
                readRecurrenceExceptions(document, recurrencePattern);
            }

            return document;
        }

        /// <summary>
        /// Turns the collected list of one recipient type into an array, or returns null when the
        /// item had no recipient of that type.
        /// </summary>
        private static DTOMapAttendees[] getAttendees(Dictionary<AppointmentRecipientType, List<DTOMapAttendees>> attendees, AppointmentRecipientType type)
        {
            List<DTOMapAttendees> list;
            return attendees.TryGetValue(type, out list) ? list.ToArray() : null;
        }
    }
}
