/*
 * Maps task documents to and from Outlook task items, handled as Redemption RDOTaskItem objects
 * inside OutlookItem wrappers. For writing, putDocumentValuesIntoItem gets an existing or new item
 * and hands it to putPlainDocumentValuesIntoItem. That method applies the base class's shared
 * values first, then the task fields. putItemValuesIntoDocument runs the reverse direction the
 * same way, with the shared values first. The remaining overrides give the base class the tasks
 * folder, the task item type and an empty TaskDocumentImpl to fill.
 */
using System;
using System.Collections.Generic;
using Microsoft.Office.Interop.Outlook;
using eu.valrelio.vxo.Core;
using MessageID = eu.valrelio.vxo.Core.Consts.MessageID;
using de.c1.valrelio.jxo.core.search;
using de.c1.valrelio.jxo.task;


namespace eu.valrelio.vxo.Task {
    /// <summary>
    /// Both directions cast the wrapped object to RDOTaskItem, so an OutlookItem holding any other
    /// item kind fails with an invalid cast.
    /// </summary>
    public class TaskDocumentService : AbstractDocumentService<TaskDocument> {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger("Task");

        private static OlDefaultFolders[] DEFAULT_FOLDER_TYPE = { OlDefaultFolders.olFolderTasks };

        /// <summary>
        /// Stored as the int value of OlItemType.olTaskItem and returned by getItemType.
        /// </summary>
        private static int OUTLOOK_ITEM_TYPE = (int)OlItemType.olTaskItem;

        public TaskDocumentService() {
            // Maps the tasks default folder to FolderType.TASKS; the constructor adds no other
            // entry.
            defaultFolderTypeMap = new Dictionary<OlDefaultFolders, FolderType?>();
            defaultFolderTypeMap.Add(OlDefaultFolders.olFolderTasks, FolderType.TASKS);

            
        }

        protected override String DefaultFolderType() {
            // Returns the Redemption enum member's name as text, i.e. "olFolderTasks", not its
            // number.
            return Redemption.rdoDefaultFolders.olFolderTasks.ToString();
        }


        protected override OutlookItem putDocumentValuesIntoItem( TaskDocument document, bool checkIsNew) {
            if (logger.IsDebugEnabled) {
                logger.Debug("Putting document values into item...");
            }

            // checkIsNew is passed through unchanged; the returned item is cast to a task item
            // before being wrapped.
            var item = (Redemption.RDOTaskItem)getExistingOrNewItem(document, checkIsNew);
    
            return putPlainDocumentValuesIntoItem(document, new OutlookItem(item));
        }

        override protected OutlookItem putPlainDocumentValuesIntoItem(TaskDocument document, OutlookItem outlookItem) {

            var item = (Redemption.RDOTaskItem)outlookItem.InnerObject;

            // Shared fields are written before the task fields, so a task field set below wins if
            // both touch the same property.
            putBasicDocumentValuesIntoItem(document, new OutlookItem(item));




            item.Subject = document.getSubject();
            item.Body = document.getBody();

            // A date equal to default(DateTime) counts as unset: the item keeps whatever start,
            // due or completed date it already has.
            if (document.getDtStartDate() != default(DateTime)) {
                item.StartDate = document.getDtStartDate();
            }
            if (document.getDtDueDate() != default(DateTime)) {
                item.DueDate = document.getDtDueDate();
            }
            if (document.getDtDateCompleted() != default(DateTime)) {
                item.DateCompleted = document.getDtDateCompleted();
            }

            // Unlike the other dates, an unset reminder time actively clears the item's reminder
            // rather than leaving it as it was.
            if (document.getDtReminderTime() != default(DateTime)) {
                item.ReminderSet = true;
                item.ReminderTime = document.getDtReminderTime();
            }
            else {
                item.ReminderSet = false;
            }



            // Codes 0 to 4 map in order to not started, in progress, complete, waiting and
            // deferred; any other code, e.g. -1 or 5, leaves the item's status unchanged.
            if ((document.getStatus() > -1) && (document.getStatus() < 5)) {
                Redemption.rdoTaskStatus statusEnum = Redemption.rdoTaskStatus.olTaskNotStarted;
                switch (document.getStatus()) {
                    case 1: statusEnum = Redemption.rdoTaskStatus.olTaskInProgress;
                        break;
                    case 2: statusEnum = Redemption.rdoTaskStatus.olTaskComplete;
                        break;
                    case 3: statusEnum = Redemption.rdoTaskStatus.olTaskWaiting;
                        break;
                    case 4: statusEnum = Redemption.rdoTaskStatus.olTaskDeferred;
                        break;
                    default: statusEnum = Redemption.rdoTaskStatus.olTaskNotStarted;
                        break;
                }
                item.Status = statusEnum;
            }

            SetImportance(new OutlookItem(item), document.getPriority());

            // A percentage of 0 is not written, so an item already at 50 stays at 50 when the
            // document holds 0.
            if (document.getPercentComplete() != 0) {
                item.PercentComplete = document.getPercentComplete();
            }
            

            // When the document is not recurring, the item's recurrence is left untouched rather
            // than removed.
            if (document.getRecurrence()) {
                Redemption.RDORecurrencePattern recurrencePattern = item.GetRecurrencePattern();

                // Codes 0 to 6 are accepted: 3, the document's code for yearly, and 5 give a yearly
                // pattern, and 4 has no case and falls back to daily; values outside 0 to 6 keep the
                // pattern's current type.
                if ((document.getRecurrenceType() > -1) && (document.getRecurrenceType() < 7)) {
                    Redemption.rdoRecurrenceType recurrenceType = Redemption.rdoRecurrenceType.olRecursDaily;
                    switch (document.getRecurrenceType()) {
                        case 1: recurrenceType = Redemption.rdoRecurrenceType.olRecursWeekly;
                            break;
                        case 2: recurrenceType = Redemption.rdoRecurrenceType.olRecursMonthly;
                            break;
                        case 3: recurrenceType = Redemption.rdoRecurrenceType.olRecursYearly;
                            break;
                        case 5: recurrenceType = Redemption.rdoRecurrenceType.olRecursYearly;
                            break;
                        case 6: recurrenceType = Redemption.rdoRecurrenceType.olRecursYearNth;
                            break;
                        default: recurrenceType = Redemption.rdoRecurrenceType.olRecursDaily;
                            break;
                    }
                    recurrencePattern.RecurrenceType = recurrenceType;
                }
                // Interval and pattern dates are written even when the type code was out of range
                // and the type was kept.
                recurrencePattern.Interval = document.getRecurrenceInterval();
                document.getDtRecurrenceStart();
                recurrencePattern.PatternStartDate = document.getDtRecurrenceStart();
                document.getDtRecurrenceEnd();
                recurrencePattern.PatternEndDate = document.getDtRecurrenceEnd();
            }
            return new OutlookItem(item);
        }


