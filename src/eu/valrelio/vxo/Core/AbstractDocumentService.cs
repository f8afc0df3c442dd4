using System;
using System.Runtime.InteropServices;
using log4net;
using Outlook = Microsoft.Office.Interop.Outlook;
using de.c1.valrelio.jxo.core.search;
using de.c1.valrelio.jxo.core;
using eu.valrelio.vxo.Common;
using Consts = eu.valrelio.vxo.Core.Consts;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using Redemption;
using System.Reflection;
using eu.valrelio.vxo.Core.Search;
using System.Text.RegularExpressions;

namespace eu.valrelio.vxo.Core {

   /// <summary>
    /// Base class of the document services which store documents
    /// as Outlook items using the Redemption API.
    /// </summary>
    public abstract partial class AbstractDocumentService<T> where T : class, ATMCDocument {

	    /// <summary>
	    /// log4net logger instance for this class.
	    /// </summary>
	    private static readonly ILog logger = LogManager.GetLogger("Core");

	    protected Dictionary<Outlook.OlDefaultFolders, FolderType?> defaultFolderTypeMap;

	    /// <returns>the Default Folder Type of the implementing service class</returns>
	    protected abstract string DefaultFolderType();

	    /// <returns>the Default <see cref="OlDefaultFolders"/> of the implementing service class</returns>
	    protected abstract Outlook.OlDefaultFolders[] getDefaultFolderType();

	    protected abstract T loadDocument();

	    protected abstract T putItemValuesIntoDocument(OutlookItem item, T document, bool saveAsFile);

	    protected abstract OutlookItem putDocumentValuesIntoItem(T document, bool checkIsNew);

	    protected abstract OutlookItem putPlainDocumentValuesIntoItem(T document, OutlookItem item);

        /// <returns>the item type of the implementing service class</returns>
	    protected abstract int getItemType();

        /// <summary>
        /// Checks if a item with the External ID of the given document already exists
        /// and returns the existing instance else a new instance of the document type
        /// </summary>
        /// <param name="document">document to passed to the new or existing item</param>
        /// <param name="checkIsNew">flag to indicate if document presence should be checked</param>
        /// <returns>new or existing instance of <code>VxOMailItem</code></returns>
        public object getExistingOrNewItem(T document, bool checkIsNew)
        {
            if (document == null)
            {
                if (logger.IsWarnEnabled)
                    logger.Warn("Document must not be NULL.");
                return null;
            }
            string message = "";

            RDOMail item = null;
            if (checkIsNew)
            {
                T doc = null;
                // Only the application id is loaded here, since it is all that is needed to reopen
                // the existing item. If nothing matches, a new item is added to the default
                // folder; the item is not saved here.
                if ((doc = loadByExternalId(document.getExternalId(), true)) == null)
                {
                    // create new
                    message = "Putting document data into a new document ";
                    item = getRdoSession().GetDefaultFolder(
                        (rdoDefaultFolders)Enum.Parse(typeof(rdoDefaultFolders), DefaultFolderType()))
                        .Items.Add(Type.Missing);
                }
                else
                {
                    // update
                    message = "Updating document data of an existing document ";
                    item = getRdoSession().GetMessageFromID(doc.getId(), Type.Missing, Type.Missing);
                }
                doc = null;
            }
            else
            {
                // definitely create new
                message = "Putting document data into a new document ";
                item = getRdoSession().GetDefaultFolder(
                    (rdoDefaultFolders)Enum.Parse(typeof(rdoDefaultFolders), DefaultFolderType())).Items.Add(Type.Missing);
            }
            if (logger.IsDebugEnabled)
                logger.Debug(message + "...");
            return item;
        }

        /// <summary>
        /// Inserts a new document. Checks if a document with the External ID of the given document
        /// already exists. If so then the existing document will be updated.
        /// A new unique ID will be assigned to the passed document.
        /// </summary>
        /// <param name="document">document to insert or update</param>
        /// <returns>result message</returns>
        public string save(T document)
        {
            return save(document, true);
        }

        /// <summary>
        /// Inserts a new document if checkIsNew is true. Checks if a document with the External ID of the given document
        /// already exists. If so then the existing document will be updated.
        /// A new unique ID will be assigned to the passed document.
        /// If checkIsNew is false, it will be expected, that the document should be new
        /// und thus can simply be saved
        /// </summary>
        /// <param name="document">document to insert or update</param>
        /// <param name="checkIsNew">flag to indicate if document presence should be checked</param>
        /// <returns>result message</returns>
        public string save(T document, bool checkIsNew)
        {
            string message = "Saving document ";
            if (logger.IsDebugEnabled)
                logger.Debug(message + "...");
            try
            {
                string idOfSaved = saveDocument(document, checkIsNew);
                if (logger.IsDebugEnabled)
                    logger.Debug(message + "successful.");
                return idOfSaved;
            }
            catch (Exception exc)
            {
                logger.Error(message + "failed.", exc);
                throw new VxoException(Consts.MessageID.DOCUMENT_SAVE_ERROR, exc);
            }
        }

        /// <summary>
        /// Same as delete(doc, wasLoadedBefore=false).
        /// Deletes a document from collaboration data objects.
        /// </summary>
        /// <param name="document">document to delete</param>
	    public void delete(T document) {
		    delete(document, false);
	    }

	    public void deleteByExternalIdSet(HashSet<string> externalIdSet) {
            if (externalIdSet == null) {
                if (logger.IsDebugEnabled) {
                    logger.Debug("Argument 'externalIdSet' is null. Nothing deleted.");
			    }
			    return;
		    }
		    // One batched lookup for all ids, then each found document is deleted by its entry id;
		    // ids that are not found are only logged.
		    Dictionary<string, T> documentDict = loadByExternalIdSet(externalIdSet);
		    foreach (String extId in externalIdSet) {
			    T doc = null;
			    documentDict.TryGetValue(extId, out doc);
			    if (doc == null) {
				    // not loaded cause not found
				    if (logger.IsWarnEnabled) {
                        logger.Warn("No document with external id " + extId);
				    }
			    } else {
                    // loaded so it exists and can be deleted
				    delete(doc, true);
			    }
		    }
	    }

