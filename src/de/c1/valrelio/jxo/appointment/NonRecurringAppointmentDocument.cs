namespace de.c1.valrelio.jxo.appointment
{
	using NonRecurringDocument = de.c1.valrelio.jxo.core.NonRecurringDocument;
	using ATMCDocument = de.c1.valrelio.jxo.core.ATMCDocument;
	using DTOMapAttendees = de.c1.valrelio.jxo.core.DTOMapAttendees;

	/// <summary>
	/// Single appointment or one occurrence; dates cross the interface as local date-times.
	/// </summary>
	public interface NonRecurringAppointmentDocument : NonRecurringDocument, ATMCDocument
	{
		/// <summary> 
		/// Sets start local date-time.<br>
		/// @param start  the start to set
		/// </summary>
		void setDtStart(System.DateTime start);

		/// <summary> 
		/// Returns start local date-time.<br>
		/// @return  the start
		/// </summary>
		System.DateTime getDtStart();

		/// <summary> 
		/// Sets end local date-time.<br>
		/// @param start  the end to set
		/// </summary>
		void setDtEnd(System.DateTime end);

		/// <summary> 
		/// Returns end local date-time.<br>
		/// @return  the end
		/// </summary>
		System.DateTime getDtEnd();

		/// <summary> 
		/// Sets subject.<br>
		/// @param subject  the subject to set
		/// </summary>
		void setSubject(string subject);

		/// <summary> 
		/// Returns subject.<br>
		/// @return  the subject
		/// </summary>
		string getSubject();

		/// <summary> 
		/// Returns body.<br>
		/// @return  the body
		/// </summary>
		string getBody();

		/// <summary> 
		/// Sets body.<br>
		/// @param body  the body to set
		/// </summary>
		void setBody(string body);

		/// <summary> 
		/// Sets busy status.<br>
		/// @param busyStatus  the busyStatus to set
		/// @see AppointmentBusyStatus
		/// </summary>
		void setBusyStatus(AppointmentBusyStatus busyStatus);

		/// <summary> 
		/// Returns busy status.<br>
		/// @return  the busyStatus
		/// @see AppointmentBusyStatus
		/// </summary>
		AppointmentBusyStatus getBusyStatus();

		/// <summary> 
		/// Sets location.<br>
		/// @param location  the location to set
		/// </summary>
		void setLocation(string location);

		/// <summary> 
		/// Returns location.<br>
		/// @return  the location
		/// </summary>
		string getLocation();

		/// <summary> 
		/// Returns organizer attendees.
		/// </summary>
		/// <seealso cref= DTOMapAttendees </seealso>
		DTOMapAttendees[] getAttendeesOrganizer();

		/// <summary> 
		/// Sets organizer attendees.
		/// </summary>
		/// <seealso cref= DTOMapAttendees </seealso>
		void setAttendeesOrganizer(DTOMapAttendees[] attendeesOrganizer);

		/// <summary> 
		/// Returns required attendees.
		/// </summary>
		/// <seealso cref= DTOMapAttendees </seealso>
		DTOMapAttendees[] getAttendeesRequired();

		/// <summary> 
		/// Sets required attendees.
		/// </summary>
		/// <seealso cref= DTOMapAttendees </seealso>
		void setAttendeesRequired(DTOMapAttendees[] attendeesRequired);

		/// <summary> 
		/// Returns optional attendees.
		/// </summary>
		/// <seealso cref= DTOMapAttendees </seealso>
		DTOMapAttendees[] getAttendeesOptional();

		/// <summary> 
		/// Sets optional attendees.
		/// </summary>
		/// <seealso cref= DTOMapAttendees </seealso>
		void setAttendeesOptional(DTOMapAttendees[] attendeesOptional);

		/// <summary> 
		/// Returns resource attendees.
		/// @see DTOMapAttendees
		/// </summary>
		DTOMapAttendees[] getAttendeesResource();

		/// <summary> 
		/// Sets resource attendees.
		/// @see DTOMapAttendees
		/// </summary>
		void setAttendeesResource(DTOMapAttendees[] attendeesResource);

		/// <summary> 
		/// Sets type.<br>
		/// @param int  the type
		/// @see AppointmentType
		/// </summary>
		void setType(int type);

		/// <summary> 
		/// Returns type.<br>
		/// @return  the type
		/// @see AppointmentType
		/// </summary>
		int getType();

		/// <summary> 
		/// Sets reminder in minutes. -1 means delete (no reminder)
		/// @param reminder  the reminder to set
		/// </summary>
		void setReminder(int reminder);

		/// <summary> 
		/// Returns reminder in minutes.
		/// @return  the reminder
		/// </summary>
		int getReminder();

		/// <summary> 
		/// Returns priority.<br>
		/// @return  the priority
		/// @see AppointmentDocument priority constants
		/// </summary>
		int getPriority();

		/// <summary> 
		/// Sets priority.<br>
		/// @param priority  the priority to set
		/// @see AppointmentDocument priority constants
		/// </summary>
		void setPriority(int priority);

		/// <summary> 
		/// Sets appointment type.<br>
		/// @param appointmentType  the type to set
		/// @see AppointmentType
		/// </summary>
		void setAppointmentType(AppointmentType appointmentType);

		/// <summary> 
		/// Returns appointment type.<br>
		/// @return  the appointmentType
		/// @see AppointmentType
		/// </summary>
		AppointmentType getAppointmentType();
	}

}
