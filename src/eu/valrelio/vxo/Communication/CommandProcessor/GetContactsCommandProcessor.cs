/*
 * Searches groupware contacts for the three contact command types and returns them as an array.
 * processCommand reads the optional ignoreExternalId flag and folder list from the command data.
 * It then builds one ConfigurationPart with the search operators and contact properties, and picks
 * a first criterion by command type: PRIORITY equal to 1 for all contacts, or IS_PRIVATE equal to
 * false or true. addIgnoreExtIdsFilter may append an EXTERNALID group, and importGroupwareKontakte
 * runs the search inside the requested folders or, if none match, without a folder restriction.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using de.c1.valrelio.jxo.contact;
using de.c1.valrelio.jxo.core;
using de.c1.valrelio.jxo.core.search;
using de.c1.valrelio.gwc.common.mapped;

using eu.valrelio.vxo.Contact;
using eu.valrelio.vxo.Core;
using eu.valrelio.vxo.Core.Search;

using eu.valrelio.vxo.InternalClasses;

using Type = de.c1.valrelio.gwc.common.mapped.Type;

namespace eu.valrelio.vxo.Communication.CommandProcessor
{
    public class GetContactsCommandProcessor : AbstractCommandProcessor, ICommandProcessor
    {
        override protected string getDefaultResponseText()
        {
            return "jQuery('#refreshButton input').click();";
        }

        override protected KeyValuePair<String, System.Type>[] getAdditionalAliases()
        {
            return new KeyValuePair<string, System.Type>[] {
                new KeyValuePair<string, System.Type>("list", typeof(ContactDocument[])),
                new KeyValuePair<string, System.Type>("list", typeof(ContactDocumentImpl[]))
            };
        }

        override protected Object processCommand(de.c1.valrelio.gwc.common.impl.CommandImpl cmd, ClientResponse clientResponse, CommandParameters cmdParams)
        {
            DTOMapCommonEntry[] commandData = (DTOMapCommonEntry[])cmd.getCommandData();
            if ((commandData == null) || (commandData.Length == 0))
            {
                String message = "Command data value must not be NULL or EMPTY.";
                logger.Error(message);
                throw new CommandException(cmd, InternalClasses.Consts.MessageID.CP_COMMAND_DATA_INVALID_ERROR, message);
            }

            Dictionary<Object, Object> mappedCommandData = CommandUtils.GetDictionary(commandData);

            // TryGetValue writes null into the out value when the key is absent, so the initial
            // false is replaced and the null check supplies the default. A present value that is
            // not a boxed Boolean makes the cast throw.
            Object ignoreExtIdValue = false;
            mappedCommandData.TryGetValue("ignoreExternalId", out ignoreExtIdValue);
            Boolean ignoreExternalId = ignoreExtIdValue != null ? (Boolean)ignoreExtIdValue : false;

            Object foldersValue = null;
            mappedCommandData.TryGetValue("folders", out foldersValue);
            // A missing folders entry leaves folders null, which later means searching without a
            // folder restriction.
            List<String> folders = foldersValue != null ?
                new List<String>(CommandUtils.WrapStrings((Object[])foldersValue)) :
                null;

            // SearchProperties traversieren
            ConfigurationPart configurationPart = new ConfigurationPartImpl();
            configurationPart.setSearchCriteriaLogicalOperators(SearchUtils.LogicalOperators());
            configurationPart.setSearchCriteriaOperators(SearchUtils.Operators());
            configurationPart.setSearchCriteriaProperties(SearchUtils.ContactSearchProperties());

            List<ContactDocument> documents = null;

            // Any other command type leaves documents null and ends in the CommandException below.
            switch (cmd.getType())
            {
                case (Type.GET_ALL_CONTACTS): 
                    documents = importAllGWKontakte(configurationPart, folders, ignoreExternalId);
                    break;
                case (Type.GET_NON_PRIVATE_CONTACTS): 
                    documents = importGWKontakteWithPrivateFlag(configurationPart, folders, false, ignoreExternalId);
                    break;
                case (Type.GET_PRIVATE_CONTACTS) :
                    documents = importGWKontakteWithPrivateFlag(configurationPart, folders, true, ignoreExternalId);
                    break;
            }

            if (documents == null)
            {
                throw new CommandException("ContactList is 'null' due to an error in JXO or with command type.");
            }

            documents.TrimExcess();
            return documents.ToArray();
        }

        private List<ContactDocument> importAllGWKontakte(ConfigurationPart cp, List<String> folders, Boolean ignoreExternalId)
        {
            SearchList sl = new SearchListImpl(cp);
            sl.Add(SearchUtils.getSearchCriteria(cp, "PRIORITY", Operator.EQUALS, 1));

            addIgnoreExtIdsFilter(cp, ignoreExternalId, sl);

            return importGroupwareKontakte(folders, sl);
        }

        /// <summary>
        /// isPrivate is compared as a Boolean, so GET_NON_PRIVATE_CONTACTS searches for IS_PRIVATE
        /// equal to false and GET_PRIVATE_CONTACTS for IS_PRIVATE equal to true.
        /// </summary>
        private List<ContactDocument> importGWKontakteWithPrivateFlag(ConfigurationPart cp, List<String> folders, Boolean isPrivate, Boolean ignoreExternalId)
        {
            SearchList sl = new SearchListImpl(cp);
            sl.Add(SearchUtils.getSearchCriteria(cp, "IS_PRIVATE", Operator.EQUALS, isPrivate));

            addIgnoreExtIdsFilter(cp, ignoreExternalId, sl);

            return importGroupwareKontakte(folders, sl);
        }

        /// <summary>
        /// When ignoreExternalId is false, a group is appended after the first criterion: opened
        /// with GROUP, joined by AND, holding EXTERNALID unequal to the string "0", and closed with
        /// CLOSE_GROUP. When it is true, the list keeps only its first criterion. The tokens are
        /// added one after another, so this order is the order in which the search list receives
        /// them.
        /// </summary>
        static private void addIgnoreExtIdsFilter(ConfigurationPart cp, Boolean ignoreExternalId, SearchList sl)
        {
            if(!ignoreExternalId)
            {
                // filter alle kontakte die noch keine externalId haben
                sl.Add(SearchUtils.getSearchCriteria(LogicalOperator.GROUP));
                sl.Add(SearchUtils.getSearchCriteria(LogicalOperator.AND));
                sl.Add(SearchUtils.getSearchCriteria(LogicalOperator.OR));
                sl.Add(SearchUtils.getSearchCriteria(cp, "EXTERNALID", Operator.UNEQUAL, "0"));
                sl.Add(SearchUtils.getSearchCriteria(LogicalOperator.CLOSE_GROUP));
            }
        }

        private List<ContactDocument> importGroupwareKontakte(List<String> folders, SearchList searchList)
        {
            ContactDocumentService docService = new ContactDocumentService();
            List<SearchFolder> searchFolders = null;
            // Requested entries are matched against each available folder by id or by name, so a
            // list may mix both. Entries that match no folder are dropped.
            if (folders != null)
            {
                searchFolders = new List<SearchFolder>();
                foreach (SearchFolder folder in docService.getFolderNames())
                {
                    if (folders.Contains(folder.getFolderId()) || folders.Contains(folder.getFolderName()))
                    {
                        searchFolders.Add(folder);
                    }
                }
            }

            List<ContactDocument> contactList = null;
            // If folders were requested but none matched, searchFolders is empty and the search
            // falls back to the unrestricted call instead of returning nothing.
            if (searchFolders != null && searchFolders.Count > 0)
            {
                contactList = docService.search(searchList, searchFolders);
            }
            else
            {
                contactList = docService.search(searchList);
            }

            return contactList;
        }
    }
}