	    /// <summary>
	    /// Deletes a document from collaboration data objects.
	    /// </summary>
	    /// <param name="document">document to delete</param>
	    /// <param name="wasLoadedBefore">true if document is loaded</param>
	    public void delete(T document, bool wasLoadedBefore) {

		    string message = "Deleting document ";
		    if (logger.IsDebugEnabled) {
                logger.Debug(message + "...");
		    }
		    try {
			    if (document == null) {
                    if (logger.IsWarnEnabled) {
				        logger.Warn(message + "failed. Document contains no data.");
                    }
                } else if (wasLoadedBefore) {
				    delete(document.getId());
                    document = null;
                    if (logger.IsDebugEnabled) {
					    logger.Debug(message + "successful.");
				    }
			    } else {
				    // Without a prior load, the document is deleted only if an item with its
				    // external id exists. Its own getId() is still what gets deleted, not the id
				    // of the item found.
				    if (!isNew(document)) {
					    delete(document.getId());
					    document = null;

					    if (logger.IsDebugEnabled) {
                            logger.Debug(message + "successful.");
					    }
                    }
                }
            } catch (Exception exc) {
                logger.Error(message + "failed.", exc);
                throw new VxoException(Consts.MessageID.DOCUMENT_DELETE_ERROR, exc);
            }
        }
	    private void delete(string appId) {

            RDOSession session = getRdoSession();
            RDOMail item = session.GetMessageFromID(appId, Type.Missing, Type.Missing);
            // Deleted items are moved to Deleted Items rather than removed permanently.
            item.Delete(redDeleteFlags.dfMoveToDeletedItems);
        }

	    /// <summary>
	    /// Displays a VxOMailItem.
	    /// </summary>
	    /// <param name="document">The Document to display.</param>
	    /// <returns></returns>
	    public string display(T document) {
		    string message = "Displaying document ";
		    if (logger.IsDebugEnabled) {
                logger.Debug(message + "...");
		    }
		    try {
			    // The item is saved first so that it has an EntryID before it is displayed and
			    // before that id is written back to the document. If no item comes back, getId()
			    // returns whatever id the document already had.
			    OutlookItem item = putDocumentValuesIntoItem(document, true);
			    if(item != null) {
                    RDOMail mailItem = (RDOMail)item.InnerObject;
				    mailItem.Save();
				    displayById(mailItem.EntryID);
                    document.setId(mailItem.EntryID);
				    if (logger.IsDebugEnabled) {
					    logger.Debug(message + "successful.");
				    }
			    } else if (logger.IsWarnEnabled) {
				    logger.Warn(message + "not possible. Document contains no data.");
			    }
		    } catch (Exception exc) {
                logger.Error(message + "failed.", exc);
                throw new VxoException(Consts.MessageID.DOCUMENT_DISPLAY_ERROR, exc);
            }
		    return document.getId();
	    }
	    /// <summary>
	    /// Displays an Outlook mail item for a given application id.
	    /// </summary>
	    /// <param name="applicationId">The application id of the message to display.</param>
	    public void displayById(String applicationId) {
            string message = "Displaying document ";
            if (logger.IsDebugEnabled) {
                logger.Debug(message + "...");
            }

            Outlook.NameSpace session = getSession();
            // A wrapper is always constructed here, so the else branch below does not run for a
            // missing item.
            OutlookItem item = new OutlookItem(session.GetItemFromID(applicationId));
            if (item != null) {
                item.Display();
		    } else if (logger.IsDebugEnabled) {
                logger.Debug(message + "not possible. Item not found.");
            }
	    }

        /// <summary>
        /// Checks if the document is new (not saved already) or existing.
        /// </summary>
        /// <param name="document">to check</param>
        /// <returns>true if the document is new (not saved already)</returns>
        public bool isNew(T document)
        {
            if (document == null)
            {
                if (logger.IsWarnEnabled)
                    logger.Warn("Argument 'document' must not be NULL!");
                return true;
            }
            string message = "Checking status \"isNew\" of document ";
            if (logger.IsDebugEnabled)
                logger.Debug(message + "...");
            bool result = true;

            try
            {
                String externalId = document.getExternalId();
                // A document without an external id always counts as new, because no stored item
                // can be matched to it.
                if (!string.IsNullOrEmpty(externalId) && loadByExternalId(externalId) != null)
                {
                    result = false;
                }
                if (logger.IsDebugEnabled)
                    logger.Debug(message + "successful. Document is" + (result ? "" : " not") + " new.");
            }
            catch (Exception exc)
            {
                logger.Error(message + "failed.\n", exc);
                throw new VxoException(Consts.MessageID.DOCUMENT_ISNEW_ERROR, exc);
            }
            return result;
        }

	    /// <summary>
	    /// implemented to update documents in folders
	    /// </summary>
	    /// <param name="documents">list of document to save to RDO Session</param>
	    /// <returns>application id of the saved document</returns>
	    public List<string> saveDocuments(List<T> documents) {

		    string message = "Saving collection of documents ";
		    if (logger.IsDebugEnabled) {
			    logger.Debug(message + "...");
		    }
		    // put documents in dictionary
		    Dictionary<string, T> documentsByExternalId = new Dictionary<string, T>();
			// Dictionary.Add throws on a duplicate external id. A null external id throws as well,
			// and that exception leaves the method before anything is saved.
			foreach (T document in documents) {
			    documentsByExternalId.Add(document.getExternalId(), document);
		    }

		    // get existing documents
		    Dictionary<string, T> existingDocuments = loadByExternalIdSet(
				    new HashSet<string>(documentsByExternalId.Keys.ToArray<string>()));
		    // only save/new to list
            List<string> newExternalIds = new List<string>(documentsByExternalId.Keys.Except<string>(existingDocuments.Keys));
		    List<string> savedIds = new List<string>();
            foreach (string externalId in newExternalIds)
            {
                try {
                    T document = null;
                    documentsByExternalId.TryGetValue(externalId, out document);
			        string id = saveDocument(document, false);
			        savedIds.Add(id);
                } catch (Exception e) {
                    logger.Warn("Saving of Document with externalId <" + externalId + "> failed.\n", e);
			    }
            }
            // update those existing in folders
            foreach (KeyValuePair<string, T> pair in existingDocuments)
            {
				try {
                    T document = null;
                    documentsByExternalId.TryGetValue(pair.Key, out document);
    				string id = saveDocument(document, true);
					savedIds.Add(id);
				} catch (Exception e) {
                    logger.Warn("Updating of Document with externalId <" + pair.Key + "> failed.\n", e);
				}
		    }
		    if (logger.IsDebugEnabled) {
			    logger.Debug(message + "successful.");
		    }
		    return savedIds;
	    }

