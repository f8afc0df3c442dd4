/*
 * Saves the appointment sent as command data through a new AppointmentDocumentService, then
 * answers "success". This command has no default response text. The command data is cast directly,
 * so it must be an AppointmentDocument.
 */
using System;
using de.c1.valrelio.gwc.common;
using de.c1.valrelio.gwc.common.impl;
using de.c1.valrelio.jxo.appointment;
using eu.valrelio.vxo.InternalClasses;
using eu.valrelio.vxo.Core;
using eu.valrelio.vxo.Core.Search;
using eu.valrelio.vxo.Appointment;

namespace eu.valrelio.vxo.Communication.CommandProcessor
{
    public class StoreAppointmentCommandProcessor : AbstractCommandProcessor, ICommandProcessor
    {
        protected override String getDefaultResponseText()
        {
            return null;
        }

		protected override Object processCommand(CommandImpl cmd, ClientResponse clientResponse, CommandParameters cmdParams)
        {
            AppointmentDocument doc = (AppointmentDocument)cmd.getCommandData();

            AppointmentDocumentService appDocService = new AppointmentDocumentService();
            appDocService.save(doc);

            return "success";
        }
    }
}
