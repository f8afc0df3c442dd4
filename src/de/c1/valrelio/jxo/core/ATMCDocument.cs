namespace de.c1.valrelio.jxo.core
{
	/// <summary> 
	/// Appointment task mail contact document
	/// </summary>
	public interface ATMCDocument : Document
	{
		/// <summary> 
		/// Returns id.<br> 
		/// 
		/// @return  the id 
		/// @throws KeyMissingException  if there is no id 
		/// </summary>
		string getId();

		/// <summary> 
		/// Sets id.<br> 
		/// 
		/// @param id  the id to set 
		/// @throws KeyMissingException  if there is no id 
		/// </summary>
		void setId(string id);

		/// <summary> 
		/// Returns external id.<br> 
		/// 
		/// @return  the id 
		/// </summary>
		string getExternalId();

		/// <summary> 
		/// Sets external id.<br> 
		/// 
		/// @param externalId  the id to set 
		/// </summary>
		void setExternalId(string externalId);

		/// <summary> 
		/// Returns message store owner.<br> 
		/// 
		/// @return  the mailBoxOwner 
		/// </summary>
		string getOwner();

		/// <summary> 
		/// Sets message store owner.<br> 
		/// 
		/// @param mailBoxOwner  the mailBoxOwner to set 
		/// </summary>
		void setOwner(string mailBoxOwner);


		/// <summary>
		/// Folder that holds the document.
		/// </summary>
		string getFolder();

		void setFolder(string folder);

		/// <summary> 
		/// Sets visibility to groupless.<br> 
		/// 
		/// @param isPrivate  private to set 
		/// </summary>
		void setPrivate(bool isPrivate);

		/// <summary> 
		/// Returns groupless.<br> 
		/// 
		/// @return  the groupless 
		/// </summary>
		bool getPrivate();
	}

}
