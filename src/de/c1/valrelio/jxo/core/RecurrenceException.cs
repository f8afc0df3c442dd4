/*
 * One exception from a recurrence, with a deleted flag, a non-recurring document, its original
 * date and an identifier.
 */
using System;

namespace de.c1.valrelio.jxo.core
{
	public interface RecurrenceException
	{
		bool isDeleted();

		void setDeleted(bool deleted);

		NonRecurringDocument getNonRecurringDocument();

		void setNonRecurringDocument(NonRecurringDocument nonRecurringDocument);

		DateTime getDtOriginalDate();

		void setDtOriginalDate(DateTime dtOriginalDate);

		string getExceptionId();

		void setExceptionId(string exceptionId);
	}
}
