namespace de.c1.valrelio.gwc.common.impl
{

	/// <summary>
	/// The Class DTOMapVersionInfos.
	/// </summary>
	public class DTOMapVersionInfos
	{

		/// <summary>
		/// Sets the entries.
		/// </summary>
		public void setEntries(DTOMapVersionInfosEntry[] map)
		{
			this.map = map;
		}

		/// <summary>
		/// Gets the entries.
		/// </summary>
		public DTOMapVersionInfosEntry[] getEntries()
		{
			return map;
		}

		/// <summary>
		/// Starts as an empty array so getEntries returns no entries rather than null, unless
		/// setEntries is given null.
		/// </summary>
		private DTOMapVersionInfosEntry[] map = new DTOMapVersionInfosEntry[0];
	}

}