	    /// <summary>
	    /// If a Document already has an application id it will be updated else a new one will be created.
	    /// </summary>
	    /// <param name="documents">The Documents to save or update.</param>
	    public List<string> saveOrUpdate(List<T> documents) {

		    string message = "";
		    List<string> externalIdList = new List<string>();
		    foreach (T doc in documents) {
			    string appId = doc.getId();
			    string extId = doc.getExternalId();
                RDOMail item = null;
			    // A null application id means create a new item in the default folder; otherwise
			    // the item is opened by its entry id. The returned list holds external ids, not
			    // entry ids, and skips documents without one.
			    if (appId == null) {
				    // create new
				    message += "Putting document data into a new document ";
				    item = getRdoSession().GetDefaultFolder(
						    (rdoDefaultFolders)Enum.Parse(typeof(rdoDefaultFolders), DefaultFolderType()))
						    .Items.Add(Type.Missing);
			    } else {
				    // update
				    message += "Updating document data of an existing document ";
				    item = getRdoSession().GetMessageFromID(doc.getId(), Type.Missing, Type.Missing);
			    }
			    if (item != null) {
				    item = (RDOMail)putPlainDocumentValuesIntoItem(doc, new OutlookItem(item)).InnerObject;
				    item.Save();
			    }
			    if (extId != null) {
				    externalIdList.Add(extId);
			    }
		    }
		    return externalIdList;
	    }

        /// <summary>
        /// Inserts a new information object into the repository. A new unique ID will be assigned to
        /// the passed information object.
        /// </summary>
        /// <param name="document">The information object to insert.</param>
	    protected string saveDocument(T document, bool checkIsNew) {
		    if(document == null) {
                return null;
            }
            // Returns the entry id of the saved item, or null when the document is null or no item
            // was produced.
            OutlookItem dataObject = putDocumentValuesIntoItem(document, checkIsNew);
		    string id = null;
		    if(dataObject != null) {
                ((RDOMail)dataObject.InnerObject).Save();
                id = dataObject.EntryID;
            }
		    return id;
        }

	    /// <returns>the folder names from the Current Application Object</returns>
	    public List<SearchFolder> getFolderNames() {
		    string message = "Searching for folder names ";
		    if (logger.IsDebugEnabled) {
                logger.Debug(string.Concat(message, "..."));
		    }
		    List<SearchFolder> folderNames = null;
		    try {
			    Outlook.NameSpace nameSpace = GetApplicationObject().Session;
			    Dictionary<String, FolderType?> folderIdTypeMap = new Dictionary<String, FolderType?>();
			    Dictionary<String, Outlook.MAPIFolder> folderMap = new Dictionary<String, Outlook.MAPIFolder>();
                Outlook.OlDefaultFolders[] defaultFolderTypes = getDefaultFolderType();
                string defaultFolderId = null;
			    // put default folders in a dictionary
                foreach(Outlook.OlDefaultFolders type in defaultFolderTypes)
                {
                    // The first entry of getDefaultFolderType() becomes the reference folder. Its
                    // parent is the root that gets listed, and its item type filters the result.
                    Outlook.MAPIFolder folder = nameSpace.GetDefaultFolder(type);
                    string folderId = folder.EntryID;
                    if(defaultFolderId == null){
						    defaultFolderId = folderId;
					    }
					    // Dictionary.Add throws if two default folder types resolve to the same
					    // folder, and getFolderNames then fails with
					    // DOCUMENT_SERVICE_SEARCH_FOLDERS_ERROR.
					    folderIdTypeMap.Add(folderId, getFolderType(type));
					    folderMap.Add(folderId, folder);
				    }

			    Outlook.MAPIFolder defaultFolder = null;
			    folderMap.TryGetValue(defaultFolderId, out defaultFolder);
			    List<string> ignoredFolders = getIgnoredFolders();
			    Outlook.MAPIFolder rootFolder = defaultFolder.Parent;
			    Outlook.OlItemType itemType = defaultFolder.DefaultItemType;
			    folderNames = new List<SearchFolder>();
                foreach (Outlook.MAPIFolder childFolder in rootFolder.Folders)
                {
                    string folderName = childFolder.Name;
                    if (logger.IsDebugEnabled) {
					    logger.Debug("Folder name: " + folderName);
                    }
                    bool isHidden = false;
                    try {
						    // The result is assigned straight to a bool. A missing property or any
						    // other read failure is swallowed and leaves the folder as not hidden.
						    isHidden = childFolder.PropertyAccessor.GetProperty("http://schemas.microsoft.com/mapi/proptag/0x10F4000B");
					    } catch (Exception) {
						    // do nothing
					    }
					    if (!isHidden && !ignoredFolders.Contains(folderName))
					    {
                            List<String> currentFolderNameList = new List<String>();
						    searchForFolderNamesRecursive(childFolder, folderNames, currentFolderNameList, defaultFolderId, 0);
					    }
				    }

				    // get ids of all folders with right type
				    // create new list to identify search folders
				    List<SearchFolder> searchFolders = new List<SearchFolder>();
				    foreach (SearchFolder searchFolder in folderNames) {
					    // Only folders whose default item type equals that of the reference folder
					    // are returned.
					    if ((int)itemType == (int)searchFolder.getItemType().Value) {
						    FolderType? folderType = null;
						    folderIdTypeMap.TryGetValue(searchFolder.getFolderId(), out folderType);
						    // A folder that is not one of the default folders is tagged OTHER; a
						    // default folder gets the type mapped in defaultFolderTypeMap, which
						    // may itself be null.
						    if (!folderType.HasValue) {
							    // get default types
							    searchFolder.setFolderType(FolderType.OTHER);
						    } else {
							    // overwrite default types
							    searchFolder.setFolderType(folderType);
						    }
						    searchFolders.Add(searchFolder);
					    }
				    }

				    if (logger.IsDebugEnabled) {
					    logger.Debug("Found " + searchFolders.Count + " folders of type " + itemType);
				    }
                    folderNames = searchFolders;
            } catch (Exception exc) {
                logger.Error(message + "failed.\n", exc);
                throw new VxoException(Consts.MessageID.DOCUMENT_SERVICE_SEARCH_FOLDERS_ERROR, exc);
            }
            return folderNames;
        }

        private void searchForFolderNamesRecursive(Outlook.MAPIFolder currentFolder, List<SearchFolder> folderNames, List<String> currentFolderNameList, String defaultFolderId, int depth) {
		    SearchFolder searchFolder = new SearchFolderImpl();

		    string folderNameString = currentFolder.Name;
		    searchFolder.setFolderName(folderNameString);

		    string folderEntryId = currentFolder.EntryID;
		    searchFolder.setFolderId(folderEntryId);

		    if (folderEntryId.Equals(defaultFolderId)) {
			    searchFolder.setDefaultFolder(true);
		    }

		    Outlook.OlItemType itemType = currentFolder.DefaultItemType;
		    searchFolder.setIntItemType((int)itemType);

            // depth is raised before the children are visited, and a child appends to the shared
            // path list only while depth exceeds the list length. Otherwise it copies the list
            // first, so siblings do not share or overwrite each other's path arrays. A top-level
            // folder called with depth 0 and an empty list gets the path [name].
            if (depth > currentFolderNameList.Count)
            {
                currentFolderNameList.Add(folderNameString);
            }
            else
            {
                currentFolderNameList = new List<String>(currentFolderNameList);
                currentFolderNameList.Add(folderNameString);
            }
            searchFolder.setFolderPath(currentFolderNameList.ToArray());
            folderNames.Add(searchFolder);
            // A folder without subfolders does not raise depth. In that case the foreach below
            // does not run, so the value has no effect there.
            if (0 < currentFolder.Folders.Count)
            {
                depth++;
            }
            foreach(Outlook.MAPIFolder childFolder in currentFolder.Folders)
            {
                searchForFolderNamesRecursive(childFolder, folderNames, currentFolderNameList, defaultFolderId, depth);
            }
        }

