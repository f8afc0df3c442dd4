/*
 * Attaches an appointment to a mail as a vCalendar file and shows that mail. Both documents come
 * from the command data. createVCalendarAsFile writes the appointment to a file, and that file
 * name is appended to the mail's attachment names before MailDocumentService.display is called.
 */
using System;
using System.Collections.Generic;

using de.c1.valrelio.jxo.appointment;
using de.c1.valrelio.jxo.mail;
using de.c1.valrelio.jxo.contact;	

using eu.valrelio.vxo.Appointment;
using eu.valrelio.vxo.InternalClasses;
using eu.valrelio.vxo.Mail;
using eu.valrelio.vxo.Common;
using de.c1.valrelio.jxo.core;

namespace eu.valrelio.vxo.Communication.CommandProcessor
{
    public class ShowMailWithAppointmentCommandProcessor : AbstractCommandProcessor, ICommandProcessor
    {
        override protected string getDefaultResponseText()
        {
            return null;
        }

        override protected Object processCommand(de.c1.valrelio.gwc.common.impl.CommandImpl cmd, ClientResponse clientResponse, CommandParameters cmdParams)
        {
            logger.Info("Enter ShowMailWithAppointmentCommandProcessor ");

            DTOMapCommonEntry[] commandData = (DTOMapCommonEntry[])cmd.getCommandData();
            if ((commandData == null) || (commandData.Length == 0))
            {
                String message = "Command data value must not be NULL or EMPTY.";
                logger.Error(message);
                throw new CommandException(cmd, Consts.MessageID.CP_COMMAND_DATA_INVALID_ERROR, message);
            }

            Dictionary<Object, Object> mappedCommandData = CommandUtils.GetDictionary(commandData);
            Object value = null;

            mappedCommandData.TryGetValue("appointmentDocument", out value);
            AppointmentDocument appDocument = (AppointmentDocument)value;

            // value is reused, but TryGetValue resets it to null when mailDocument is missing, so
            // the appointment cannot reach the mail cast. A value of another type makes the cast
            // throw.
            mappedCommandData.TryGetValue("mailDocument", out value);
            MailDocument mailDocument = (MailDocument)value;

            // A missing mail is only logged as a warning; no file is created and the command still
            // returns success.
            if (mailDocument == null)
            {
                string message = "MailDocument is EMPTY. Cannot create EMail with attached Appointment.";
                logger.Warn(message);
            }
            else
            {
                AppointmentDocumentService appointmentService = new AppointmentDocumentService();

                String vcalFile = appointmentService.createVCalendarAsFile(appDocument);

                mailDocument.setAttachmentNames( CommonUtils.AddToArray(mailDocument.getAttachmentNames(), vcalFile));

                MailDocumentService mailDocumentService = new MailDocumentService();
                mailDocumentService.display(mailDocument);
            }

            // The same text is returned whether or not a mail was shown.
            return "success";
        }
    }
}
