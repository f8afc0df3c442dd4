/*
 * Writes appointment documents into Redemption calendar items and turns them into iCalendar text.
 * putDocumentValuesIntoItem fetches an existing or new item and passes it to
 * putPlainDocumentValuesIntoItem. That method writes the general fields and the start and end,
 * then for recurring documents writes the pattern, saves the item and applies per-occurrence
 * exceptions. Exception handling reads the item's stored exceptions into a fresh document and
 * finds each target occurrence by a computed index or by its start. It then deletes the occurrence
 * or overwrites it with values merged by copy. createVCalendar builds a single VEVENT in memory,
 * which createVCalendarAsFile can write to a temp .ics file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.Office.Interop.Outlook;
using NodaTime;
using NodaTime.Calendars;
using Redemption;
using de.c1.valrelio.jxo.appointment;
using de.c1.valrelio.jxo.core;
using de.c1.valrelio.jxo.core.search;
using log4net;
using eu.valrelio.vxo;
using eu.valrelio.vxo.Core;
using eu.valrelio.vxo.utils;
using RDOPattern = Redemption.RDORecurrencePattern;
using OutlookItem = eu.valrelio.vxo.Core.OutlookItem;
using Type = System.Type;


namespace eu.valrelio.vxo.Appointment
{
    public partial class AppointmentDocumentService : AbstractDocumentService<AppointmentDocument>
    {
        /// <summary>
        /// Shared by every instance; each log call is guarded by an IsDebugEnabled or IsWarnEnabled
        /// check, so the message strings are only built when that level is on.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger("Appointment");



        public AppointmentDocumentService()
        {
            // The inherited map gets exactly one entry, linking the calendar default folder to
            // FolderType.CALENDAR.
            defaultFolderTypeMap = new Dictionary<OlDefaultFolders, FolderType?>(1);
            defaultFolderTypeMap.Add(OlDefaultFolders.olFolderCalendar, FolderType.CALENDAR);
        }

        protected override string DefaultFolderType()
        {
            // Returns the enum member's name as text, "olFolderCalendar", not its numeric value.
            return rdoDefaultFolders.olFolderCalendar.ToString();
        }

        protected override OutlookItem putDocumentValuesIntoItem(AppointmentDocument document, Boolean checkIsNew)
        {
            // A null document yields null before any item is looked up or created.
            if (document == null)
            {
                return null;
            }
            if (logger.IsDebugEnabled)
            {
                logger.Debug("Putting document values into item...");
            }


            // The cast requires getExistingOrNewItem to hand back an RDOAppointmentItem; any other
            // item type fails here with an InvalidCastException.
            var appointmentItem = (RDOAppointmentItem)getExistingOrNewItem(document, checkIsNew);

            return putPlainDocumentValuesIntoItem(document, new OutlookItem(appointmentItem));
        }

        protected override OutlookItem putPlainDocumentValuesIntoItem(AppointmentDocument document, OutlookItem outlookItem)
        {
            // The wrapper's inner object must be an RDOAppointmentItem; basic values go in first,
            // then the appointment-specific ones.
            var appointmentItem = (RDOAppointmentItem)outlookItem.InnerObject;
            putBasicDocumentValuesIntoItem(document, new OutlookItem(appointmentItem));

            // get all necessary values from document
            var docIsRecurring = document.isRecurrence();
            var docIsRecurrenceExceptionInUse = document.isRecurrenceException();

            // An item that has never been saved has no EntryID, so a null EntryID marks it as new.
            bool newItem = appointmentItem.EntryID == null;

            // general properties of appointment
            setGeneralAppointmentProperties(document, appointmentItem, newItem);

            // values for date and time
            appointmentItem.Start = document.getDtStart();
            // Start and End are always copied straight from the document; for recurring items they
            // describe the first occurrence, and the pattern dates follow in setRecurrenceValues.
            appointmentItem.End = document.getDtEnd();

            // Stays null unless exceptions are applied; the check after the branches depends on
            // this.
            HashSet<DateTime> havingExceptionDates = null;

            // values for recurrence
            if (docIsRecurring)
            {
                setRecurrenceValues(document, appointmentItem);

                // The item is saved with its new pattern before exceptions are applied, so the
                // occurrence lookups and exception reads work on the pattern just written.
                appointmentItem.Save();

                // values for exceptions
                if (docIsRecurrenceExceptionInUse)
                {
                    havingExceptionDates = setRecurrenceExceptionValues(document, appointmentItem);
                }
            }
            else
            {
                // A document flagged with exceptions but not recurring still gets its exceptions
                // applied, as long as the item already exists, using the stored item's own
                // pattern.
                if (docIsRecurrenceExceptionInUse && !newItem)
                {
                    havingExceptionDates = setRecurrenceExceptionValues(document, appointmentItem);
                }
            }
            // For an existing item that is recurring or has exceptions, the result is null unless
            // the exception step read at least one occurrence date. For example, a recurring
            // document without exceptions in use leaves havingExceptionDates null and returns
            // null, even though the item was saved above. New items always get the wrapper.
            if ((docIsRecurring || docIsRecurrenceExceptionInUse) && !newItem)
            {
                if (havingExceptionDates == null || havingExceptionDates.Count == 0)
                {
                    return null;
                }
            }

            return new OutlookItem(appointmentItem);
        }

        /// <summary>
        /// Overwrites subject, body, location, recipients, importance, reminder and busy status
        /// from the document and returns the same item.
        /// </summary>
        private RDOAppointmentItem setGeneralAppointmentProperties(NonRecurringAppointmentDocument appointmentDocument, RDOAppointmentItem item, Boolean newItem)
        {
            if (logger.IsDebugEnabled)
            {
                logger.Debug("Setting general appointment properties ...");
            }

            // basic values
            item.Subject = appointmentDocument.getSubject();
            item.Body = appointmentDocument.getBody();
            item.Location = appointmentDocument.getLocation();

            // The status is reset to non-meeting before recipients are rebuilt, and
            // transferRecipients switches it to meeting only when a group actually adds someone.
            // An item without attendees therefore ends up as a plain appointment.
            item.MeetingStatus = rdoMeetingStatus.olNonMeeting;
            var recipients = item.Recipients;
            // Clearing first means existing recipients are replaced, not added to, when the same
            // item is written again.
            recipients.Clear();
            transferRecipients(recipients, item, appointmentDocument.getAttendeesOrganizer(), AppointmentRecipientType.ORGANIZER);
            transferRecipients(recipients, item, appointmentDocument.getAttendeesRequired(), AppointmentRecipientType.REQUIRED);
            transferRecipients(recipients, item, appointmentDocument.getAttendeesOptional(), AppointmentRecipientType.OPTIONAL);
            transferRecipients(recipients, item, appointmentDocument.getAttendeesResource(), AppointmentRecipientType.RESOURCE);

            SetImportance(new OutlookItem(item), appointmentDocument.getPriority());
            var reminder = appointmentDocument.getReminder();
            // A negative reminder means no reminder. Zero or more is minutes before start, so 15
            // sets a reminder 15 minutes ahead and -1 turns it off.
            if (reminder >= 0)
            {
                item.ReminderSet = true;
                item.ReminderMinutesBeforeStart = reminder;
            }
            else
            {
                item.ReminderSet = false;
            }

            var busyStatus = appointmentDocument.getBusyStatus();
            // olBusy is the fallback. Only FREE, TENTATIVE and OOF change it, and any other value,
            // inside or outside the checked range, keeps olBusy.
            rdoBusyStatus rdoBusyStatus = rdoBusyStatus.olBusy;
            if (busyStatus >= AppointmentBusyStatus.FREE && busyStatus <= AppointmentBusyStatus.OOF)
            {
                switch (busyStatus)
                {
                    case AppointmentBusyStatus.FREE:
                        rdoBusyStatus = rdoBusyStatus.olFree;
                        break;
                    case AppointmentBusyStatus.TENTATIVE:
                        rdoBusyStatus = rdoBusyStatus.olTentative;
                        break;
                    case AppointmentBusyStatus.OOF:
                        rdoBusyStatus = rdoBusyStatus.olOutOfOffice;
                        break;
                }
            }
            item.BusyStatus = rdoBusyStatus;

            return item;
        }

        /// <summary>
        /// Adds every attendee of one group as an SMTP recipient and returns the same collection. A
        /// null list adds nothing and logs nothing. An empty list logs a count of 0 but leaves the
        /// meeting status as it is.
        /// </summary>
        private RDORecipients transferRecipients(RDORecipients recipients, RDOAppointmentItem item, DTOMapAttendees[] recipientsList, AppointmentRecipientType recipientsType)
        {
            if (recipientsList != null)
            {
                if (recipientsList.Length > 0)
                {
                    foreach (DTOMapAttendees att in recipientsList)
                    {
                        // Each attendee must carry at least two entries: the first is read as the
                        // address and the second as the display name.
                        var mail = att.getEntries()[0].getValue();
                        var displayName = att.getEntries()[1].getValue();
                        // The recipient type is the enum's ordinal, so ORGANIZER passes 0,
                        // REQUIRED 1, OPTIONAL 2 and RESOURCE 3.
                        recipients.AddEx(mail, displayName, "SMTP", (int)recipientsType);

                    }
                    item.MeetingStatus = rdoMeetingStatus.olMeeting;
                }
                if (logger.IsDebugEnabled)
                {
                    logger.Debug("Added " + recipientsList.Length + " recipients of type " + recipientsType);
                }
            }
            return recipients;
        }

        /// <summary>
        /// Sets the item's pattern type from the document, derives the day fields from the document
        /// start, then writes the interval and pattern range. An unmatched recurrence type leaves
        /// the pattern's type untouched but still writes interval and dates.
        /// </summary>
        private void setRecurrenceValues(AppointmentDocument appointmentDocument, RDOAppointmentItem appointmentItem)
        {
            if (logger.IsDebugEnabled)
            {
                logger.Debug("Setting recurrence values ...");
            }

            RDORecurrencePattern recurrencePattern = appointmentItem.GetRecurrencePattern();

            var recurrenceType = appointmentDocument.getRecurrenceType();
            var startDate = appointmentDocument.getDtStart();
            switch (recurrenceType)
            {
                case Consts.Appointment.RECURRENCE_TYPE_DAILY:
                    recurrencePattern.RecurrenceType = rdoRecurrenceType.olRecursDaily;
                    break;
                case Consts.Appointment.RECURRENCE_TYPE_WEEKLY:
                    recurrencePattern.RecurrenceType = rdoRecurrenceType.olRecursWeekly;
                    int currentWeekDay = (int)startDate.DayOfWeek;
                    // DayOfWeek counts from Sunday as 0, so the mask bit is 2 to that power. A
                    // start on Wednesday (3) gives mask 8, and Sunday gives 1.
                    recurrencePattern.DayOfWeekMask = (int)Math.Pow(2, currentWeekDay);
                    break;
                case Consts.Appointment.RECURRENCE_TYPE_MONTHLY:
                    recurrencePattern.RecurrenceType = rdoRecurrenceType.olRecursMonthly;
                    int monthlyDayOfMonth = startDate.Day;
                    recurrencePattern.DayOfMonth = monthlyDayOfMonth;
                    break;
                case Consts.Appointment.RECURRENCE_TYPE_YEARLY:
                    recurrencePattern.RecurrenceType = rdoRecurrenceType.olRecursYearly;
                    int yearlyDayOfMonth = startDate.Day;
                    // Yearly recurrence reuses the start's day and also takes its month, so a
                    // start on the 14th of month 5 repeats every 14th of month 5.
                    recurrencePattern.DayOfMonth = yearlyDayOfMonth;
                    int month = startDate.Month;
                    recurrencePattern.MonthOfYear = month;
                    break;
            }

            recurrencePattern.Interval = appointmentDocument.getRecurrenceInterval();
            // Only the date part is kept for the pattern range; times come from the item's Start
            // and End.
            recurrencePattern.PatternStartDate = appointmentDocument.getDtRecurrenceStart().Date;
            recurrencePattern.PatternEndDate = appointmentDocument.getDtRecurrenceEnd().Date;
        }

        /// <returns>A set of the start dates of all occurrences of the appointment</returns>
        private HashSet<DateTime> setRecurrenceExceptionValues(AppointmentDocument appointmentDocument, RDOAppointmentItem appointmentItem)
        {
            if (logger.IsDebugEnabled)
            {
                logger.Debug("Setting recurrence exception values ...");
            }

            RDORecurrencePattern recurrencePattern = appointmentItem.GetRecurrencePattern();

            // A fresh, empty document is filled with what the item currently stores, so each
            // incoming exception can be matched against the existing state.
            AppointmentDocument appointmentDocumentOriginal = loadDocument();
            readRecurrenceExceptions(appointmentDocumentOriginal, recurrencePattern);

            foreach (RecurrenceException recurrenceException in appointmentDocument.getRecurrenceExceptionsValues())
            {
                DateTime originalDate = recurrenceException.getDtOriginalDate();
                if (logger.IsDebugEnabled)
                {
                    logger.Debug("Processing element on date " + originalDate.ToString());
                }
                // Stored exceptions are looked up by the string form of the original date, so the
                // key format here must match the one used when they were added.
                var recurrenceExceptionOriginal = appointmentDocumentOriginal.getRecurrenceException(DateTimeUtils.ToString(originalDate));
                // Stays at DateTime.MinValue if the lookup fails before a date is chosen, and that
                // value then shows up in the warning below.
                DateTime dateToPick = new DateTime();

                RDOAppointmentItem appointmentException = null;


                try
                {

                    // With no stored exception the occurrence has not moved yet, so its position
                    // is computed from the pattern start and the original date.
                    if (recurrenceExceptionOriginal == null)
                    {
                        if (logger.IsDebugEnabled)
                        {
                            logger.Debug("Exception on this original date does not exsist (" + originalDate + "). Trying as occurrence date.");
                        }

                        dateToPick = originalDate;

                        int occurrenceIndex = getOccurrenceIndex(recurrencePattern, originalDate);
                        appointmentException = (RDOAppointmentItem)recurrencePattern.GetOccurence(occurrenceIndex);// as occurrence index in first try with original date
                    }
                    else if (recurrenceExceptionOriginal.isDeleted())
                    {
                        if (logger.IsDebugEnabled)
                        {
                            logger.Debug("Element already deleted on date " + originalDate);
                        }
                        recurrenceException.setDeleted(true);
                    }
                    else
                    {
                        // Modifications require the occurrence date.
                        dateToPick = ((NonRecurringAppointmentDocument)recurrenceExceptionOriginal.getNonRecurringDocument()).getDtStart();
                        if (logger.IsDebugEnabled)
                        {
                            logger.Debug("Processing date " + dateToPick + " ...");
                        }
                        appointmentException = (RDOAppointmentItem)recurrencePattern.GetOccurence(dateToPick);// get by occurrence date

                    }
                }
                catch (System.Exception e)
                {
                    if (logger.IsWarnEnabled)
                    {
                        logger.Warn("Appointment on (" + dateToPick + ") does not exsist.", e);
                    }
                }

                if (appointmentException == null)
                {
                    if (logger.IsWarnEnabled)
                    {
                        logger.Warn("Skipping occurrence on: " + originalDate);
                    }
                    continue;
                }

                StringBuilder msg = new StringBuilder("Found appointment occurrence for date (").Append(originalDate).Append("). ");

                if (recurrenceException.isDeleted())
                {
                    if (logger.IsDebugEnabled)
                    {
                        logger.Debug(msg.Append("Deleting ...").ToString());
                    }
                    // Deleting removes just this occurrence; the rest of the series is left as it
                    // is.
                    appointmentException.Delete();
                }
                else
                {
                    if (recurrenceException.getNonRecurringDocument() != null)
                    {
                        if (logger.IsDebugEnabled)
                        {
                            logger.Debug(msg.Append("Copying values...").ToString());
                        }

                        // the recurrence exception (not done, if deleted)
                        AppointmentDocument exceptionDocument = copy(appointmentDocument, (NonRecurringAppointmentDocument)recurrenceException.getNonRecurringDocument());

                        // Recipients, reminder, importance and busy status of the occurrence are
                        // all replaced with the merged values.
                        setGeneralAppointmentProperties(exceptionDocument, appointmentException, true);

                        // Stores the exception document's external id in a text user property,
                        // which is also added to the folder's fields because the third argument is
                        // true.
                        appointmentException.UserProperties.Add("JxoID", rdoUserPropertyType.olText, true, Type.Missing).Value = exceptionDocument.getExternalId();
                        appointmentException.Start = exceptionDocument.getDtStart();
                        appointmentException.End = exceptionDocument.getDtEnd();

                        // Each occurrence is saved separately, right after its own changes.
                        appointmentException.Save();
                    }
                    else
                    {
                        if (logger.IsWarnEnabled)
                        {
                            logger.Warn("Appointment exception was created, but has no values.");
                        }

                    }


                }
            }
            // The returned set is read after all changes, so deleted occurrences no longer show up
            // in it.
            return readOccurrences(appointmentItem, recurrencePattern);
        }

        /// <summary>
        /// Returns the 1-based position of indexDate by stepping from the pattern start in Interval
        /// units of the pattern type. Time of day is ignored, and weekly patterns step whole weeks
        /// without looking at DayOfWeekMask.
        /// </summary>
        private int getOccurrenceIndex(RDORecurrencePattern recurrencePattern, DateTime indexDate)
        {
            Period period = null;

            switch (recurrencePattern.RecurrenceType)
            {
                case rdoRecurrenceType.olRecursDaily:
                    period = Period.FromDays(recurrencePattern.Interval);
                    break;
                case rdoRecurrenceType.olRecursWeekly:
                    period = Period.FromWeeks(recurrencePattern.Interval);
                    break;
                case rdoRecurrenceType.olRecursMonthly:
                    period = Period.FromMonths(recurrencePattern.Interval);
                    break;
                case rdoRecurrenceType.olRecursYearly:
                    period = Period.FromYears(recurrencePattern.Interval);
                    break;
            }

            // A date before the pattern start never enters the loop, so it gets index 1.
            var index = 1;

            var start = recurrencePattern.PatternStartDate.Date;
            var startDate = new LocalDate(start.Year, start.Month, start.Day);
            var patternStartDate = startDate;
            var offset = Period.Zero;
            var indexLocalDate = new LocalDate(indexDate.Year, indexDate.Month, indexDate.Day);
            // Example with a daily interval of 2 starting on day 1: day 1 gives 1, day 3 gives 2
            // and day 5 gives 3. A target of day 4 is passed by and returns 3, the index of the
            // next step.
            while (startDate.CompareTo(indexLocalDate) < 0 || startDate.Equals(indexLocalDate))
            {
                if (startDate.Equals(indexLocalDate))
                {
                    return index;
                }
                index++;
                offset = offset + period;
                // The total offset is added to the fixed start rather than chained. A monthly
                // series from the 31st then gives the 28th in a 28-day month but the 31st again in
                // the next 31-day month, which chaining from the 28th could not.
                startDate = patternStartDate.Plus(offset);
            }
            return index;
        }

        /// <summary>
        /// Collects the start of every occurrence reported by the pattern, walking 1-based indexes
        /// up to Occurrences. A non-recurring item or a zero count gives an empty set, never null.
        /// Equal starts fold into one entry.
        /// </summary>
        private HashSet<DateTime> readOccurrences(RDOAppointmentItem appointmentItem, RDORecurrencePattern recurrencePattern)
        {
            if (logger.IsDebugEnabled)
            {
                logger.Debug("Reading occurrences...");
            }
            HashSet<DateTime> occurrences = new HashSet<DateTime>();

            Boolean isRecurring = appointmentItem.IsRecurring;
            int occurrencesCount = recurrencePattern.Occurrences;

            if (isRecurring && occurrencesCount > 0)
            {
                if (logger.IsDebugEnabled)
                {
                    logger.Debug("Appointment consists of " + occurrencesCount + " occurrences.");
                }
                for (int i = 1; i <= occurrencesCount; i++)
                {
                    try
                    {
                        // A failing or missing occurrence only skips that index; the remaining
                        // indexes are still read.
                        RDOAppointmentItem occurrence = (RDOAppointmentItem)recurrencePattern.GetOccurence(i);
                        if (occurrence == null)
                        {
                            if (logger.IsDebugEnabled)
                            {
                                logger.Debug("Occurrence " + i + " not found.");
                            }
                            continue;
                        }
                        DateTime occurrenceDate = occurrence.Start;
                        if (logger.IsDebugEnabled)
                        {
                            logger.Debug("Occurrence " + i + " with start date " + occurrenceDate);
                        }
                        occurrences.Add(occurrenceDate);
                    }
                    catch (System.Exception e)
                    {
                        if (logger.IsWarnEnabled)
                        {
                            logger.Warn("Error while getting occurrences.", e);
                        }
                    }
                }
            }
            return occurrences;
        }

        /// <summary>
        /// Copies the pattern's exceptions into the document: it sets the document's exception flag
        /// from the count, then adds one entry per readable exception with its deleted state and
        /// original date.
        /// </summary>
        private void readRecurrenceExceptions(AppointmentDocument appointmentDocument, RDORecurrencePattern recurrencePattern)
        {
            RDOExceptions recurrenceExceptions = recurrencePattern.Exceptions;
            int exceptionCount = recurrenceExceptions.Count;
            appointmentDocument.setRecurrenceException(exceptionCount > 0 ? true : false);
            for (int exceptionIndex = 1; exceptionIndex <= exceptionCount; exceptionIndex++)
            {
                RDOException recurrenceException = null;
                RecurrenceException documentException = null;


                DateTime originalDate = new DateTime();

                try
                {
                    // Items are 1-based, matching the loop bounds.
                    recurrenceException = recurrenceExceptions.Item(exceptionIndex);
                    if (recurrenceException == null)
                    {
                        continue;
                    }

                    originalDate = recurrenceException.OriginalDate;

                    // The entry comes from the document itself and is added back at the end of the
                    // iteration.
                    documentException = appointmentDocument.getRecurrenceException();

                    var isDeleted = recurrenceException.Deleted;
                    documentException.setDeleted(isDeleted);

                    // Store always original date
                    documentException.setDtOriginalDate(originalDate);
                    if (!isDeleted)
                    {
                        Redemption.RDOMail exceptionAppointment = recurrenceException.Item;
                        // The occurrence's current values are read into a separate fresh document
                        // through the four-argument overload. It then takes the parent's external
                        // id so it stays tied to the series.
                        AppointmentDocument exceptionDocument = putItemValuesIntoDocument(new OutlookItem(exceptionAppointment), loadDocument(), false, true);
                        exceptionDocument.setExternalId(appointmentDocument.getExternalId());
                        documentException.setNonRecurringDocument(exceptionDocument);
                    }
                    else
                    {
                        documentException.setNonRecurringDocument(null);
                    }
                }
                catch (System.Exception e)
                {
                    // On a failure after the entry was obtained, it is still added below, holding
                    // only the fields set before the error.
                    if (logger.IsWarnEnabled)
                    {
                        logger.Warn("Could not retrieve appointment exception for " + originalDate + "\n" + e.Message);
                    }
                }
                if (documentException != null)
                {
                    appointmentDocument.addRecurrenceException(documentException);
                }
            }
        }

        /// <summary>
        /// Builds a new document in which each listed field takes the exception's value, unless
        /// that value is null or equal to the original's. Fields not listed here keep whatever a
        /// new AppointmentDocumentImpl holds.
        /// </summary>
        public AppointmentDocument copy(NonRecurringAppointmentDocument original, NonRecurringAppointmentDocument except)
        {
            AppointmentDocument copy = new AppointmentDocumentImpl();

            if (except.getExternalId() != null)
            {
                copy.setExternalId(except.getExternalId());
            }
            else
            {
                copy.setExternalId(original.getExternalId());
            }
            // Arrays compare by reference with Equals, so any non-null attendee array on the
            // exception is taken even if its contents match the original's.
            if (except.getAttendeesOptional() != null && !except.getAttendeesOptional().Equals(original.getAttendeesOptional()))
            {
                copy.setAttendeesOptional(except.getAttendeesOptional());
            }
            else
            {
                copy.setAttendeesOptional(original.getAttendeesOptional());
            }
            if (except.getAttendeesOrganizer() != null && !except.getAttendeesOrganizer().Equals(original.getAttendeesOrganizer()))
            {
                copy.setAttendeesOrganizer(except.getAttendeesOrganizer());
            }
            else
            {
                copy.setAttendeesOrganizer(original.getAttendeesOrganizer());
            }
            if (except.getAttendeesRequired() != null && !except.getAttendeesRequired().Equals(original.getAttendeesRequired()))
            {
                copy.setAttendeesRequired(except.getAttendeesRequired());
            }
            else
            {
                copy.setAttendeesRequired(original.getAttendeesRequired());
            }

            if (except.getAttendeesResource() != null && !except.getAttendeesResource().Equals(original.getAttendeesResource()))
            {
                copy.setAttendeesResource(except.getAttendeesResource());
            }
            else
            {
                copy.setAttendeesResource(original.getAttendeesResource());
            }
            if (except.getBody() != null && !except.getBody().Equals(original.getBody()))
            {
                copy.setBody(except.getBody());
            }
            else
            {
                copy.setBody(original.getBody());
            }
            // Busy status, start, end and type have no null check. If they differ the exception's
            // value is used, and if they are equal the original's matches it, so the result always
            // equals the exception's value.
            if (!except.getBusyStatus().Equals(original.getBusyStatus()))
            {
                copy.setBusyStatus(except.getBusyStatus());
            }
            else
            {
                copy.setBusyStatus(original.getBusyStatus());
            }

            if (!except.getDtEnd().Equals(original.getDtEnd()))
            {
                copy.setDtEnd(except.getDtEnd());
            }
            else
            {
                copy.setDtEnd(original.getDtEnd());
            }
            if (except.getLocation() != null && !except.getLocation().Equals(original.getLocation()))
            {
                copy.setLocation(except.getLocation());
            }
            else
            {
                copy.setLocation(original.getLocation());
            }
            // -1 marks priority as unset on the exception and falls back to the original. Any
            // other value ends up as the exception's own, since an equal original is the same
            // number.
            if (except.getPriority() != -1)
            {
                if (!except.getPriority().Equals(original.getPriority()))
                {
                    copy.setPriority(except.getPriority());
                }
                else
                {
                    copy.setPriority(original.getPriority());
                }
            }
            else
            {
                copy.setPriority(original.getPriority());
            }
            // Reminder follows the same rule: -1 takes the original's reminder, anything else the
            // exception's.
            if (except.getReminder() != -1)
            {
                if (!except.getReminder().Equals(original.getReminder()))
                {
                    copy.setReminder(except.getReminder());
                }
                else
                {
                    copy.setReminder(original.getReminder());
                }
            }
            else
            {
                copy.setReminder(original.getReminder());
            }

            if (!except.getDtStart().Equals(original.getDtStart()))
            {
                copy.setDtStart(except.getDtStart());
            }
            else
            {
                copy.setDtStart(original.getDtStart());
            }
            if (except.getSubject() != null && !except.getSubject().Equals(original.getSubject()))
            {
                copy.setSubject(except.getSubject());
            }
            else
            {
                copy.setSubject(original.getSubject());
            }
            if (!except.getType().Equals(original.getType()))
            {
                copy.setType(except.getType());
            }
            else
            {
                copy.setType(original.getType());
            }

            return copy;
        }

        protected override AppointmentDocument putItemValuesIntoDocument(OutlookItem item, AppointmentDocument document, bool saveAsFile)
        {
            // The three-argument form always passes false as the fourth flag;
            // readRecurrenceExceptions calls the four-argument form with true.
            return putItemValuesIntoDocument(item, document, saveAsFile, false);
        }

        /// <summary>
        /// Create VCalendar file for appointment document.
        /// </summary>
        /// <param name="appointmentDocument"></param>
        /// <returns>VCalendar file path</returns>
        public string createVCalendarAsFile(AppointmentDocument appointmentDocument)
        {
            MemoryStream memStream = createVCalendar(appointmentDocument);

            // The name comes from the start's ticks divided by 100000, which counts 10 ms steps.
            // Ticks of 638000000000000000 give "c6380000000000.ics", and two documents starting in
            // the same 10 ms share one file.
            string fileName = Path.GetTempPath() + string.Format("c{0}.ics", appointmentDocument.getDtStart().Ticks / 100000L);
            if (logger.IsDebugEnabled)
            {
                logger.Debug("Using temp file: " + fileName);
            }

            // FileMode.Create truncates a file of the same name. WriteTo copies the whole buffer
            // whatever the stream's position is.
            using (FileStream fileStream = new FileStream(fileName, FileMode.Create))
            {
                memStream.WriteTo(fileStream);
            }
            return fileName;
        }

        /// <summary>
        /// Create byte array for VCalendar data of appointment document.
        /// </summary>
        /// <param name="appointmentDocument"></param>
        /// <returns>VCalendar memory stream</returns>
        public MemoryStream createVCalendar(AppointmentDocument appointmentDocument)
        {
            var memStream = new MemoryStream();
            // The writer is flushed but not disposed, because disposing it would close the memory
            // stream being returned. The stream's position is left at the end, so readers must
            // seek back to 0.
            var dataStream = new StreamWriter(memStream);
            dataStream.WriteLine("BEGIN:VCALENDAR");
            dataStream.WriteLine("PRODID:-//VALRELIO Unternehmensberatung GmbH//VALRELIO//DE");
            dataStream.WriteLine("BEGIN:VEVENT");
            // Start and end are treated as local time and written in UTC with a literal trailing
            // Z, so 09:30 local in a UTC+1 zone becomes 083000Z.
            dataStream.WriteLine("DTSTART:" + TimeZoneInfo.ConvertTimeToUtc(appointmentDocument.getDtStart(), TimeZoneInfo.Local).ToString("yyyyMMddTHHmmssZ", DateTimeUtils.DefaultCultureInfo.DateTimeFormat));
            dataStream.WriteLine("DTEND:" + TimeZoneInfo.ConvertTimeToUtc(appointmentDocument.getDtEnd(), TimeZoneInfo.Local).ToString("yyyyMMddTHHmmssZ", DateTimeUtils.DefaultCultureInfo.DateTimeFormat));
            // A null location or subject is joined as an empty string, which leaves a bare
            // property name on the line.
            dataStream.WriteLine("LOCATION:" + escapeText(appointmentDocument.getLocation()));
            dataStream.WriteLine("DESCRIPTION;ENCODING=QUOTED-PRINTABLE;CHARSET=UTF-8:" + quotedPrintable(appointmentDocument.getBody()));
            dataStream.WriteLine("SUMMARY:" + escapeText(appointmentDocument.getSubject()));
            // Busy status and priority are fixed values here and do not come from the document.
            dataStream.WriteLine("X-MICROSOFT-CDO-BUSYSTATUS:BUSY");
            dataStream.WriteLine("PRIORITY:5");
            dataStream.WriteLine("END:VEVENT");
            dataStream.WriteLine("END:VCALENDAR");
            dataStream.Flush();
            return memStream;
        }

        /// <summary>
        /// Escapes backslashes, semicolons, commas and line breaks of a calendar text value.
        /// </summary>
        private static string escapeText(string text)
        {
            // Backslashes are doubled first so the escapes added later are not doubled again, and
            // CRLF is replaced before LF so it becomes a single \n. For example, "a;b,c" becomes
            // "a\;b\,c".
            return text == null ? null : text.Replace("\\", "\\\\").Replace(";", "\\;").Replace(",", "\\,").Replace("\r\n", "\\n").Replace("\n", "\\n");
        }

        /// <summary>
        /// Encodes a text value as quoted-printable UTF-8: printable ASCII but '=' stays, every other byte becomes =XX.
        /// </summary>
        private static string quotedPrintable(string text)
        {
            // A null body stays null, so the DESCRIPTION line ends right after its colon.
            if (text == null)
            {
                return null;
            }
            var encoded = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(text))
            {
                // Each UTF-8 byte is handled on its own: "ä" (bytes C3 A4) becomes "=C3=A4", "="
                // becomes "=3D", and CR LF become "=0D=0A". Spaces and other printable ASCII pass
                // through unchanged.
                encoded.Append(b >= 32 && b < 127 && b != '=' ? ((char)b).ToString() : "=" + b.ToString("X2"));
            }
            return encoded.ToString();
        }

        // Appointment recipient item types
        private enum AppointmentRecipientType
        {
            /// <summary>
            /// Declaration order sets the ordinals 0 to 3, which transferRecipients passes as the
            /// recipient type.
            /// </summary>
            ORGANIZER, REQUIRED, OPTIONAL, RESOURCE
        }



        protected override OlDefaultFolders[] getDefaultFolderType()
        {
            return DEFAULT_FOLDER_TYPE;
        }

        protected override AppointmentDocument loadDocument()
        {
            // Every call returns a new empty document; the service uses it both as a read target
            // and as a blank for merged exceptions.
            return new AppointmentDocumentImpl();
        }

        protected override int getItemType()
        {
            return OUTLOOK_ITEM_TYPE;
        }

        /// <summary>
        /// A single-entry array, so the service only covers the calendar default folder.
        /// </summary>
        private static OlDefaultFolders[] DEFAULT_FOLDER_TYPE = new OlDefaultFolders[] {
                             OlDefaultFolders.olFolderCalendar };

        /// <summary>
        /// The appointment item type as an int, returned by getItemType.
        /// </summary>
        private static int OUTLOOK_ITEM_TYPE = (int)OlItemType.olAppointmentItem;

    }
}
