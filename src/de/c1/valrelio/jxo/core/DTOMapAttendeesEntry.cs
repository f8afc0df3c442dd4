/*
 * Pairs an AttendeeListKey with a string value as one element of the array that DTOMapAttendees
 * holds in place of a map. Both fields stay null until they are set through the two-argument
 * constructor or the setters.
 */
namespace de.c1.valrelio.jxo.core
{

	using AttendeeListKey = de.c1.valrelio.jxo.appointment.AttendeeListKey;

	public class DTOMapAttendeesEntry
	{
		private AttendeeListKey attendeeListKey;
		private string value;

		public DTOMapAttendeesEntry()
		{
		}

		public DTOMapAttendeesEntry(AttendeeListKey attendeeListKey, string value)
		{
			this.attendeeListKey = attendeeListKey;
			this.value = value;
		}

		public void setAttendeeListKey(AttendeeListKey attendeeListKey)
		{
			this.attendeeListKey = attendeeListKey;
		}

		public AttendeeListKey getAttendeeListKey()
		{
			return attendeeListKey;
		}

		public void setValue(string value)
		{
			this.value = value;
		}

		public string getValue()
		{
			return value;
		}
	}

}
