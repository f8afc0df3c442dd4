/*
 * Loads appointments for a set of external ids and returns them as key/value entries, with the
 * external id as key and the appointment as value. The command data is an array turned into a set
 * of strings, so duplicate ids are asked for once.
 */
using System;
using System.Collections.Generic;
using de.c1.valrelio.jxo.core;
using de.c1.valrelio.jxo.appointment;
using eu.valrelio.vxo.InternalClasses;
using eu.valrelio.vxo.Core;
using eu.valrelio.vxo.Appointment;

namespace eu.valrelio.vxo.Communication.CommandProcessor
{
    public class GetAppointmentsByExternalIdSetCommandProcessor : AbstractCommandProcessor, ICommandProcessor
    {
        protected override String getDefaultResponseText()
        {
            return "setTimeout('delayedClick()',800);";
        }

        protected override Object processCommand(
            de.c1.valrelio.gwc.common.impl.CommandImpl cmd,
            ClientResponse clientResponse,
            CommandParameters cmdParams)
        {
            Object cmdData = cmd.getCommandData();
            // Only null data is rejected; an empty array makes an empty set, which still goes to
            // the service.
            HashSet<String> extIdSet = (cmdData != null) ? new HashSet<String>(CommandUtils.WrapStrings((Object[])cmdData)) : null;

            if (extIdSet == null) // command.commandData check
            {
                String msg = "Command data value must not be NULL.";

                // Logging
                logger.Error(msg);

                throw new CommandException(
                    cmd,
                    InternalClasses.Consts.MessageID.CP_COMMAND_DATA_INVALID_ERROR,
                    msg);
            }

            Dictionary<String, AppointmentDocument> appointmentDict = new AppointmentDocumentService().loadByExternalIdSet(extIdSet);

            // When nothing is found the result is an empty array rather than an error, and the
            // requested ids are logged at debug level.
            if (appointmentDict == null || appointmentDict.Count == 0)
            {
                if (logger.IsDebugEnabled)
                {
                    logger.Debug("No documents found for externalID set: " + String.Join(",", extIdSet));
                }

                return new DTOMapCommonEntry[0];
            }

            // adding key-pair for each ExternalId-Appointment in Object[]
            DTOMapCommonEntry[] map = new DTOMapCommonEntry[appointmentDict.Count];
            Dictionary<String, AppointmentDocument>.Enumerator itr = appointmentDict.GetEnumerator();

            // The array is filled in the dictionary's enumeration order; i stays in range because
            // the array has exactly Count slots.
            for (int i = 0; itr.MoveNext(); i++)
            {
                KeyValuePair<String, AppointmentDocument> entry = itr.Current;
                map[i] = new DTOMapCommonEntry(entry.Key, entry.Value);
            }

            return map;
        }
    }
}