	    private List<string> getIgnoredFolders() {
		    // put ignored folders in a list
		    List<string> ignoredFolders = new List<string>();
		    Outlook.OlDefaultFolders[] types = new Outlook.OlDefaultFolders[] {
				    Outlook.OlDefaultFolders.olFolderDeletedItems,
				    Outlook.OlDefaultFolders.olFolderSyncIssues,
				    Outlook.OlDefaultFolders.olFolderJunk,
				    Outlook.OlDefaultFolders.olFolderLocalFailures,
				    Outlook.OlDefaultFolders.olFolderConflicts,
				    Outlook.OlDefaultFolders.olFolderManagedEmail,
				    Outlook.OlDefaultFolders.olFolderRssFeeds,
				    Outlook.OlDefaultFolders.olFolderServerFailures,
				    Outlook.OlDefaultFolders.olFolderSuggestedContacts,
				    Outlook.OlDefaultFolders.olFolderToDo,
				    Outlook.OlDefaultFolders.olPublicFoldersAllPublicFolders
            };
            Outlook.NameSpace nameSpace = GetApplicationObject().Session;
            foreach(Outlook.OlDefaultFolders folder in types)
            {
                try {
					    ignoredFolders.Add(nameSpace.GetDefaultFolder(folder).Name);
				    } catch (Exception exc) {
					    if (logger.IsWarnEnabled) {
						    logger.Warn("Folder of type " + folder + " not found. " + exc.Message);
					    }
				    }
			    }
			    return ignoredFolders;
		    }

        protected FolderType? getFolderType(Outlook.OlDefaultFolders type)
        {
            FolderType? folderType = null;
            defaultFolderTypeMap.TryGetValue(type, out folderType);
            return folderType;
        }

	    protected Outlook.Application GetApplicationObject() {
            Outlook.Application application = null;

	        // Check whether there is an Outlook process running.
            if (Process.GetProcessesByName("OUTLOOK").Count() > 0) {
                // If so, use the GetActiveObject method to obtain the process and cast it to an Application object.
	            application = Marshal.GetActiveObject("Outlook.Application") as Outlook.Application;
            } else {
                // If not, create a new instance of Outlook and log on to the default profile.
                application = new Outlook.Application();
            }

	        // Get the NameSpace and Logon information.
            Outlook.NameSpace appnamespace = application.GetNamespace("MAPI");
		    // Empty profile and password strings log on with the default profile. The namespace is
		    // released right after, and callers fetch it again through Session.
		    appnamespace.Logon("", "", Missing.Value, Missing.Value);

		    // Release the NameSpace.
		    Marshal.ReleaseComObject(appnamespace);
            return application;
	    }

        public static string CheckExternalID(T document) {
            string externalId = null;
            // Only a null external id is replaced with a new GUID string. An empty string is kept
            // as it is.
            if (document.getExternalId() == null) {
                externalId = Guid.NewGuid().ToString();
			    document.setExternalId(externalId);
            } else {
                externalId = document.getExternalId();
            }
            return externalId;
        }

        /// <summary>
        /// Loads a mail item for a given application id.
        /// </summary>
        /// <param name="applicationId">id of the outlook message</param>
        /// <returns>loaded object</returns>
        public T loadByApplicationId(string applicationId)
        {
            string message = "Loading document by application id ";
            if (logger.IsDebugEnabled)
                logger.Debug(message + "...");
            try
            {
                RDOMail item = getRdoSession().GetMessageFromID(applicationId);
                if (item == null)
                {
                    if (logger.IsDebugEnabled)
                        logger.Debug(message + "successful, but no item found.");
                    return null;
                }
                OutlookItem mailItem = new OutlookItem(item);

                T document = putItemValuesIntoDocument(mailItem, loadDocument(), true);

                document.setExternalId(GetExternalIdFromItem(mailItem));

                if (logger.IsDebugEnabled)
                    logger.Debug(message + "successful.");
                return document;
            }
            catch (Exception exc)
            {
                logger.Error(message + "failed.", exc);
                throw new VxoException(Consts.MessageID.DOCUMENT_LOADBYAPPID_ERROR, exc);
            }
        }

        public Dictionary<string, T> loadByApplicationIdSet(HashSet<string> applicationIdSet)
        {
            if (applicationIdSet == null)
            {
                if (logger.IsWarnEnabled)
                    logger.Warn("ApplicationId list must not be null. Returning null.");
                return null;
            }
            string message = "Loading document by application id list " + string.Join(",", applicationIdSet) + " ";
            if (logger.IsDebugEnabled)
                logger.Debug(message + "...");
            Dictionary<string, T> resultList = new Dictionary<string, T>();
            foreach (string appId in applicationIdSet)
            {
                T foundDocument = loadByApplicationId(appId);
                if (foundDocument != null)
                {
                    // Results are keyed by the document's own id as set by
                    // putItemValuesIntoDocument, not necessarily by the requested id.
                    resultList.Add(foundDocument.getId(), foundDocument);
                }
            }
            return resultList;
        }

	    /// <summary>
	    /// Loads document for external id from VxO repository.
	    /// </summary>
	    /// <param name="externalId">Load by external unique identifier.</param>
	    /// <returns>Document loaded.</returns>
	    protected T loadByExternalId(string externalId, bool onlyAppId) {
            if (string.IsNullOrEmpty(externalId))
            {
			    if (logger.IsWarnEnabled) {
				    logger.Warn("External Id must not be null or empty. Returning null.");
                }
                return null;
            }
            HashSet<string> externalIdSet = new HashSet<string>();
		    externalIdSet.Add(externalId);
		    Dictionary<string, T> resultDict = new Dictionary<string, T>();
            try {
			    resultDict = loadByExternalIdSet(externalIdSet, onlyAppId);
            } catch (Exception e) {
			    logger.Error("Error loading document by external id: " + externalId, e);
			    throw e;
            }
            T result = null;
            resultDict.TryGetValue(externalId, out result);
            return result;
        }

