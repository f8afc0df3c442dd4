namespace de.c1.valrelio.jxo.core
{

	/// <summary>
	/// The Class DTOMapAttendees.
	/// </summary>
	public class DTOMapAttendees
	{

		/// <summary>
		/// Instantiates a new DTO map attendees.
		/// </summary>
		public DTOMapAttendees()
		{
		}

		/// <summary>
		/// Instantiates a new DTO map attendees.
		/// </summary>
		public DTOMapAttendees(DTOMapAttendeesEntry[] map)
		{
			// Passing null here replaces the default empty array with null.
			setEntries(map);
		}
		/// <summary>
		/// Sets the entries.
		/// </summary>
		public void setEntries(DTOMapAttendeesEntry[] map)
		{
			this.map = map;
		}

		/// <summary>
		/// Gets the entries.
		/// </summary>
		public DTOMapAttendeesEntry[] getEntries()
		{
			return map;
		}

		/// <summary>
		/// Starts empty so getEntries returns no entries rather than null.
		/// </summary>
		private DTOMapAttendeesEntry[] map = new DTOMapAttendeesEntry[0];
	}

}