        /// <summary>
        /// Transfers the values of a task item into the members of a task document.
        /// </summary>
        /// <param name="item">Task item.</param>
        /// <param name="document">Task document to write values into.</param>
        /// <returns>Task document containing the item values.</returns>
        override protected TaskDocument  putItemValuesIntoDocument(OutlookItem item, TaskDocument document,
            bool saveAsFile) {

            if (logger.IsDebugEnabled) {
                logger.Debug("Putting item values into document...");
            }

            // The base class fills shared fields first; its result is the document filled and
            // returned here.
            TaskDocument taskDoc = putBasicItemValuesIntoDocument(item, document);

            Redemption.RDOTaskItem taskItem = (Redemption.RDOTaskItem)item.InnerObject;

            String text = taskItem.Subject;
            // Empty or null subject and body are stored as null in the document.
            taskDoc.setSubject(!String.IsNullOrEmpty(text) ? text : null);
            text = taskItem.Body;
            taskDoc.setBody(!String.IsNullOrEmpty(text) ? text : null);
            // Dates are copied as they are, with no default check, unlike the write direction.
            taskDoc.setDtStartDate(taskItem.StartDate);
            taskDoc.setDtDueDate(taskItem.DueDate);
            taskDoc.setDtDateCompleted(taskItem.DateCompleted);
            // Without a reminder on the item, the document's reminder time is left as it was.
            if (taskItem.ReminderSet) {
                taskDoc.setDtReminderTime(taskItem.ReminderTime);
            }
            // The status is stored as the enum's numeric value, with no mapping table.
            taskDoc.setStatus((int) taskItem.Status);
            taskDoc.setPriority(taskItem.Importance);
            taskDoc.setPercentComplete(taskItem.PercentComplete);
            // A non-recurring item leaves the document's recurrence flag and values untouched.
            if (taskItem.IsRecurring) {
                taskDoc.setRecurrence(true);
                Redemption.RDORecurrencePattern recurrencePattern =
                    taskItem.GetRecurrencePattern();
                Redemption.rdoRecurrenceType recurrenceType = recurrencePattern.RecurrenceType;
                int recurrenceTypeCode = -1;
                // Daily, weekly, monthly and yearly patterns map back to the document's codes 0 to 3
                // (3 is yearly); MonthNth and YearNth have no code and become -1, which the write
                // direction ignores and so keeps the item's type.
                switch (recurrenceType) {
                    case Redemption.rdoRecurrenceType.olRecursDaily: recurrenceTypeCode = 0;
                        break;
                    case Redemption.rdoRecurrenceType.olRecursWeekly: recurrenceTypeCode = 1;
                        break;
                    case Redemption.rdoRecurrenceType.olRecursMonthly: recurrenceTypeCode = 2;
                        break;
                    case Redemption.rdoRecurrenceType.olRecursYearly: recurrenceTypeCode = 3;
                        break;
                }
                taskDoc.setRecurrenceType(recurrenceTypeCode);
                taskDoc.setRecurrenceInterval(recurrencePattern.Interval);
                taskDoc.setDtRecurrenceStart(recurrencePattern.PatternStartDate);
                taskDoc.setDtRecurrenceEnd(recurrencePattern.PatternEndDate);

            }

            return taskDoc;
        }



        protected override OlDefaultFolders[] getDefaultFolderType() {
            return DEFAULT_FOLDER_TYPE;
        }

        protected override TaskDocument loadDocument() {
            // Each call creates a new empty document, for the base class to fill from an item.
            return new TaskDocumentImpl();
        }


        protected override int getItemType() {
            return OUTLOOK_ITEM_TYPE;
        }
    }
}