        /// <summary>
        /// Loads document for external id from VxO repository.
        /// </summary>
        /// <param name="externalId">Load by external unique identifier.</param>
        /// <returns>Document loaded.</returns>
        public T loadByExternalId(string externalId)
        {
            return loadByExternalId(externalId, false);
        }

	    /// <summary>
	    /// Loads documents for external id set and for folder ids from VxO repository.
	    /// </summary>
	    /// <param name="externalId">Load by external unique identifier.</param>
	    /// <returns>Document loaded.</returns>
	    public Dictionary<string, T> loadByExternalIdSet(HashSet<string> externalIdSet, List<string> folderIdList) {
            try {
			    return loadByExternalIdSet(externalIdSet, folderIdList, false);
            } catch (Exception e) {
			    logger.Error("Error loading documents by external id set: " + externalIdSet + " and folder id list: " + folderIdList, e);
			    throw e;
            }
        }

        /// <summary>
        /// Loads documents for external id set from VxO repository.
        /// </summary>
        /// <param name="externalId">Load by external unique identifiers.</param>
        /// <returns>Documents loaded.</returns>
        public Dictionary<string, T> loadByExternalIdSet(HashSet<string> externalIdSet)
        {
            try
            {
                return loadByExternalIdSet(externalIdSet, false);
            }
            catch(Exception e) {
                logger.Error("Error loading documents by external id set: " + externalIdSet, e);
                throw e;
            }
        }

	    /// <summary>
	    /// Search for Document in all default folders.
	    /// </summary>
	    /// <param name="searchList">to search for.</param>
	    /// <returns>The Documents found.</returns>
	    public List<T> search(SearchList searchList) {
            // Unlike the overload that takes folders, this one returns an empty list rather than
            // null for a missing search list.
            if (searchList == null || searchList.Count == 0) {
			    logger.Error("Argument 'searchList' must not be NULL or EMPTY!");
                return new List<T>(0);
            }
            SearchUtils.ActiveXSearchObjects axso = createActiveXSearchObjects(searchList);
            return searchInAllFolders(axso, false);
        }

        public List<T> search(SearchList searchList, List<SearchFolder> folders) {
		    string message = "Searching for documents ";
		    if (logger.IsDebugEnabled)
			    logger.Debug(message + "...");
		    if (searchList == null || searchList.Count == 0) {
			    if (logger.IsWarnEnabled)
				    logger.Warn("Argument 'searchList' must not be NULL or EMPTY!");
			    return null;
		    }
		    if (folders == null || folders.Count == 0) {
			    if (logger.IsWarnEnabled)
				    logger.Warn("Argument 'folders' must not be NULL or EMPTY!");
			    return null;
		    }
		    List<T> foundDocuments = new List<T>();
		    try {
			    SearchUtils.ActiveXSearchObjects axso = createActiveXSearchObjects(searchList);
			    if (logger.IsDebugEnabled)
				    logger.Debug(message + "with Query-String: " + axso.filter);
			    foreach (SearchFolder folder in folders) {
				    RDOFolder rdoFolder = axso.rdoSession.GetFolderFromID(folder.getFolderId(), Type.Missing, Type.Missing);
				    if(axso.filterContainsSMTPSender) {
					    findDocumentsInFolderByMapiTable(rdoFolder, axso, false, foundDocuments);
				    } else {
					    findDocumentsInFolderByFilterString(rdoFolder, axso, false, foundDocuments);
				    }
			    }
			    if (logger.IsDebugEnabled)
				    logger.Debug(message + "resulted in " + foundDocuments.Count + " found documents.");
            } catch (Exception exc) {
                if (logger.IsDebugEnabled)
                    logger.Error(message + "failed.\n", exc);
                throw new VxoException(Consts.MessageID.DOCUMENT_SERVICE_SEARCH_ERROR, exc);
            }
            return foundDocuments;
        }


	    /// <summary>
	    /// Loads <strong>IDocument</strong>s for external id set.
	    /// </summary>
	    /// <param name="externalIdSet">Load by external unique identifiers.</param>
	    /// <param name="onlyAppId">load only ApplID to improve performance</param>
	    /// <returns>found Documents.</returns>
	    private Dictionary<string, T> loadByExternalIdSet(HashSet<string> externalIdSet, bool onlyAppId) {
            return loadByExternalIdSet(externalIdSet, null, onlyAppId);
        }

	    /// <summary>
	    /// Loads <strong>IDocument</strong>s for external id set.
	    /// </summary>
	    /// <param name="externalIdSet">Load by external unique identifiers.</param>
	    /// <param name="folderIdList">in which folders is to search</param>
	    /// <param name="onlyAppId">load only ApplID to improve performance</param>
	    /// <returns>found Documents.</returns>
	    private Dictionary<string, T> loadByExternalIdSet(HashSet<string> externalIdSet, List<string> folderIdList, bool onlyAppId) {
		    string message = "Loading document by externalId set [" + string.Join(",", externalIdSet ?? new HashSet<string>()) + "] ";
		    if (externalIdSet == null) {
			    if (logger.IsWarnEnabled)
                    logger.Warn(message + "not possible. Give valid IdSet.");
                return null;
            }
            if (logger.IsDebugEnabled)
                logger.Debug(message + "...");
            Dictionary<string, T> result = new Dictionary<string, T>();
            if (externalIdSet.Count == 0) {
                if (logger.IsInfoEnabled)
                    logger.Info("No search executed cause externalIdSet contains no IDs.");
                return result;
            }
            // Built with a null search list, so the filter starts as null and
            // filterContainsSMTPSender is false. This routes every chunk through
            // findDocumentsInFolderByFilterString.
            SearchUtils.ActiveXSearchObjects axso = createActiveXSearchObjects(null);

            // Each chunk becomes one OR-chained filter such as "[JxoID] = 'a' OR [JxoID] = 'b'".
            // The results of all chunks are merged into one dictionary keyed by external id.
            HashSet<string[]> subExternalIdSets = SplitExternalIdSet(externalIdSet);
		    foreach(string[] exIdSet in subExternalIdSets) {
                // create filter string
                string condition = "[JxoID] = ";
                string operation = " OR ";
                string filter = condition + "'" + string.Join(",", exIdSet[0]) + "'";
			    for(int i = 1; i < exIdSet.Length; i++) {
				    filter += operation + condition + "'" + string.Join(",", exIdSet[i]) + "'";
			    }
                axso.filter = filter;
                List<T> foundDocuments = new List<T>();
	            if (folderIdList == null || folderIdList.Count == 0) {
	                foundDocuments = searchInAllFolders(axso, onlyAppId);
	            } else {
	                foreach(String folderId in folderIdList) {
	                    RDOFolder folder = axso.rdoSession.GetFolderFromID(folderId, Type.Missing, Type.Missing);
                        findDocumentsInFolderByFilterString(folder, axso, onlyAppId, foundDocuments);
	                }
	            }

                foreach (T document in foundDocuments)
                {
                    // When several items share an external id, the first one found is kept and the
                    // rest are dropped, so the result holds one document per external id.
                    if (!result.ContainsKey(document.getExternalId()))
                    {
                        result.Add(document.getExternalId(), document);
                    }
                }
            }
            if (logger.IsDebugEnabled)
                logger.Debug(result.Count + " documents found.");
            return result;
        }

