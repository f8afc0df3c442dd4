/*
 * Saves and deletes appointments sent in one command. The data is a set of key/value entries:
 * "createOrUpdate" holds the appointments to save and "toDelete" the ones to delete, and each
 * array is wrapped into documents and put into a set. One AppointmentDocumentService saves every
 * document first and then deletes, and the command answers with the text "success".
 */
using System;
using System.Collections.Generic;
using de.c1.valrelio.jxo.appointment;
using de.c1.valrelio.jxo.core;
using eu.valrelio.vxo.InternalClasses;
using eu.valrelio.vxo.Appointment;

namespace eu.valrelio.vxo.Communication.CommandProcessor
{
    public class SyncAppointmentsCommandProcessor : AbstractCommandProcessor, ICommandProcessor
    {
        /// <summary>
        /// No default script text is given for this command.
        /// </summary>
        protected override String getDefaultResponseText()
        {
            return null;
        }

        protected override Object processCommand(
            de.c1.valrelio.gwc.common.impl.CommandImpl cmd,
            ClientResponse clientResponse,
            CommandParameters cmdParams)
        {
            HashSet<AppointmentDocument> appointmentsToSave = null;
            HashSet<AppointmentDocument> appointmentsToDelete = null;

            DTOMapCommonEntry[] appointmentData = (DTOMapCommonEntry[])cmd.getCommandData();

            if (appointmentData == null || appointmentData.Length == 0)
            {
                String msg = "Command data value must not be NULL or EMPTY.";

                // Logging
                logger.Error(msg);

                throw new CommandException(
                    cmd,
                    Consts.MessageID.CP_COMMAND_DATA_INVALID_ERROR,
                    msg);
            }

            Dictionary<Object, Object> dict = CommandUtils.GetDictionary(appointmentData);

            Object value = null;

            // A missing key leaves value null and that step is skipped, so data holding neither
            // key still returns "success" without touching any appointment.
            dict.TryGetValue("createOrUpdate", out value);

            // The set drops documents that compare equal, so such a duplicate is saved only once.
            appointmentsToSave = (value != null) ? new HashSet<AppointmentDocument>(CommandUtils.WrapDocuments<AppointmentDocument>((Object[])value)) : null;

            dict.TryGetValue("toDelete", out value);

            appointmentsToDelete = (value != null) ? new HashSet<AppointmentDocument>(CommandUtils.WrapDocuments<AppointmentDocument>((Object[])value)) : null;

            AppointmentDocumentService service = new AppointmentDocumentService();

            if (appointmentsToSave != null)
            {
                //Save appointments
                foreach (AppointmentDocument document in appointmentsToSave)
                {
                    service.save(document);
                }
            }

            if (appointmentsToDelete != null)
            {
                //Delete appointments
                foreach (AppointmentDocument document in appointmentsToDelete)
                {
                    service.delete(document);
                }
            }

            return "success";
        }
    }
}
