/*
 * Pairs a string key with one recurrence exception. AppointmentDocumentImpl creates entries keyed
 * by the exception's original date in DateTimeUtils' pattern and finds them by exact key equality.
 * The parameterless constructor leaves both fields null for the setters to fill.
 */
using de.c1.valrelio.jxo.core;

namespace de.c1.valrelio.jxo.appointment
{
	public class DTOMapAppointmentRecurrenceExceptionEntry
	{
		
		private string key;
		private RecurrenceException recurrenceExceptionValue;

		public DTOMapAppointmentRecurrenceExceptionEntry()
		{
		}

		public DTOMapAppointmentRecurrenceExceptionEntry(string key, RecurrenceException recurrenceExceptionValue)
		{
			this.key = key;
			this.recurrenceExceptionValue = recurrenceExceptionValue;
		}

		public virtual void setKey(string key)
		{this.key= key;
		}
		
		public virtual string getKey()
		{return key;
		}
		
		public virtual void setRecurrenceExceptionValue(RecurrenceException recurrenceExceptionValue)
		{this.recurrenceExceptionValue= recurrenceExceptionValue;
		}
		
		public virtual RecurrenceException getRecurrenceExceptionValue()
		{return recurrenceExceptionValue;
		}
	}
}
