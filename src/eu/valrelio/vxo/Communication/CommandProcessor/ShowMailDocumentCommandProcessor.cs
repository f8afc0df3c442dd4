/*
 * Displays a mail in the mail client. A mail that already has an application id is shown by that
 * id. A new mail first has its attachment files fetched and is then shown from its content.
 */
using System;
using de.c1.valrelio.gwc.common;
using de.c1.valrelio.gwc.common.impl;
using de.c1.valrelio.jxo.mail;
using eu.valrelio.vxo.InternalClasses;
using eu.valrelio.vxo.Core;
using eu.valrelio.vxo.Mail;
using de.c1.valrelio.jxo.core;

namespace eu.valrelio.vxo.Communication.CommandProcessor
{
    public class ShowMailDocumentCommandProcessor : AbstractCommandProcessor, ICommandProcessor
    {
        protected override String getDefaultResponseText()
        {
            return "setTimeout('delayedClickShowMail()',500);";
        }

        protected override Object processCommand(CommandImpl cmd, ClientResponse clientResponse, CommandParameters cmdParams)
        {
            MailDocument email = (MailDocument)cmd.getCommandData();
            String saved = null;
            String appId = email.getId();
            MailDocumentService service = new MailDocumentService();
            if (String.IsNullOrEmpty(appId))
            {
                loadAttachments(email, cmdParams);
                // The caller receives whatever display returns; for an existing mail, the id
                // itself is returned instead.
                saved = service.display(email);
            }
            else
            {
                service.displayById(appId);
                saved = appId;
            }
            return saved;
        }

        /// <summary>
        /// Replaces each attachment name with the result of CommandUtils.RetrieveFile. A retrieval
        /// that throws is logged as a warning and leaves that slot null, so one failed attachment
        /// does not stop the others.
        /// </summary>
        protected void loadAttachments(MailDocument mailDocument, CommandParameters cmdParams)
        {
            String[] attachmentNames = mailDocument.getAttachmentNames();
            if (attachmentNames == null || attachmentNames.Length == 0)
            {
                return;
            }
            String[] newNames = new String[attachmentNames.Length];

            for(int i = 0; i < attachmentNames.Length; i++){

                try{
                    newNames[i] = CommandUtils.RetrieveFile(attachmentNames[i], cmdParams.User, cmdParams.JobId, cmdParams.HttpSessionId);
                }catch(Exception ex){
                    logger.Warn(ex.Message);
                }
            }

            mailDocument.setAttachmentNames(newNames);

        }
    }
}
