namespace de.c1.valrelio.jxo.core.search
{

	/// <summary>
	/// basic folder types in a mail box<br/>
	/// constants are used in SearchFolder
	/// @see SearchFolder
	/// </summary>
	public enum FolderType
	{
		/// <summary>
		/// Used in SearchFolder; OTHER covers any folder outside the listed kinds.
		/// </summary>
		INBOX,DRAFTS,SENT_MAIL,OUTBOX,CALENDAR,CONTACTS,TASKS,DELETED_ITEMS,OTHER
	}

}
