/*
 * Describes one mailbox folder: its name, id, path segments, owner, sync state, default flag and
 * optional item and folder types. The item and folder types are nullable, so an unset value stays
 * null, and setIntItemType converts a numeric item type into the enum. ToString builds a one-line
 * summary from these fields.
 */
using System;

namespace de.c1.valrelio.jxo.core.search
{
	public class SearchFolderImpl : SearchFolder
	{
		public static string SEPARATOR= "/";

		private string folderName;
		private string folderId;
		private string[] folderPath;
		/// <summary>
		/// Null until it is set, and setIntItemType also leaves it null for numbers outside 0 to 7.
		/// </summary>
		private System.Nullable<ItemType> itemType;
		private System.Nullable<FolderType> folderType;
		private bool defaultFolder;
		private string owner;

		private string syncState;		
		
		public virtual string getFolderId()
		{return folderId;
		}
		
		public virtual void setFolderId(string folderId)
		{this.folderId= folderId;
		}
		
		public virtual string getFolderName()
		{return folderName;
		}
		
		public virtual void setFolderName(string folderName)
		{this.folderName= folderName;
		}
		
		public virtual string[] getFolderPath()
		{return folderPath;
		}
		
		public virtual void setFolderPath(string[] folderPath)
		{this.folderPath= folderPath;
		}
		
		public virtual System.Nullable<ItemType> getItemType()
		{return itemType;
		}
		
		public virtual void setItemType(ItemType itemType)
		{this.itemType= itemType;
		}
		
		/// <summary>
		/// Maps 0 to 7 onto ItemType in declaration order: 2 gives CONTACT and 7 gives
		/// DISTRIBUTIONLIST. Values such as -1 or 8 reach the default case and reset the type to
		/// null.
		/// </summary>
		public virtual void setIntItemType(int intItemType)
		{switch (intItemType)
		{
		case 0:
			this.itemType= ItemType.MAIL;
			break;
		case 1:
			this.itemType= ItemType.APPOINTMENT;
			break;
		case 2:
			this.itemType= ItemType.CONTACT;
			break;
		case 3:
			this.itemType= ItemType.TASK;
			break;
		case 4:
			this.itemType= ItemType.JOURNAL;
			break;
		case 5:
			this.itemType= ItemType.NOTE;
			break;
		case 6:
			this.itemType= ItemType.POST;
			break;
		case 7:
			this.itemType= ItemType.DISTRIBUTIONLIST;
			break;
		default:
			this.itemType= null;
			break;
		}
		}
		
		public virtual System.Nullable<FolderType> getFolderType()
		{return folderType;
		}
		
		public virtual void setFolderType(FolderType? folderType)
		{this.folderType= folderType;
		}
		
		public virtual bool isDefaultFolder()
		{return defaultFolder;
		}
		
		public virtual void setDefaultFolder(bool defaultFolder)
		{this.defaultFolder= defaultFolder;
		}
		
		public virtual string getOwner()
		{return owner;
		}
		
		public virtual void setOwner(string owner)
		{this.owner= owner;
		}
		
		public virtual string getSyncState()
		{return syncState;
		}
		
		public virtual void setSyncState(string syncState)
		{this.syncState= syncState;
		}

		/// <summary>
		/// Null type fields print as empty text and a null path prints as "null". Path segments are
		/// joined with a backslash, so name Inbox with path {a, b} ends "Default: False; Path:
		/// a\b]".
		/// </summary>
		public override string ToString()
		{return GetType().Name + "[" + folderName + "; ItemType: " + itemType + "; FolderType: " + folderType + "; Default: " + defaultFolder + "; Path: " + (folderPath == null ? "null" : string.Join("\\", folderPath)) + "]";
		}
	}
}
