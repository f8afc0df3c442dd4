/*
 * Deletes the task documents whose external ids arrive as command data, then answers with the
 * fixed text "success". This command has no default response text. A null payload reaches the
 * service as a null set.
 */
using System;
using System.Collections.Generic;
using de.c1.valrelio.gwc.common;
using de.c1.valrelio.gwc.common.impl;
using eu.valrelio.vxo.InternalClasses;
using eu.valrelio.vxo.Core;
using eu.valrelio.vxo.Task;
using de.c1.valrelio.jxo.task;

namespace eu.valrelio.vxo.Communication.CommandProcessor
{
    public class DeleteTasksByIdSetCommandProcessor : AbstractCommandProcessor, ICommandProcessor
    {
        protected override String getDefaultResponseText()
        {
            return null;
        }

		protected override Object processCommand(CommandImpl cmd, ClientResponse clientResponse, CommandParameters cmdParams)
        {
            Object cmdData = cmd.getCommandData();
            // Wrapping the strings into a HashSet collapses repeated ids in the payload into one
            // entry each.
            HashSet<String> externalIds = cmdData != null ? new HashSet<String>(CommandUtils.WrapStrings((Object[])cmdData)) : null;

            TaskDocumentService service = new TaskDocumentService();
            service.deleteByExternalIdSet(externalIds);

            return "success";
        }
    }
}
