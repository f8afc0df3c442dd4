/*
 * Declares the property contract for a searchable folder: identifier, display name, path segments,
 * item kind, folder kind, default flag, owner and a sync state string, each exposed as a getter
 * and setter pair.
 */
using de.c1.valrelio.jxo.core;
using de.c1.valrelio.jxo.core.search;

namespace de.c1.valrelio.jxo.core.search
{
    public interface SearchFolder
    {
        string getFolderId();

        void setFolderId(string folderId);

        string getFolderName();

        void setFolderName(string folderName);

        string[] getFolderPath();

        void setFolderPath(string[] folderPath);

        ItemType? getItemType();

        void setItemType(ItemType itemType);

        /// <summary>
        /// Integer alternative to setItemType; how the int maps onto ItemType is left to the
        /// implementation.
        /// </summary>
        void setIntItemType(int itemType);

        /// <summary>
        /// Unlike the item type setter, this one accepts null.
        /// </summary>
        FolderType? getFolderType();

        void setFolderType(FolderType? folderType);

        bool isDefaultFolder();

        void setDefaultFolder(bool defaultFolder);

        string getOwner();

        void setOwner(string owner);

        string getSyncState();

        void setSyncState(string syncState);
    }
}
