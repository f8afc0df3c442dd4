/*
 * Handles a command that turns one mail document into a series of serial emails. It reads the mail
 * document and a show-first flag from the command's key/value entries, then resolves the template
 * file and each attachment to a local file. The document then goes to
 * MailDocumentService.CreateSerialEmail. The created documents come back as an array, and when the
 * flag is set the first one is also displayed.
 */
using System;
using System.Collections.Generic;
using de.c1.valrelio.jxo;
using de.c1.valrelio.jxo.core;
using de.c1.valrelio.jxo.mail;
using eu.valrelio.vxo.InternalClasses;
using eu.valrelio.vxo.Mail;

namespace eu.valrelio.vxo.Communication.CommandProcessor
{

    public class CreateSerialEmailCommandProcessor : AbstractCommandProcessor, ICommandProcessor
    {
        /// <summary>
        /// Script text for the client: it schedules delayedClickJxoAction() to run after 800 ms.
        /// </summary>
        protected override String getDefaultResponseText()
        {
            return "setTimeout('delayedClickJxoAction()',800);";
        }

        /// <summary>
        /// Both entries use the alias "set", one bound to MailDocument[] and one to
        /// MailDocumentImpl[].
        /// </summary>
        protected override KeyValuePair<String, Type>[] getAdditionalAliases()
        {
            return new KeyValuePair<String, Type>[]{
                new KeyValuePair<string,Type>("set", typeof(MailDocument[])),
                new KeyValuePair<string,Type>("set", typeof(MailDocumentImpl[]))
            };
        }

        protected override Object processCommand(
            de.c1.valrelio.gwc.common.impl.CommandImpl cmd,
            ClientResponse clientResponse,
            CommandParameters cmdParams)
        {
            MailDocument mailDocument = null;
            Boolean showFirstMailDocument = false;

            DTOMapCommonEntry[] args = (DTOMapCommonEntry[])cmd.getCommandData();

            if (args == null || args.Length == 0)
            {
                String msg = "Command data value must not be NULL or EMPTY.";

                logger.Error(msg);

                throw new CommandException(
                    cmd,
                    Consts.MessageID.CP_COMMAND_DATA_INVALID_ERROR,
                    msg);
            }

            Dictionary<Object, Object> dict = CommandUtils.GetDictionary(args);

            // Keys are read only when the first entry's key is a String; otherwise mailDocument
            // stays null and the check below throws. A missing showFirstMailDocument key leaves
            // the flag false.
            if (args[0].getMapEntryKey().GetType() == typeof(String))
            {
                Object value = null;
                dict.TryGetValue("mailDocument", out value);
                mailDocument = (MailDocument)value;

                dict.TryGetValue("showFirstMailDocument", out value);
                showFirstMailDocument = (value != null) ? (Boolean)value : false;
            }

            if (mailDocument == null)
            {
                String msg = "Command data value for mailDocument must not be NULL.";

                logger.Error(msg);

                throw new CommandException(
                    cmd,
                    Consts.MessageID.CP_COMMAND_DATA_INVALID_ERROR,
                    msg);
            }

            // The template name is resolved through pickFile with the user, job and session ids.
            // The result replaces the name on the document before the service reads it.
            String templateFilename = pickFile(
                mailDocument.getTemplateFilename(),
                cmdParams.User,
                cmdParams.JobId,
                cmdParams.HttpSessionId
        );

            mailDocument.setTemplateFilename(templateFilename);

            String[] attachmentNames = mailDocument.getAttachmentNames();

            if (attachmentNames != null)
            {
                String[] newAttachmentNames = new String[attachmentNames.Length];

                // Each attachment is resolved on its own. When RetrieveFile throws, the error is
                // logged at debug level, that slot of the new array stays null and the loop goes
                // on with the next name.
                for (int i = 0; i < attachmentNames.Length; i++)
                {
                    try
                    {
                        newAttachmentNames[i] = CommandUtils.RetrieveFile(
                            attachmentNames[i],
                            cmdParams.User,
                            cmdParams.JobId,
                            cmdParams.HttpSessionId);
                    }
                    catch (Exception e)
                    {
                        logger.Debug("Ignoring file due to following exception", e);
                    }
                }

                mailDocument.setAttachmentNames(newAttachmentNames);
            }

            MailDocumentService service = new MailDocumentService();
            List<MailDocument> mailDocuments = service.CreateSerialEmail(mailDocument);

            // A null list from the service is an error; an empty list is returned as an empty
            // array.
            if (mailDocuments == null)
            {
                throw new CommandException("Error while creating serial maildocuments.");
            }

            if (showFirstMailDocument && mailDocuments != null && mailDocuments.Count > 0)
            {
                service.displayById(mailDocuments[0].getId());
            }

            mailDocuments.TrimExcess();

            return mailDocuments.ToArray();
        }
    }
}
