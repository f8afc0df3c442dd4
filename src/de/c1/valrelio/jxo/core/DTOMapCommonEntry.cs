namespace de.c1.valrelio.jxo.core
{

	/// <summary>
	/// The Class DTOMapCommonEntry.
	/// </summary>
	public class DTOMapCommonEntry
	{
		/// <summary>
		/// The key and value are untyped, so callers must cast them to the types they expect.
		/// </summary>
		private object mapEntryKey;
		private object mapEntryValue;

		/// <summary>
		/// Instantiates a new DTO map common entry.
		/// </summary>
		public DTOMapCommonEntry()
		{
		}

		/// <summary>
		/// Instantiates a new DTO map common entry.
		/// </summary>
		public DTOMapCommonEntry(object mapEntryKey, object mapEntryValue)
		{
			this.mapEntryKey = mapEntryKey;
			this.mapEntryValue = mapEntryValue;
		}
		/// <summary>
		/// Sets the map entry key.
		/// </summary>
		public void setMapEntryKey(object mapEntryKey)
		{
			this.mapEntryKey = mapEntryKey;
		}

		/// <summary>
		/// Gets the map entry key.
		/// </summary>
		public object getMapEntryKey()
		{
			return mapEntryKey;
		}

		/// <summary>
		/// Sets the map entry value.
		/// </summary>
		public void setMapEntryValue(object mapEntryValue)
		{
			this.mapEntryValue = mapEntryValue;
		}

		/// <summary>
		/// Gets the map entry value.
		/// </summary>
		public object getMapEntryValue()
		{
			return mapEntryValue;
		}
	}
}
