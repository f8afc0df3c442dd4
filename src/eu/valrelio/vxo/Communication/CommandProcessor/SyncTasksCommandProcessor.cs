/*
 * Applies task changes from one command: tasks under "createOrUpdate" are saved and tasks under
 * "toDelete" are deleted. Both go through a single TaskDocumentService, with all saves done before
 * any delete. The result is the string "success".
 */
using System;
using System.Collections.Generic;
using de.c1.valrelio.jxo.task;
using de.c1.valrelio.jxo.core;
using eu.valrelio.vxo.InternalClasses;
using eu.valrelio.vxo.Task;

namespace eu.valrelio.vxo.Communication.CommandProcessor
{
    public class SyncTasksCommandProcessor : AbstractCommandProcessor, ICommandProcessor
    {
        protected override String getDefaultResponseText()
        {
            // Returns null, so there is no default script text.
            return null;
        }

        protected override Object processCommand(
            de.c1.valrelio.gwc.common.impl.CommandImpl cmd,
            ClientResponse clientResponse,
            CommandParameters cmdParams)
        {
            DTOMapCommonEntry[] taskData = (DTOMapCommonEntry[])cmd.getCommandData();

            // Null or an empty entry array is rejected; a non-empty array with neither key passes
            // and changes nothing.
            if (taskData == null || taskData.Length == 0)
            {
                String msg = "Command data value must not be NULL or EMPTY.";

                // Logging
                logger.Error(msg);

                throw new CommandException(
                    cmd,
                    Consts.MessageID.CP_COMMAND_DATA_INVALID_ERROR,
                    msg);
            }

            Dictionary<Object, Object> dict = CommandUtils.GetDictionary(taskData);

            Object value = null;

            dict.TryGetValue("createOrUpdate", out value);

            // Each array is wrapped into TaskDocument objects and collected in a set, so documents
            // equal to one another are handled once. A task listed in both parts is saved and then
            // deleted.
            HashSet<TaskDocument> tasksToSave = (value != null) ? new HashSet<TaskDocument>(CommandUtils.WrapDocuments<TaskDocument>((Object[])value)) : null;

            dict.TryGetValue("toDelete", out value);

            HashSet<TaskDocument> tasksToDelete = (value != null) ? new HashSet<TaskDocument>(CommandUtils.WrapDocuments<TaskDocument>((Object[])value)) : null;

            TaskDocumentService service = new TaskDocumentService();

            if (tasksToSave != null)
            {
                //Save tasks
                foreach (TaskDocument document in tasksToSave)
                {
                    service.save(document);
                }
            }

            if (tasksToDelete != null)
            {
                //Delete tasks
                foreach (TaskDocument document in tasksToDelete)
                {
                    service.delete(document);
                }
            }

            return "success";
        }
    }
}