	    /// <summary>
	    /// Splits the id set into chunks of at most 20 ids, so each filter string stays short. With
	    /// 45 ids this gives chunks of 20, 20 and 5; the last chunk length is Math.Min(length - i,
	    /// 20). Returns null for null input and an empty set for an empty input.
	    /// </summary>
	    public static HashSet<String[]> SplitExternalIdSet(HashSet<String> externalIdSet) {
		    if (externalIdSet == null) {
			    return null;
		    }
		    int size = externalIdSet.Count;
		    int splitSize = 20;
		    HashSet<String[]> subExternalIdSets = new HashSet<String[]>();
		    String[] externalIds = externalIdSet.ToArray<String>();
		    for(int i = 0; i < size; i += splitSize) {
			    subExternalIdSets.Add(CommonUtils.SubArray(externalIds, i, Math.Min(externalIds.Length - i, splitSize)));
		    }
		    return subExternalIdSets;
	    }

        /// <summary>
        /// Search for Documents by query string over all messages in all
        /// folders and sub folders of given folder type
        /// </summary>
        /// <param name="axso">ActiveX Objects for search execution</param>
        /// <param name="onlyAppId">load only applicationId</param>
        /// <returns>list of found documents</returns>
        private List<T> searchInAllFolders(SearchUtils.ActiveXSearchObjects axso, bool onlyAppId)
        {
            string message = "Searching for documents ";
		    if (logger.IsDebugEnabled)
			    logger.Debug(message + "...");
            List<T> result = new List<T>();
            try
            {
                // Searching starts at the parent of the first default folder, meaning the store
                // root, and walks every top-level folder.
                RDOFolder rootFolder = axso.firstFolder.Parent;
                if (0 < rootFolder.Folders.Count)
                {
                    result = new List<T>();
                    MAPIUtils utils = RedemptionLoader.new_MAPIUtils();
                    foreach (RDOFolder childFolder in rootFolder.Folders)
                    {
                        string folderName = childFolder.Name;
                        if (logger.IsDebugEnabled)
                        {
                            logger.Debug("Folder name: " + folderName);
                        }
                        bool isHidden = false;
                        try
                        {
                            // Reads the same property tag that getFolderNames reads through
                            // PropertyAccessor. If the read fails, the folder counts as not hidden
                            // and is searched.
                            dynamic pval = utils.HrGetOneProp(childFolder.MAPIOBJECT, Consts.Outlook.FolderPropTagAttributeHidden);
                            isHidden = pval;
                        }
                        catch (Exception)
                        {
                            // do nothing
                        }
                        // Ignored folder names are matched by display name only, so any user
                        // folder that shares a name with an ignored default folder is skipped as
                        // well.
                        if (!isHidden && !axso.ignoreFolders.Contains(folderName))
                        {
                            result.AddRange(searchFolderRecursiveDoc(childFolder, axso, onlyAppId));
                        }
                    }
                }
                if (logger.IsDebugEnabled)
                    logger.Debug(message + "resulted in " + result.Count + " found documents.");
            }
            catch (Exception exc)
            {
                logger.Error(message + "failed.\n", exc);
                throw new VxoException(Consts.MessageID.DOCUMENT_SERVICE_SEARCH_ERROR, exc);
            }
            return result;
        }

        private List<T> searchFolderRecursiveDoc(RDOFolder currentFolder, SearchUtils.ActiveXSearchObjects axso, bool onlyAppId) {
            // in which the loaded documents are collected
            // is filled in findDocumentsBasedOnMapiTables or findDocumentsInFolderBasedOnFilterString
		    List<T> foundDocuments = new List<T>();
		    List<T> allDocuments = new List<T>();

		    if (axso.filterContainsSMTPSender) {
			    findDocumentsInFolderByMapiTable(currentFolder, axso, onlyAppId, foundDocuments);
		    } else {
			    findDocumentsInFolderByFilterString(currentFolder, axso, onlyAppId, foundDocuments);
		    }
		    if (foundDocuments.Count > 0) {
			    allDocuments.AddRange(foundDocuments);
            }
		    if (0 < currentFolder.Folders.Count) {
			    foreach (RDOFolder childFolder in currentFolder.Folders) {
				    String folderName = childFolder.Name;
				    // Ignored names are also checked at every depth, but the hidden-folder check
				    // is done only on the top level.
				    if (!axso.ignoreFolders.Contains(folderName)) {
					    allDocuments.AddRange(searchFolderRecursiveDoc(childFolder, axso, onlyAppId));
				    }
			    }
		    }
		    return allDocuments;
	    }

        /// <summary>
        /// loops over all items in currentDefFolder to find those that match
        /// the filter and load the Documents of them
        /// </summary>
        /// <param name="currentFolder">in which to search</param>
        /// <param name="axso">ActiveX Objects for search execution</param>
        /// <param name="onlyAppId">load only applicationId</param>
        /// <param name="documentList">in which are the results to be put</param>
        private void findDocumentsInFolderByFilterString(RDOFolder currentFolder, SearchUtils.ActiveXSearchObjects axso, bool onlyAppId, List<T> documentList) {
		    string folderName = currentFolder.Name;
		    // Folders whose default item type differs from the first default folder are skipped,
		    // so only items of the service's own kind are read.
		    if (!axso.folderType.Equals(currentFolder.DefaultItemType)) {
			    if (logger.IsDebugEnabled) {
                    logger.Debug("Folder type mismatching. Searching in Folder <" + folderName + "> skipped.");
			    }
			    return;
		    }
		    if (logger.IsDebugEnabled) {
                logger.Debug("Searching in Folder <" + folderName + ">.");
		    }
		    RDOItems rdoItems = currentFolder.Items;
		    if (rdoItems == null || rdoItems.Count == 0) {
                if (logger.IsDebugEnabled) {
			        logger.Debug("Items of current folder is NULL or EMPTY. Searching in Folder <" + folderName + "> skipped.");
                }
                return;
			}

			// Any failure during Find or processSpecialSearchProperty is logged as a warning and
			// the folder yields no further documents; the search itself continues with the next
			// folder.
			try {
			    processSpecialSearchProperty(currentFolder, axso, rdoItems);
			    RDOMail item = rdoItems.Find(axso.filter);
			    while (item != null) {
				    OutlookItem mailItem = new OutlookItem(item);
				    // A failing item is logged and skipped. FindNext still runs afterwards, so one
				    // bad item does not stop the loop.
				    try {
					    T doc = loadDocument();
					    if (onlyAppId) {
						    doc.setId(mailItem.EntryID);
					    } else {
						    doc = putItemValuesIntoDocument(mailItem, doc, false);
					    }
					    if (doc != null) {
						    // The external id is always read back from the item's JxoID property,
						    // overriding whatever putItemValuesIntoDocument may have set.
						    doc.setExternalId(GetExternalIdFromItem(mailItem));
						    documentList.Add(doc);
					    }
				    } catch (Exception e) {
                        if (logger.IsWarnEnabled) {
                            logger.Warn("Processing of current item failed.", e);
					    }
				    }
				    item = rdoItems.FindNext();
			    }
			    if (logger.IsDebugEnabled) {
                    logger.Debug("Found " + documentList.Count + " items by filter string.");
                }
			} catch (Exception e) {
                if (logger.IsWarnEnabled) {
		            logger.Warn("A given key from query string does not exist in folder <" + folderName + ">", e);
                }
            }
        }

