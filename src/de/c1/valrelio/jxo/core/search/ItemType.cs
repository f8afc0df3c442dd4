namespace de.c1.valrelio.jxo.core.search
{

	/// <summary>
	/// basic groupKeyword items types of folders(s)<br/>
	/// constants are used in SearchFolder
	/// @see SearchFolder
	/// </summary>
	public enum ItemType
	{
		/// <summary>
		/// Order matches the numeric codes 0..7 read by SearchFolderImpl.setIntItemType; reordering
		/// changes that mapping.
		/// </summary>
		MAIL,APPOINTMENT,CONTACT,TASK,JOURNAL,NOTE,POST,DISTRIBUTIONLIST
	}

}
