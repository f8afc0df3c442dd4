/*
 * Answers mail queries by building a search from the payload's date range, sender addresses and
 * folders, running it through MailDocumentService and returning the matches as an array.
 * processCommand reads the payload map and chooses between unread-only and all mails. The private
 * overloads all funnel into one builder, which adds criteria in a fixed order: the date range in
 * parentheses, an optional unread test, then an optional OR group of senders. findMailDocuments
 * resolves the folders and runs the search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using de.c1.valrelio.gwc.common;
using de.c1.valrelio.gwc.common.impl;
using de.c1.valrelio.jxo.mail;
using eu.valrelio.vxo.Core;
using eu.valrelio.vxo.Core.Search;
using eu.valrelio.vxo.Mail;
using eu.valrelio.vxo.Task;
using eu.valrelio.vxo.utils;
using static eu.valrelio.vxo.InternalClasses.Consts;
using eu.valrelio.vxo.InternalClasses;
using de.c1.valrelio.jxo.core;

namespace eu.valrelio.vxo.Communication.CommandProcessor
{
    public class GetMailsCommandProcessor : AbstractCommandProcessor, ICommandProcessor
    {
		protected override String getDefaultResponseText()
        {
            return "setTimeout('delayedClick()',800);";
        }

        /// <summary>
        /// Maps the alias "list" to both MailDocument[] and MailDocumentImpl[] for the base class
        /// to use.
        /// </summary>
        protected override KeyValuePair<String, Type>[] getAdditionalAliases()
        {
            return new KeyValuePair<string, Type>[] { new KeyValuePair<string, Type>("list", typeof(MailDocument[])), new KeyValuePair<string, Type>("list", typeof(MailDocumentImpl[])) };
        }

		protected override Object processCommand(CommandImpl cmd, ClientResponse clientResponse, CommandParameters cmdParams)
		{
			DateTime? startDate = null;
			DateTime? endDate = null;
			List<String> customerMailAddresses = null;
            List<String> folders = null;
            

            DTOMapCommonEntry[] data = (DTOMapCommonEntry[])cmd.getCommandData();
            if (data == null || data.Length == 0)
            {
                String msg = "Command data value must not be NULL or EMPTY.";
                logger.Error(msg);
                throw new CommandException(cmd, MessageID.CP_COMMAND_DATA_INVALID_ERROR, msg);
            }

            Dictionary<Object, Object> map = CommandUtils.GetDictionary(data);
            object value = null;

			map.TryGetValue("startDate", out value);
			// An absent key leaves value null, so the date becomes whatever
			// DateTimeUtils.ToDateTime makes of null. Dates are expected as strings because of the
			// direct cast.
			startDate = DateTimeUtils.ToDateTime((String)value);

            map.TryGetValue("endDate", out value);
			endDate = DateTimeUtils.ToDateTime((String)value);

			map.TryGetValue("customerMailAddresses", out value);
			customerMailAddresses = value != null ? new List<String>(CommandUtils.WrapStrings((Object[])value)) : null;

            map.TryGetValue("folders", out value);
            folders = value != null ? new List<String>(CommandUtils.WrapStrings((Object[])value)) : null;


			List<MailDocument> resultList = null;

			// Without sender addresses the command type is not consulted, and only unread mails in
			// the range are searched. With addresses, GET_EMAILS searches all mails and
			// GET_UNREAD_EMAILS searches only unread ones.
			if (customerMailAddresses == null)
			{
				resultList = getUnreadMailsByIntervall(startDate, endDate, folders);
			}
			else
			{
				switch (cmd.getType())
				{
					case de.c1.valrelio.gwc.common.mapped.Type.GET_EMAILS:
						resultList = getMailsByIntervall(startDate, endDate, customerMailAddresses, folders);
						break;
					case de.c1.valrelio.gwc.common.mapped.Type.GET_UNREAD_EMAILS:
						resultList = getUnreadMailsByIntervall(startDate, endDate, customerMailAddresses, folders);
						break;
				}
			}

			resultList.TrimExcess();
			return resultList.ToArray();
        }


	    /// <summary>
	    /// Passing null for unread leaves the IS_UNREAD criterion out entirely, so both read and
	    /// unread mails match.
	    /// </summary>
	    private List<MailDocument> getMailsByIntervall(DateTime? startDate, DateTime? endDate, List<String> customerMailAddresses, List<String> folders)
	    {
		    return getMailsByIntervall(startDate, endDate, null, customerMailAddresses, folders);
	    }

	    private List<MailDocument> getUnreadMailsByIntervall(DateTime? startDate, DateTime? endDate, List<String> folders)
	    {
			return getMailsByIntervall(startDate, endDate, true, null, folders);
	    }

	    private List<MailDocument> getUnreadMailsByIntervall(DateTime? startDate, DateTime? endDate, List<String> customerMailAddresses, List<String> folders)
	    {
			return getMailsByIntervall(startDate, endDate, true, customerMailAddresses, folders);
	    }

		/// <summary>
		/// Logical operators and parentheses are separate list entries between the value criteria,
		/// so the order of the Add calls is the query. With unread true and senders a and b, the
		/// list reads: ( received &gt;= start AND received &lt;= end ) AND unread = true AND (
		/// sender = a OR sender = b ).
		/// </summary>
		private List<MailDocument> getMailsByIntervall(DateTime? startDate, DateTime? endDate, Boolean? unread, List<String> customerMailAddresses, List<String> folders)
		{
			// The configuration part supplies the operators and mail properties that names such as
			// DATETIME_RECEIVED and SENDER refer to, and it is shared with the search list.
			ConfigurationPart configPart = new ConfigurationPartImpl();
			configPart.setSearchCriteriaLogicalOperators(SearchUtils.LogicalOperators());
			configPart.setSearchCriteriaOperators(SearchUtils.Operators());
			configPart.setSearchCriteriaProperties(SearchUtils.MailSearchProperties());

            MailDocumentService mailDocumentService = new MailDocumentService();

			SearchList searchList = new SearchListImpl(configPart);

			// open bracket
			searchList.Add(SearchUtils.getSearchCriteria(LogicalOperator.LEFT_PARENTHESIS));

            // Both date bounds are added even when they are null; how a null bound is handled is
            // left to SearchUtils and the search.
            searchList.Add(SearchUtils.getSearchCriteria(configPart, "DATETIME_RECEIVED", Operator.GREATER_OR_EQUALS, startDate));
            searchList.Add(SearchUtils.getSearchCriteria(LogicalOperator.AND));
            searchList.Add(SearchUtils.getSearchCriteria(configPart, "DATETIME_RECEIVED", Operator.LESS_OR_EQUALS, endDate));

            // close bracket
            searchList.Add(SearchUtils.getSearchCriteria(LogicalOperator.RIGHT_PARENTHESIS));

            if (unread != null)
            {
                searchList.Add(SearchUtils.getSearchCriteria(LogicalOperator.AND));

                searchList.Add(SearchUtils.getSearchCriteria(configPart, "IS_UNREAD", Operator.EQUALS, unread));
            }

			if (customerMailAddresses != null && customerMailAddresses.Count > 0)
			{
				searchList.Add(SearchUtils.getSearchCriteria(LogicalOperator.AND));

				searchList.Add(SearchUtils.getSearchCriteria(LogicalOperator.LEFT_PARENTHESIS));
			
				// The loop stops when Current is null, which happens after the last element and
				// also at a null address. An OR is added only when another non-null address
				// follows, so no OR ends up just before the closing parenthesis.
				var addressEnumerator = customerMailAddresses.GetEnumerator();
				addressEnumerator.MoveNext();
				while (addressEnumerator.Current != null)
				{
					var address = addressEnumerator.Current;
					searchList.Add(SearchUtils.getSearchCriteria(configPart, "SENDER", Operator.EQUALS, address));
					
					addressEnumerator.MoveNext();
					if (addressEnumerator.Current != null)
					{
						searchList.Add(SearchUtils.getSearchCriteria(LogicalOperator.OR));
					}
				}

				searchList.Add(SearchUtils.getSearchCriteria(LogicalOperator.RIGHT_PARENTHESIS));
			}
	
			return findMailDocuments(searchList, folders, mailDocumentService);
	    }
		
		/// <summary>
		/// Resolves the requested folders against every folder known to the service, matching each
		/// one by folder name or by folder id.
		/// </summary>
		private List<MailDocument> findMailDocuments(SearchList searchList, List<String> folders, MailDocumentService mailDocumentService)
		{
			List<de.c1.valrelio.jxo.core.search.SearchFolder> folderList = null;

            if (folders != null)
            {
                folderList = new List<de.c1.valrelio.jxo.core.search.SearchFolder>();
                var allFolders = mailDocumentService.getFolderNames();
                foreach (var folder in allFolders)
                {
                    if(folders.Contains(folder.getFolderName()) || folders.Contains(folder.getFolderId()))
                    {
                        folderList.Add(folder);
                    }
                }
            }

		    List<MailDocument> resultList = null;
            if (folderList != null)
            {
                // A folder filter that matched nothing raises a CommandException instead of
                // falling back to an unrestricted search. A null filter searches without any
                // folder restriction.
                if (folderList.Count == 0)
                {
                    throw new CommandException("Selected email folder(s) not found. Possibly deleted.");    
                }
                resultList = mailDocumentService.search(searchList, folderList);
            }
            else
            {
                resultList = mailDocumentService.search(searchList);
            }

		    // A null search result becomes an empty list, so the caller can trim and convert it.
		    if (resultList == null)
            {
                resultList = new List<MailDocument>();
            }
            return resultList;
		}

    }
}
