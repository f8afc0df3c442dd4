/*
 * Pairs a string key with an array of SearchFolder as one element of AuthParamsImpl's
 * folder-selection array, standing in for a map entry. The parameterless constructor leaves both
 * the key and the array null.
 */
namespace de.c1.valrelio.gwc.common.impl
{

	using SearchFolder = de.c1.valrelio.jxo.core.search.SearchFolder;

	public class DTOMapSearchFolderEntry
	{
		private string searchFoldersKey;
		private SearchFolder[] value;

		public DTOMapSearchFolderEntry()
		{
		}

		public DTOMapSearchFolderEntry(string searchFoldersKey, SearchFolder[] value)
		{
			this.searchFoldersKey = searchFoldersKey;
			this.value = value;
		}

		public void setSearchFoldersKey(string searchFoldersKey)
		{
			this.searchFoldersKey = searchFoldersKey;
		}

		public string getSearchFoldersKey()
		{
			return searchFoldersKey;
		}

		public void setValue(SearchFolder[] value)
		{
			this.value = value;
		}

		public SearchFolder[] getValue()
		{
			return value;
		}
	}

}
