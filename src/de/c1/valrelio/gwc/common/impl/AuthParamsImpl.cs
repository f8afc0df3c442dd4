/*
 * Holds a user name, password, client id, server URL, an array of folder-selection entries and an
 * array of version entries. Each field has its own getter and setter with no checks, so a field
 * that was never set reads as null.
 */
namespace de.c1.valrelio.gwc.common.impl
{

	public class AuthParamsImpl
	{
		private string username;
		private string password;
		private string clientId;
		// for the folder selection
		private DTOMapSearchFolderEntry[] searchFolders;
		/// <summary>
		/// This array, like searchFolders above, is stored by reference, so a caller that later
		/// changes the array it passed in also changes what this object returns. Unlike
		/// DTOMapVersionInfos, neither array starts out empty.
		/// </summary>
		private DTOMapVersionInfosEntry[] versionInfo;
		// url of the server
		private string serverUrl;

		public DTOMapSearchFolderEntry[] getSearchFolders()
		{
			return searchFolders;
		}

		public void setSearchFolders(DTOMapSearchFolderEntry[] searchFolders)
		{
			this.searchFolders = searchFolders;
		}

		public DTOMapVersionInfosEntry[] getVersionInfo()
		{
			return versionInfo;
		}

		public void setVersionInfo(DTOMapVersionInfosEntry[] versionInfo)
		{
			this.versionInfo = versionInfo;
		}

		public string getPassword()
		{
			return password;
		}

		public string getUsername()
		{
			return username;
		}

		public void setPassword(string password)
		{
			this.password = password;
		}

		public void setUsername(string username)
		{
			this.username = username;
		}

		public string getClientId()
		{
			return clientId;
		}

		public void setClientId(string clientId)
		{
			this.clientId = clientId;
		}

		public string getServerUrl()
		{
			return serverUrl;
		}

		public void setServerUrl(string serverUrl)
		{
			this.serverUrl = serverUrl;
		}
	}
}
