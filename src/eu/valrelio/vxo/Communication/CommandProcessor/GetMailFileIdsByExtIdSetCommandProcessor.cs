/*
 * Looks up mails by a set of external ids, optionally within given folder ids, and uploads the
 * file of each mail found. Both id lists come from the command data and stay null when their key
 * is missing. loadByExternalIdSet returns mails keyed by external id, and for each one
 * loadByApplicationId fetches the stored document whose file SendFile uploads with the Outlook
 * mime type. The result pairs each external id with the name SendFile returns.
 */
using System;
using System.Collections.Generic;

using de.c1.valrelio.jxo.mail;
using de.c1.valrelio.jxo.core;

using eu.valrelio.vxo.InternalClasses;
using eu.valrelio.vxo.Mail;


namespace eu.valrelio.vxo.Communication.CommandProcessor
{
    public class GetMailFileIdsByExtIdSetCommandProcessor : AbstractCommandProcessor, ICommandProcessor
    {
        override protected string getDefaultResponseText()
        {
            return "setTimeout('delayedImportClickJxoAction()',800);";
        }

        override protected Object processCommand(de.c1.valrelio.gwc.common.impl.CommandImpl cmd, ClientResponse clientResponse, CommandParameters cmdParams)
        {
            HashSet<string> externalIds = null;
            List<string> folderIds = null;

            DTOMapCommonEntry[] commandData = (DTOMapCommonEntry[])cmd.getCommandData();
            if ((commandData == null) || (commandData.Length == 0))
            {
                String message = "Command data value must not be NULL or EMPTY.";
                logger.Error(message);
                throw new CommandException(cmd, Consts.MessageID.CP_COMMAND_DATA_INVALID_ERROR, message);
            }

            Dictionary<Object, Object> mappedCommandData = CommandUtils.GetDictionary(commandData);

            Object externalIdsValue = null;
            mappedCommandData.TryGetValue("externalIds", out externalIdsValue);
            externalIds = externalIdsValue != null ?
                new HashSet<string>(CommandUtils.WrapStrings((Object[])externalIdsValue)) :
                null;

            Object folderIdsValue = null;
            mappedCommandData.TryGetValue("folderIds", out folderIdsValue);
            folderIds = folderIdsValue != null ?
                new List<string>(CommandUtils.WrapStrings((Object[])folderIdsValue)) :
                null;

            MailDocumentService service = new MailDocumentService();

            Dictionary<String, MailDocument> mails = service.loadByExternalIdSet(externalIds, folderIds);

            if (mails == null)
            {
                // The null-coalescing fallback keeps String.Join from receiving a null set when no
                // externalIds were sent.
                throw new CommandException("No documents found for externalID set: " + String.Join(",", externalIds ?? new HashSet<string>()));
            }

            // The array is sized for every mail and trimmed after the loop. With three mails and
            // one lacking a stored document, two entries are filled and Array.Resize cuts the
            // array to two.
            DTOMapCommonEntry[] data = new DTOMapCommonEntry[mails.Count];

            int index = 0;
            foreach(KeyValuePair<String, MailDocument> item in mails)
            {
                // Attachment Datei für Mime-Dokument holen
                Document documentImpl = service.loadByApplicationId(item.Value.getId());
                // Mails without a stored document are skipped without advancing index.
                if (documentImpl == null)
                {
                    continue;
                }
                String filename = CommandUtils.SendFile(documentImpl.getFilename(), 
                    cmdParams.User, 
                    cmdParams.HttpSessionId, 
                    cmdParams.ServerId, 
                    cmdParams.JobId, 
                    "application/msoutlook");
                        
                data[index] = new DTOMapCommonEntry(item.Key, filename);
                index++;
            }
            Array.Resize(ref data, index);

            return data;
        }
    }
}
