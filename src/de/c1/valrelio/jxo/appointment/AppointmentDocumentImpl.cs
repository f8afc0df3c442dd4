/*
 * Holds one appointment's data as plain fields and implements AppointmentDocument on top of
 * ATMCDocumentImpl. Start, end and the recurrence bounds are kept as strings in DateTimeUtils'
 * pattern, and each Dt getter and setter converts through DateTimeUtils on every call. Recurrence
 * exceptions live in a DTOMapAppointmentRecurrenceExceptions container that addRecurrenceException
 * creates on first use, and its entries key each exception by its formatted original date. Lookup,
 * count, value listing and removal of deleted exceptions all read that container's entry array and
 * treat a missing container as empty.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using de.c1.valrelio.jxo.core;
using eu.valrelio.vxo.utils;

namespace de.c1.valrelio.jxo.appointment
{
	public class AppointmentDocumentImpl : ATMCDocumentImpl, AppointmentDocument
	{
		private string start;
		private string end;
		private string subject;
		private string body;
		private string location;
		private DTOMapAttendees[] attendeesOrganizer;
		private DTOMapAttendees[] attendeesRequired;
		private DTOMapAttendees[] attendeesOptional;
		private DTOMapAttendees[] attendeesResource;
		/// <summary>
		/// Priority, reminder and recurrence type start at -1, so a fresh document returns -1 from
		/// their getters rather than 0.
		/// </summary>
		private int priority = -1;
		private int reminder = -1;
		private int type;
		private AppointmentType appointmentType;
		private int recurrenceType = -1;
		private AppointmentBusyStatus busyStatus;
		private bool recurrence;
		/// <summary>
		/// Recurrence start and end are held as text in DateTimeUtils' pattern, like start and end,
		/// and they are only parsed when a Dt getter is called.
		/// </summary>
		private string recurrenceStart;
		private string recurrenceEnd;
		/// <summary>
		/// Starts at 1, so getRecurrenceInterval returns 1 on a document whose interval was never
		/// set.
		/// </summary>
		private int recurrenceInterval = 1;
		private bool saveWithInvitations = true; // Defaultvalue is true
		private bool recurrenceException;
		/// <summary>
		/// Stays null until the first addRecurrenceException call, and every reader below treats
		/// null as holding no exceptions.
		/// </summary>
		private DTOMapAppointmentRecurrenceExceptions recurrenceExceptions;
		private bool hasInvitations;
		private bool inFuture;

		public void setRecurrenceExceptions(DTOMapAppointmentRecurrenceExceptions recurrenceExceptions)
		{
			this.recurrenceExceptions = recurrenceExceptions;
		}

		public DTOMapAppointmentRecurrenceExceptions getRecurrenceExceptions()
		{
			return this.recurrenceExceptions;
		}

		//NonRecurringDocument
		public NonRecurringAppointmentDocument getNonRecurringAppointmentDocument()
		{return new AppointmentDocumentImpl();
		}

		public bool isRecurrenceException()
		{return recurrenceException;
		}

		public void setRecurrenceException(bool recurrenceException)
		{this.recurrenceException = recurrenceException;
		}

		/// <summary>
		/// Returns a new, empty RecurrenceExceptionImpl on each call, not any of the exceptions
		/// stored in this document.
		/// </summary>
		public de.c1.valrelio.jxo.core.RecurrenceException getRecurrenceException()
		{return new RecurrenceExceptionImpl();
		}

		/// <summary>
		/// Returns null both when no exceptions were ever added and when no entry's key equals the
		/// given text.
		/// </summary>
		public de.c1.valrelio.jxo.core.RecurrenceException getRecurrenceException(string key)
		{
			if (recurrenceExceptions == null)
			{
				return null;
			}
			// Array.Find returns the first match, so when two exceptions were added with the same
			// original date, the earlier one is returned.
			DTOMapAppointmentRecurrenceExceptionEntry entry = Array.Find(recurrenceExceptions.getEntries(), e => e.getKey().Equals(key));
			if (entry == null)
			{
				return null;
			}
			return entry.getRecurrenceExceptionValue();
		}

		/// <summary>
		/// Returns 0 instead of failing when the container was never created.
		/// </summary>
		public int getRecurrenceExceptionsCount()
		{
			if (recurrenceExceptions == null)
			{return 0;
			}
			return recurrenceExceptions.getEntries().Length;
		}

		public void addRecurrenceException(de.c1.valrelio.jxo.core.RecurrenceException value)
		{
			// The key is the original date in DateTimeUtils' pattern, and a lookup by string must
			// match it exactly. It is null for the two date-times that DateTimeUtils.ToString maps
			// to null.
			string date = DateTimeUtils.ToString(value.getDtOriginalDate());
			if (recurrenceExceptions == null)
			{
				recurrenceExceptions = new DTOMapAppointmentRecurrenceExceptions();
			}
			DTOMapAppointmentRecurrenceExceptionEntry[] arrEntry = recurrenceExceptions.getEntries();
			// Arrays have a fixed size, so each add copies into an array one slot longer. With two
			// entries, a three-slot array gets them at 0 and 1 and the new entry at 2. No
			// duplicate check is made.
			DTOMapAppointmentRecurrenceExceptionEntry[] newArrEntry = new DTOMapAppointmentRecurrenceExceptionEntry[arrEntry.Length + 1];
			for (int i = 0; i < (arrEntry.Length); i++)
				newArrEntry[i] = arrEntry[i];
			newArrEntry[arrEntry.Length] = new DTOMapAppointmentRecurrenceExceptionEntry(date, value);
			recurrenceExceptions.setEntries(newArrEntry);
		}

		/// <summary>
		/// Rebuilds the entry array without the exceptions flagged as deleted, and does nothing
		/// when no container exists.
		/// </summary>
		public void removeDeletedRecurrenceExceptions()
		{
			if (recurrenceExceptions == null)
			{
				return;
			}
			DTOMapAppointmentRecurrenceExceptionEntry[] arrEntry = recurrenceExceptions.getEntries();
			List<DTOMapAppointmentRecurrenceExceptionEntry> revisedEntrysAfterDeleting= new List<DTOMapAppointmentRecurrenceExceptionEntry>();
			for (int i = 0; i < (arrEntry.Length); i++)
			{
				// Keeps the entries whose exception is not marked deleted, in their original
				// order. With three entries and only the middle one deleted, the first and third
				// remain.
				if (!arrEntry[i].getRecurrenceExceptionValue().isDeleted())
					revisedEntrysAfterDeleting.Add(arrEntry[i]);
			}
			revisedEntrysAfterDeleting.TrimExcess();
			recurrenceExceptions.setEntries(revisedEntrysAfterDeleting.ToArray());
		}

		/// <summary>
		/// Never returns null: it returns an empty array when no exceptions exist, and otherwise
		/// the values in entry order.
		/// </summary>
		public de.c1.valrelio.jxo.core.RecurrenceException[] getRecurrenceExceptionsValues()
		{
			if (recurrenceExceptions == null)
			{return new de.c1.valrelio.jxo.core.RecurrenceException[0];
			}
			DTOMapAppointmentRecurrenceExceptionEntry[] arrEntry = recurrenceExceptions.getEntries();
			de.c1.valrelio.jxo.core.RecurrenceException[] values = new de.c1.valrelio.jxo.core.RecurrenceException[arrEntry.Length];
			for (int i = 0; i < (arrEntry.Length); i++)
				values[i] = arrEntry[i].getRecurrenceExceptionValue();
			return values;
		}

		public string getBody()
		{return body;
		}

		public void setBody(string body)
		{this.body = body;
		}

		public int getPriority()
		{return priority;
		}

		public void setPriority(int priority)
		{this.priority = priority;
		}

		public string getEnd()
		{return end;
		}

		public void setEnd(string end)
		{this.end = end;
		}

		public DateTime getDtEnd()
		{
			// A null stored string yields default(DateTime) instead of null, and a string that
			// does not match the pattern makes ParseExact throw. The other Dt getters behave the
			// same way.
			DateTime? temp = DateTimeUtils.ToDateTime(this.end);
			if (!temp.HasValue)
				return new DateTime();
			return temp.Value;
		}

		/// <summary>
		/// Passing one of the two date-times that DateTimeUtils.ToString maps to null clears end,
		/// so getDtEnd then returns default(DateTime).
		/// </summary>
		public void setDtEnd(DateTime end)
		{this.end = DateTimeUtils.ToString(end);
		}

		public string getStart()
		{return start;
		}

		public void setStart(string start)
		{this.start = start;
		}

		public DateTime getDtStart()
		{
			DateTime? temp = DateTimeUtils.ToDateTime(this.start);
			if (!temp.HasValue)
				return new DateTime();
			return temp.Value;
		}

		public void setDtStart(DateTime start)
		{ this.start = DateTimeUtils.ToString(start); }


		public string getSubject()
		{return subject;
		}

		public void setSubject(string subject)
		{this.subject = subject;
		}

		public AppointmentBusyStatus getBusyStatus()
		{return busyStatus;
		}

		public void setBusyStatus(AppointmentBusyStatus busyStatus)
		{this.busyStatus = busyStatus;
		}

		public string getLocation()
		{return location;
		}

		public void setLocation(string location)
		{this.location = location;
		}

		public DTOMapAttendees[] getAttendeesOrganizer()
		{return attendeesOrganizer;
		}

		public void setAttendeesOrganizer(DTOMapAttendees[] attendeesOrganizer)
		{this.attendeesOrganizer = attendeesOrganizer;
		}

		public DTOMapAttendees[] getAttendeesRequired()
		{return attendeesRequired;
		}

		public void setAttendeesRequired(DTOMapAttendees[] attendeesRequired)
		{this.attendeesRequired = attendeesRequired;
		}

		public DTOMapAttendees[] getAttendeesOptional()
		{return attendeesOptional;
		}

		public void setAttendeesOptional(DTOMapAttendees[] attendeesOptional)
		{this.attendeesOptional = attendeesOptional;
		}

		public DTOMapAttendees[] getAttendeesResource()
		{return attendeesResource;
		}

		public void setAttendeesResource(DTOMapAttendees[] attendeesResource)
		{this.attendeesResource = attendeesResource;
		}

		public int getType()
		{return type;
		}

		public void setType(int type)
		{this.type = type;
		}

		public AppointmentType getAppointmentType()
		{return appointmentType;
		}

		public void setAppointmentType(AppointmentType appointmentType)
		{this.appointmentType = appointmentType;
		}

		public int getReminder()
		{return reminder;
		}

		public void setReminder(int reminder)
		{this.reminder = reminder;
		}

		public bool isRecurrence()
		{return recurrence;
		}

		public void setRecurrence(bool recurrence)
		{this.recurrence = recurrence;
		}

		public int getRecurrenceType()
		{return recurrenceType;
		}

		public void setRecurrenceType(int recurrenceType)
		{this.recurrenceType = recurrenceType;
		}

		public string getRecurrenceEnd()
		{return recurrenceEnd;
		}

		public void setRecurrenceEnd(string recurrenceEnd)
		{this.recurrenceEnd = recurrenceEnd;
		}

		public DateTime getDtRecurrenceEnd()
		{
			DateTime? temp = DateTimeUtils.ToDateTime(this.recurrenceEnd);
			if (!temp.HasValue)
				return new DateTime();
			return temp.Value;
		}

		/// <summary>
		/// Stores text in the same pattern that getDtRecurrenceEnd parses, so a value set here
		/// reads back through the getter.
		/// </summary>
		public void setDtRecurrenceEnd(DateTime recurrenceEnd)
		{ this.recurrenceEnd = DateTimeUtils.ToString(recurrenceEnd); }

		public string getRecurrenceStart()
		{return recurrenceStart;
		}

		public void setRecurrenceStart(string recurrenceStart)
		{this.recurrenceStart = recurrenceStart;
		}

		public DateTime getDtRecurrenceStart()
		{
			DateTime? temp = DateTimeUtils.ToDateTime(this.recurrenceStart);
			if (!temp.HasValue)
				return new DateTime();
			return temp.Value;
		}

		public void setDtRecurrenceStart(DateTime recurrenceStart)
		{
			this.recurrenceStart = DateTimeUtils.ToString(recurrenceStart);
		}

		public int getRecurrenceInterval()
		{return recurrenceInterval;
		}

		public void setRecurrenceInterval(int recurrenceInterval)
		{this.recurrenceInterval = recurrenceInterval;
		}

		public bool isSaveWithInvitations()
		{return saveWithInvitations;
		}

		public void setSaveWithInvitations(bool saveWithInvitations)
		{this.saveWithInvitations = saveWithInvitations;
		}

		public virtual bool getHasInvitations()
		{return hasInvitations;
		}

		public virtual void setHasInvitations(bool hasInvitations)
		{this.hasInvitations= hasInvitations;
		}

		public virtual bool isInFuture()
		{return inFuture;
		}

		public virtual void setInFuture(bool inFuture)
		{this.inFuture= inFuture;
		}
	}
}