        /// <summary>
        /// loops over all items in currentDefFolder to find those that match
        /// the filter and load the Documents of them
        /// </summary>
        /// <param name="currentFolder">in which to search</param>
        /// <param name="axso">ActiveX Objects for search execution</param>
        /// <param name="onlyAppId">load only applicationId</param>
        /// <param name="documentList">in which are the results to be put</param>
        private void findDocumentsInFolderByMapiTable(RDOFolder currentFolder, SearchUtils.ActiveXSearchObjects axso, bool onlyAppId, List<T> documentList) {
		    string folderName = currentFolder.Name;
            if (axso.folderType != currentFolder.DefaultItemType) {
                if (logger.IsDebugEnabled) {
                    logger.Debug("Folder type mismatching. Searching in Folder <" + folderName + "> skipped.");
                }
                return;
            }
            if (logger.IsDebugEnabled) {
                logger.Debug("Searching in Folder <" + folderName + ">.");
            }
            RDOItems rdoItems = currentFolder.Items;
			if (rdoItems == null || rdoItems.Count == 0) {
                if (logger.IsDebugEnabled) {
			        logger.Debug("Items of current folder is NULL or EMPTY. Searching in Folder <" + folderName + "> skipped.");
                }
                return;
			}

			try {
			    processSpecialSearchProperty(currentFolder, axso, rdoItems);
                // The filter is expected to hold two quoted timestamps of the form 'yyyy-MM-dd
                // HH:mm:ss'. The first is the lower bound and the second the upper bound; the
                // quotes are cut off with Substring(1, Length - 2). If fewer than two timestamps
                // are present, the Substring call throws and the outer catch logs a warning for
                // the whole folder.
                string regEx = "('\\d{4}-\\d{2}-\\d{2} \\d{2}:\\d{2}:\\d{2}')";
                Match match = Regex.Match(axso.filter, regEx);
                string measureDateLower = match.Value.Substring(1, match.Value.Length - 2);
                match = match.NextMatch();
                string measureDateUpper = match.Value.Substring(1, match.Value.Length - 2);
                MAPITable table = RedemptionLoader.new_MAPITable();
                table.Item = rdoItems;
                TableFilter filter = table.Filter;
                filter.Clear();
                SearchUtils.generateMapiTableFilter(filter, axso, measureDateLower, measureDateUpper);
                filter.Restrict();
                int count = table.RowCount;
                if (logger.IsDebugEnabled) {
                    logger.Debug("Found " + count + " items by mapi table filter.");
                }
                table.GoToFirst();
                // Only this one column is read from each row. HrArrayToString converts the binary
                // value into the string id that GetMessageFromID accepts.
                int resultColumnProperty = 0x0FFF0102;
			    table.Columns = new int[] {resultColumnProperty};
			    object [] rowArray = table.GetRow();
			    while(rowArray != null) {
				    try {
					    // extracts app id from mapi row array
					    string appId = axso.utils.HrArrayToString(rowArray[0]);
					    RDOMail item = axso.rdoSession.GetMessageFromID(appId, Type.Missing, Type.Missing);
					    // continue jumps past the GetRow call at the end of the loop body, so
					    // rowArray is advanced here first.
					    if(item == null) {
						    rowArray = table.GetRow();
						    continue;
					    }
					    OutlookItem mailItem = new OutlookItem(item);
					    T doc = loadDocument();
					    if (onlyAppId) {
						    doc.setId(appId);
					    } else {
						    doc = putItemValuesIntoDocument(mailItem, doc, false);
					    }
					    if (doc != null) {
						    doc.setExternalId(GetExternalIdFromItem(mailItem));
						    documentList.Add(doc);
					    }
				    } catch(Exception e) {
					    if (logger.IsWarnEnabled) {
						    logger.Warn("Loading item from mapi table row failed. Proceeding with next row.", e);
					    }
				    }
				    rowArray = table.GetRow();
				}
			} catch (Exception e) {
			    if (logger.IsWarnEnabled) {
		            logger.Warn("A given key from query string does not exist in folder <" + folderName + ">", e);
			    }
            }
        }

		/// <summary>
        /// the method appends the folder property definition for a given folder
        /// with the key 'JxoID' to retrive the id from the application
        /// </summary>
        /// <param name="currentFolder">in which to search</param>
        /// <param name="axso">ActiveX Objects for search execution</param>
        /// <param name="items">pointer to the items of the folder in which to search</param>
        protected virtual void processSpecialSearchProperty(RDOFolder currentFolder, SearchUtils.ActiveXSearchObjects axso, RDOItems items) {
		    // The filter can only match on JxoID if the folder knows the named property, so the
		    // folder field is registered and saved before Find runs. Filters without "[JxoID]"
		    // leave the folder untouched.
		    int indexJxoId = axso.filter.IndexOf("[JxoID]");
		    if (-1 < indexJxoId) {
			    if (logger.IsDebugEnabled) {
				    logger.Debug("Processing ExternalID of items...");
			    }

			    IRDOFolderFields fields = (IRDOFolderFields)((RDOFolder2)currentFolder).FolderFields;
			    fields.Add("JxoID", Type.Missing, Type.Missing, Type.Missing);
			    fields.Save();
		    }
	    }

	    /// <summary>
	    /// Method adds only ApplicationId basic to given document
	    /// </summary>
	    /// <param name="item">VxO representation of Outlook Mail Item</param>
	    /// <param name="document">to put mail item values in</param>
	    protected T putBasicItemValuesIntoDocument(OutlookItem item, T document) {
		    document.setId(item.EntryID);
		    return document;
	    }

