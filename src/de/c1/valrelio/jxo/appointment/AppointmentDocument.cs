namespace de.c1.valrelio.jxo.appointment
{
	using RecurrenceException = de.c1.valrelio.jxo.core.RecurrenceException;

	/// <summary>
	/// Appointment document.
	/// </summary>
	public interface AppointmentDocument : NonRecurringAppointmentDocument
	{
		/// <summary> 
		/// Returns <code>true</code> if the message is recurrence.<br> 
		/// 
		/// @return  <code>true</code> if the message is recurrence 
		/// </summary>
		bool isRecurrence();

		/// <summary> 
		/// Sets the recurrence.<br> 
		/// 
		/// @param recurrence  the recurrence to set 
		/// </summary>
		void setRecurrence(bool recurrence);

		/// <summary> 
		/// Returns the recurrence type.<br> 
		/// 
		/// @return  the recurrence type 
		/// </summary>
		int getRecurrenceType();

		/// <summary> 
		/// Sets the recurrence type.<br> 
		/// 
		/// @param recurrenceType  the recurrence type to set 
		/// </summary>
		void setRecurrenceType(int recurrenceType);

		/// <summary> 
		/// Returns the end of recurrence interval as local date-time.<br>
		/// 
		/// @return  the recurrenceEnd
		///  
		/// 
		/// </summary>
		System.DateTime getDtRecurrenceEnd();

		/// <summary> 
		/// Sets the end of recurrence interval as local date-time.<br>
		/// 
		/// @param recurrenceEnd  the recurrenceEnd to set
		///  
		/// </summary>
		void setDtRecurrenceEnd(System.DateTime recurrenceEnd);

		/// <summary> 
		/// Returns the start of recurrence interval as local date-time.<br>
		/// 
		/// @return  the recurrenceStart
		///  
		/// 
		/// </summary>
		System.DateTime getDtRecurrenceStart();

		/// <summary> 
		/// Sets the start of recurrence interval as local date-time.<br>
		/// 
		/// @param recurrenceStart  the  recurrenceStart to set
		///  
		/// </summary>
		void setDtRecurrenceStart(System.DateTime recurrenceStart);

		/// <summary> 
		/// Returns the recurrence interval (counter).<br> 
		/// 
		/// @return  the recurrence interval 
		/// </summary>
		int getRecurrenceInterval();

		/// <summary> 
		/// Sets the recurrence interval (counter).<br> 
		/// 
		/// @param recurrenceInterval  the recurrence interval to set 
		/// </summary>
		void setRecurrenceInterval(int recurrenceInterval);

		/// <summary>
		/// Gives a detached copy type for a single occurrence; the shown implementation returns a
		/// new empty appointment.
		/// </summary>
		NonRecurringAppointmentDocument getNonRecurringAppointmentDocument();
		/// <summary> 
		/// Returns <code>true</code> if the message is recurrence exception.<br> 
		/// 
		/// @return  <code>true</code> if the message is recurrence exceptio
		/// </summary>
		bool isRecurrenceException();

		/// <summary> 
		/// Sets the recurrence.<br> 
		/// 
		/// @param recurrence  the recurrence to set 
		/// </summary>
		void setRecurrenceException(bool recurrence);

		/// <summary>
		/// Creates a new empty exception; it does not look up an existing one.
		/// </summary>
		RecurrenceException getRecurrenceException();

		/// <summary>
		/// Looks up the exception whose key is its original date in the exchange pattern; returns
		/// null when none matches.
		/// </summary>
		RecurrenceException getRecurrenceException(string key);

		int getRecurrenceExceptionsCount();

		/// <summary>
		/// Appends without a duplicate check; the key is built from the value's original date.
		/// </summary>
		void addRecurrenceException(RecurrenceException value);

		RecurrenceException[] getRecurrenceExceptionsValues();

		/// <summary>
		/// Removes the exceptions flagged as deleted and keeps the order of the rest.
		/// </summary>
		void removeDeletedRecurrenceExceptions();
	}

}
