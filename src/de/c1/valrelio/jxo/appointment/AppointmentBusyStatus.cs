/*
 * Busy states an appointment reports through its busy-status accessors.
 */
namespace de.c1.valrelio.jxo.appointment
{
	public enum AppointmentBusyStatus
	{
		FREE,TENTATIVE,BUSY,OOF
	}
}
