/*
 * Task record built on ATMCDocumentImpl, holding a subject, body, status, priority, progress,
 * dates and recurrence settings. Each date is kept as a string. Its Dt getter converts it through
 * DateTimeUtils and turns a null result into DateTime.MinValue, and its Dt setter overwrites the
 * string. The recurrence type is the one value translated between a stored code and an external
 * code.
 */
namespace de.c1.valrelio.jxo.task
{
	using System;
	using ATMCDocumentImpl = de.c1.valrelio.jxo.core.ATMCDocumentImpl;
	using DateTimeUtils = eu.valrelio.vxo.utils.DateTimeUtils;

	public class TaskDocumentImpl : ATMCDocumentImpl, TaskDocument
	{
		/// <summary>
		/// status, priority and recurrenceType start at -1 and recurrenceInterval starts at 1, so a
		/// new task reports -1 for each code until it is set. percentComplete starts at 0.
		/// </summary>
		private int status = -1;
		private int priority = -1;
		private string subject;
		private string body;
		private string startDate;
		private string dueDate;
		private string dateCompleted;
		private string reminderTime;
		/// <summary>
		/// percentComplete accepts any int; nothing keeps it within 0 to 100.
		/// </summary>
		private int percentComplete;
		private bool recurrence;
		private int recurrenceType = -1;
		private string recurrenceStart;
		private string recurrenceEnd;
		private int recurrenceInterval = 1;

		public string getBody()
		{
			return body;
		}

		public void setBody(string body)
		{
			this.body = body;
		}

		public string getDateCompleted()
		{
			return dateCompleted;
		}

		public void setDateCompleted(string dateCompleted)
		{
			this.dateCompleted = dateCompleted;
		}

		public DateTime getDtDateCompleted()
		{
			DateTime? temp = DateTimeUtils.ToDateTime(dateCompleted);
			// A null conversion result becomes default(DateTime). Every Dt getter below follows
			// the same pattern, so use the raw string getter to tell an unset value from a real
			// date.
			return (temp == null) ? default(DateTime) : temp.Value;
		}

		public void setDtDateCompleted(DateTime dateCompleted)
		{
			this.dateCompleted = DateTimeUtils.ToString(dateCompleted);
		}

		public string getDueDate()
		{
			return dueDate;
		}

		public void setDueDate(string end)
		{
			dueDate = end;
		}

		public DateTime getDtDueDate()
		{
			DateTime? temp = DateTimeUtils.ToDateTime(dueDate);
			return (temp == null) ? default(DateTime) : temp.Value;
		}

		public void setDtDueDate(DateTime dueDate)
		{
			this.dueDate = DateTimeUtils.ToString(dueDate);
		}

		public int getPercentComplete()
		{
			return percentComplete;
		}

		public void setPercentComplete(int percentComplete)
		{
			this.percentComplete = percentComplete;
		}

		public int getPriority()
		{
			return priority;
		}

		public void setPriority(int priority)
		{
			this.priority = priority;
		}

		public string getReminderTime()
		{
			return reminderTime;
		}

		public void setReminderTime(string reminderTime)
		{
			this.reminderTime = reminderTime;
		}

		public DateTime getDtReminderTime()
		{
			DateTime? temp = DateTimeUtils.ToDateTime(reminderTime);
			return (temp == null) ? default(DateTime) : temp.Value;
		}

		public void setDtReminderTime(DateTime reminderTime)
		{
			this.reminderTime = DateTimeUtils.ToString(reminderTime);
		}

		public string getStartDate()
		{
			return startDate;
		}

		public void setStartDate(string start)
		{
			startDate = start;
		}

		public DateTime getDtStartDate()
		{
			DateTime? temp = DateTimeUtils.ToDateTime(startDate);
			return (temp == null) ? default(DateTime) : temp.Value;
		}

		public void setDtStartDate(DateTime startDate)
		{
			this.startDate = DateTimeUtils.ToString(startDate);
		}

		public int getStatus()
		{
			return status;
		}

		public void setStatus(int status)
		{
			this.status = status;
		}

		public string getSubject()
		{
			return subject;
		}

		public void setSubject(string subject)
		{
			this.subject = subject;
		}

		/// <summary>
		/// The recurrence flag is stored apart from recurrenceType, and setting one does not change
		/// the other.
		/// </summary>
		public bool getRecurrence()
		{
			return recurrence;
		}

		public void setRecurrence(bool recurrence)
		{
			this.recurrence = recurrence;
		}

		public int getRecurrenceType()
		{
			// Maps stored codes 0, 1, 2 and 5 to external codes 0, 1, 2 and 3. Any other stored
			// value, including the starting -1, returns -1.
			int externalType = -1;
			switch (recurrenceType)
			{
			case 0:
				externalType = 0;
				break;
			case 1:
				externalType = 1;
				break;
			case 2:
				externalType = 2;
				break;
			case 5:
				externalType = 3;
				break;
			}
			return externalType;
		}

		public void setRecurrenceType(int externalType)
		{
			// Inverse of getRecurrenceType: external 3 is stored as 5. An external value outside 0
			// to 3 matches no case and leaves the stored code unchanged. For example,
			// setRecurrenceType(4) after setRecurrenceType(1) still reads back 1.
			switch (externalType)
			{
			case 0:
				recurrenceType = 0;
				break;
			case 1:
				recurrenceType = 1;
				break;
			case 2:
				recurrenceType = 2;
				break;
			case 3:
				recurrenceType = 5;
				break;
			}
		}

		public string getRecurrenceEnd()
		{
			return recurrenceEnd;
		}

		public void setRecurrenceEnd(string recurrenceEnd)
		{
			this.recurrenceEnd = recurrenceEnd;
		}

		public DateTime getDtRecurrenceEnd()
		{
			DateTime? temp = DateTimeUtils.ToDateTime(recurrenceEnd);
			return (temp == null) ? default(DateTime) : temp.Value;
		}

		public void setDtRecurrenceEnd(DateTime recurrenceEnd)
		{
			this.recurrenceEnd = DateTimeUtils.ToString(recurrenceEnd);
		}

		public string getRecurrenceStart()
		{
			return recurrenceStart;
		}

		public void setRecurrenceStart(string recurrenceStart)
		{
			this.recurrenceStart = recurrenceStart;
		}

		public DateTime getDtRecurrenceStart()
		{
			DateTime? temp = DateTimeUtils.ToDateTime(recurrenceStart);
			return (temp == null) ? default(DateTime) : temp.Value;
		}

		public void setDtRecurrenceStart(DateTime recurrenceStart)
		{
			this.recurrenceStart = DateTimeUtils.ToString(recurrenceStart);
		}

		public int getRecurrenceInterval()
		{
			return recurrenceInterval;
		}

		/// <summary>
		/// Any int is stored, including 0 and negative values; only the starting value of 1 is set
		/// here.
		/// </summary>
		public void setRecurrenceInterval(int recurrenceInterval)
		{
			this.recurrenceInterval = recurrenceInterval;
		}
	}
}
