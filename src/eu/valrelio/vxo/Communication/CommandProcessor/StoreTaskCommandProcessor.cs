/*
 * Saves the task sent as command data through a new TaskDocumentService, then answers "success".
 * This command has no default response text. The command data is cast directly, so it must be a
 * TaskDocument.
 */
using System;
using de.c1.valrelio.gwc.common;
using de.c1.valrelio.gwc.common.impl;
using de.c1.valrelio.jxo.task;
using eu.valrelio.vxo.InternalClasses;
using eu.valrelio.vxo.Core;
using eu.valrelio.vxo.Core.Search;
using eu.valrelio.vxo.Task;

namespace eu.valrelio.vxo.Communication.CommandProcessor
{
    public class StoreTaskCommandProcessor : AbstractCommandProcessor, ICommandProcessor
    {
        protected override String getDefaultResponseText()
        {
            return null;
        }

		protected override Object processCommand(CommandImpl cmd, ClientResponse clientResponse, CommandParameters cmdParams)
        {
            TaskDocument taskDocument = (TaskDocument)cmd.getCommandData();

            TaskDocumentService taskDocumentService = new TaskDocumentService();
            taskDocumentService.save(taskDocument);

            return "success";
        }
    }
}
