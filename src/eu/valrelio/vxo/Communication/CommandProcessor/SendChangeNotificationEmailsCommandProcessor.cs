/*
 * Sends notification mails from a flat string list read in groups of three: recipient, subject,
 * body. It returns one pair per distinct recipient together with the send result. Each group
 * becomes a new MailDocumentImpl and is sent through a fresh MailDocumentService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using de.c1.valrelio.gwc.common;
using de.c1.valrelio.gwc.common.impl;
using de.c1.valrelio.jxo.mail;
using de.c1.valrelio.jxo.core;
using eu.valrelio.vxo.InternalClasses;
using static eu.valrelio.vxo.InternalClasses.Consts;
using eu.valrelio.vxo.Mail;
using eu.valrelio.vxo.Core;

namespace eu.valrelio.vxo.Communication.CommandProcessor
{
    public class SendChangeNotificationEmailsCommandProcessor : AbstractCommandProcessor, ICommandProcessor
    {
        protected override String getDefaultResponseText()
        {
            return "setTimeout('delayedChangeNotificationClick()',500);";
        }

        protected override Object processCommand(CommandImpl cmd, ClientResponse clientResponse, CommandParameters cmdParams)
        {
            Object cmdData = cmd.getCommandData();
            //cmdData will be of the type "Object[]" which will be recognized as "string[]" by the next call
            List<String> data = cmdData != null ? new List<String>(CommandUtils.WrapStrings((Object[])cmdData)) : null;

            //first item of each sub-collection is the receipient
            Dictionary<string, string> results = new Dictionary<string, string>(data.Count);

            // The loop steps by three, and a short final group fills its missing parts with empty
            // strings. With 7 items the loop runs for i = 0, 3 and 6, and the last mail has only a
            // recipient, with an empty subject and body.
            for (int i = 0; i < data.Count; i = i + 3)
            {
                string recipient = "";
                string subject = "";
                string body = "";

                if (data.Count > i)
                {
                    recipient = data[i];
                }

                if (data.Count > (i+1))
                {
                   subject = data[i+1];
                }

                if (data.Count > (i + 2))
                {
                    body = data[i+2];
                }

                MailDocument mail = new MailDocumentImpl();
                mail.setRecipientsTo(new string[] { recipient });
                mail.setSubject(subject);
                mail.setBody(body);
                String result = (new MailDocumentService()).send(mail,false);

                string value = null;
                // Only the first result per recipient is kept. Later mails to the same recipient
                // are still sent, but their results are dropped.
                if (!results.TryGetValue(recipient, out value))
                {
                    results.Add(recipient, result);
                }
            }


            // Copies the dictionary into key/value entries in its enumeration order.
            DTOMapCommonEntry[] list = new DTOMapCommonEntry[results.Count];
            
            int index = 0;
            foreach (KeyValuePair<string, string> entry in results)
            {
                list[index] = new DTOMapCommonEntry(entry.Key, entry.Value);
                    index++;
            }

            return list;
        }
    }
}
