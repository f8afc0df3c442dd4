/*
 * Two attendee list keys: EMAIL and NAME.
 */
namespace de.c1.valrelio.jxo.appointment
{
	public enum AttendeeListKey
	{
		EMAIL, NAME
	}

}
