namespace de.c1.valrelio.jxo.appointment
{

	/// <summary>
	/// The recurrence exceptions of an appointment, keyed by the original occurrence date.
	/// </summary>
	public class DTOMapAppointmentRecurrenceExceptions
	{
		private DTOMapAppointmentRecurrenceExceptionEntry[] map = new DTOMapAppointmentRecurrenceExceptionEntry[0];

		public void setEntries(DTOMapAppointmentRecurrenceExceptionEntry[] map)
		{
			this.map = map;
		}

		public DTOMapAppointmentRecurrenceExceptionEntry[] getEntries()
		{
			return map;
		}
	}

}
