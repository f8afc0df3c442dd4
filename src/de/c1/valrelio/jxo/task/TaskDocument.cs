/*
 * Describes a task as an ATMCDocument with body, subject, priority, status, percent complete, and
 * start, due, completion and reminder dates. Recurrence is held as a flag, an int type, an
 * interval, and a start and end date.
 */
using de.c1.valrelio.jxo.core;
using de.c1.valrelio.jxo.task;
using System;

namespace de.c1.valrelio.jxo.task
{
    public interface TaskDocument : ATMCDocument
    {
        string getBody();

        void setBody(string body);

        /// <summary>
        /// These dates are non-nullable DateTime, so no getter can report an absent date as null.
        /// </summary>
        DateTime getDtDateCompleted();

        void setDtDateCompleted(DateTime dateCompleted);

        DateTime getDtDueDate();

        void setDtDueDate(DateTime dueDate);

        int getPercentComplete();

        void setPercentComplete(int percentComplete);

        int getPriority();

        void setPriority(int priority);

        DateTime getDtReminderTime();

        void setDtReminderTime(DateTime reminderTime);

        DateTime getDtStartDate();

        void setDtStartDate(DateTime startDate);

        int getStatus();

        void setStatus(int status);

        string getSubject();

        void setSubject(string subject);

        void setRecurrence(bool recurrence);

        bool getRecurrence();

        /// <summary>
        /// The type is passed as an int rather than a TaskRecurrenceType, and this interface does
        /// not fix how the two correspond.
        /// </summary>
        void setRecurrenceType(int recurrenceType);

        int getRecurrenceType();

        DateTime getDtRecurrenceEnd();

        void setDtRecurrenceEnd(DateTime recurrenceEnd);

        DateTime getDtRecurrenceStart();

        void setDtRecurrenceStart(DateTime recurrenceStart);

        int getRecurrenceInterval();

        void setRecurrenceInterval(int recurrenceInterval);
    }
}
