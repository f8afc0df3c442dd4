/*
 * Pairs a string key with a string value as one element of a version-info array, standing in for a
 * map entry. Nothing here checks for duplicate keys or null values.
 */
namespace de.c1.valrelio.gwc.common.impl
{

	public class DTOMapVersionInfosEntry
	{
		private string versionInfoKey;
		private string value;

		public DTOMapVersionInfosEntry()
		{
		}

		public DTOMapVersionInfosEntry(string versionInfoKey, string value)
		{
			this.versionInfoKey = versionInfoKey;
			this.value = value;
		}

		public void setVersionInfoKey(string versionInfoKey)
		{
			this.versionInfoKey = versionInfoKey;
		}

		public string getVersionInfoKey()
		{
			return versionInfoKey;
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