	    /// <summary>
	    /// Method puts values of the given doc into basic mail item
	    /// </summary>
	    /// <param name="item">VxO representation of Outlook Mail Item</param>
	    /// <param name="document">to put mail item values in</param>
	    protected void putBasicDocumentValuesIntoItem(T document, OutlookItem item) {
		    SetExternalIdToItem(item, document.getExternalId());
        }

        /// <summary>
        /// Set an external Id to an {@link OutlookItem}.
        /// </summary>
        /// <param name="item">to save to</param>
        /// <param name="externalId">to be set</param>
	    public void SetExternalIdToItem(OutlookItem item, string externalId) {
            IMAPIUtils utils = RedemptionLoader.new_MAPIUtils();
            // Resolves the named property "JxoID" in this fixed property-set GUID and creates it
            // if it does not exist. The same GUID and name pair must be used wherever JxoID is
            // read or filtered on.
            int jxoID = utils.GetIDsFromNames(GetProperty("MAPIOBJECT", item.InnerObject), "{00020329-0000-0000-C000-000000000046}", "JxoID", true);
            utils.HrSetOneProp(GetProperty("MAPIOBJECT", item.InnerObject), jxoID, externalId, false);
        }

        /// <summary>
        /// Get the external Id of an {@link OutlookItem}.
        /// </summary>
        /// <param name="item">to read from</param>
        /// <returns>the external id, or null if none is set</returns>
        public string GetExternalIdFromItem(OutlookItem item) {
            IMAPIUtils utils = RedemptionLoader.new_MAPIUtils();
            int jxoID = utils.GetIDsFromNames(GetProperty("MAPIOBJECT", item.InnerObject), "{00020329-0000-0000-C000-000000000046}", "JxoID", true);
            return (string)utils.HrGetOneProp(GetProperty("MAPIOBJECT", item.InnerObject), jxoID);
        }

	    protected static object GetProperty(string propertyName, Object instance) {
		    return instance.GetType().InvokeMember(propertyName, BindingFlags.GetProperty, null, instance, new object[] { });
	    }

        /// <summary>
        /// sets the priority of the item with low, normal or high values.
        /// </summary>
        /// <param name="item">to save to the Outlook item</param>
        /// <param name="priority"></param>
        protected void SetImportance(OutlookItem item, int priority) {
            // Maps priority 0, 1 and 2 to low, normal and high. Any value outside 0..2 falls back
            // to normal.
            if (priority > -1 && priority < 3) {
                Outlook.OlImportance importance = Outlook.OlImportance.olImportanceNormal;
                switch (priority) {
                    case 0:
                        importance = Outlook.OlImportance.olImportanceLow;
                        break;
                    case 2:
                        importance = Outlook.OlImportance.olImportanceHigh;
                        break;
                    default:
                        importance = Outlook.OlImportance.olImportanceNormal;
                        break;
                }
                item.Importance = importance;
            } else {
                item.Importance = Outlook.OlImportance.olImportanceNormal;
            }
	    }


        /// <summary>
        /// create CDO-objects and names for searching at beginning of search
        /// </summary>
        /// <param name="searchList">search parameters</param>
        /// <returns>CDO-objects (rdo session, first folder etc.)</returns>
        private SearchUtils.ActiveXSearchObjects createActiveXSearchObjects(SearchList searchList) {
            SearchUtils.ActiveXSearchObjects axso = new SearchUtils.ActiveXSearchObjects();
            axso.rdoSession = this.getRdoSession();
            // search for default folder types
            rdoDefaultFolders defFolderType = (rdoDefaultFolders)Enum.Parse(typeof(rdoDefaultFolders), getDefaultFolderType()[0].ToString());
            axso.firstFolder = axso.rdoSession.GetDefaultFolder(defFolderType);
            axso.utils = RedemptionLoader.new_MAPIUtils();
            // use a first default itemtype as the constant object
            RDOMail tempItem = axso.firstFolder.Items.GetFirst();
            bool objectIsNew = false;
            if (tempItem == null){
			    tempItem = axso.firstFolder.HiddenItems.Add(getItemType());
                objectIsNew = true;
            }
            // The named-property id for JxoSMTPSenderAddress can only be resolved through an
            // item's MAPIOBJECT. If the default folder is empty, a hidden item of this service's
            // item type is created for the lookup and deleted right afterwards.
            axso.propId = axso.utils.GetIDsFromNames(tempItem.MAPIOBJECT, "{00020329-0000-0000-C000-000000000046}", "JxoSMTPSenderAddress", true);
            if (objectIsNew)
                tempItem.Delete();
            axso.ignoreFolders = getIgnoredFolders();
            axso.folderType = axso.firstFolder.DefaultItemType;
            if (searchList != null)
            {
                axso.filter = searchList.toQueryString();
            }
            else
            {
                axso.filter = null;
            }
            // A filter on the SMTP sender address cannot go through Find. It switches the search
            // to a MAPI table restriction, and the quoted addresses in the filter are collected
            // for that restriction.
            axso.filterContainsSMTPSender = axso.filter != null && axso.filter.Contains("JxoSMTPSenderAddress");
            if (axso.filterContainsSMTPSender)
            {
                axso.senderAddresses = extractEmailAddressesFromFilterString(axso.filter);
            }
            return axso;
        }

        public List<string> extractEmailAddressesFromFilterString(string filter)
        {
            string regEx = "('\\S+@\\S+')";
            Regex rx = new Regex(regEx, RegexOptions.IgnoreCase);
            Match match = rx.Match(filter);
            List<string> adresses = new List<string>();
            while (match.Success)
            {
                string quotedAddress = match.Value;
                adresses.Add(quotedAddress.Substring(1, quotedAddress.Length - 2));
                match = match.NextMatch();
            }
            return adresses;
        }

        /// <summary>
        /// creates the Redemption api session object
        /// </summary>
        /// <returns>The session.</returns>
        protected RDOSession getRdoSession() {
            if (logger.IsDebugEnabled)
                logger.Debug("Creating RDOSession.");
            Outlook.NameSpace outlookSession = GetApplicationObject().Session;
            RDOSession rdoSession = Redemption.RedemptionLoader.new_RDOSession();
            // The RDO session reuses the MAPI session of the running Outlook instance instead of
            // logging on by itself.
            rdoSession.MAPIOBJECT = outlookSession.MAPIOBJECT;
            return rdoSession;
        }

        /// <summary>
        /// creates the general api session object to create a filter IDs
        /// </summary>
        /// <returns>The session.</returns>
        protected Outlook.NameSpace getSession() {
            if (logger.IsDebugEnabled)
                logger.Debug("Creating general MAPI session.");
            return GetApplicationObject().Session;
        }
	}
}
