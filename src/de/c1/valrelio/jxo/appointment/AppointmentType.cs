/*
 * Kinds of appointment held by the appointment type accessors.
 */
namespace de.c1.valrelio.jxo.appointment
{
	public enum AppointmentType
	{
		APPOINTMENT,MEETING,ANNIVERSARY,ALL_DAY_EVENT,REMINDER
	}

}
