/*
 * Saves and deletes appointments and tasks in one command and reports which external ids it
 * touched. The command type decides how the data splits into an add-or-update part and a delete
 * part. saveDocuments and deleteDocuments each work on one part and append external ids to a
 * shared map with one list for appointments and one for tasks. Saving runs before deleting, so in
 * each list the saved ids come first. The map goes back as two entries keyed by the full type
 * names.
 */
using System;
using System.Collections.Generic;
using de.c1.valrelio.jxo.appointment;
using de.c1.valrelio.jxo.task;
using de.c1.valrelio.jxo.core;
using eu.valrelio.vxo.InternalClasses;
using eu.valrelio.vxo.Core;
using eu.valrelio.vxo.Task;
using eu.valrelio.vxo.Appointment;

namespace eu.valrelio.vxo.Communication.CommandProcessor
{
    public class SyncAppointmentsAndTasksCommandProcessor : AbstractCommandProcessor, ICommandProcessor
    {
        /// <summary>
        /// Script text that has the client call delayedClickJxoAction() after 800 ms.
        /// </summary>
        protected override String getDefaultResponseText()
        {
            return "setTimeout('delayedClickJxoAction()',800);";
        }


        protected override KeyValuePair<String, Type>[] getAdditionalAliases()
        {
            return new KeyValuePair<String, Type>[]{
                new KeyValuePair<string,Type>("list", typeof(String[]))
            };
        }

        protected override Object processCommand(
            de.c1.valrelio.gwc.common.impl.CommandImpl cmd,
            ClientResponse clientResponse,
            CommandParameters cmdParams)
        {
            Object cmdData = cmd.getCommandData();

            // Only null is rejected here; the casts below throw if the data does not have the
            // shape the command type implies.
            if (cmdData == null)
            {
                String msg = "Command data value must not be NULL.";

                // Logging
                logger.Error(msg);

                throw new CommandException(
                    cmd,
                    InternalClasses.Consts.MessageID.CP_COMMAND_DATA_INVALID_ERROR,
                    msg);
            }

            //We got an additional Parmaterset here.
            //AppointmentArray,TaskArray,SyncActionequal.

            //Converted into the hashmap like entrys.
            DTOMapCommonEntry[] addOrUpdateArr = null;
            // Each stays null unless the command type fills it: CREATE_APPOINTMENT_AND_TASK_SET
            // fills only the add-or-update part, and any other type is read as a delete list only.
            DTOMapCommonEntry[] deleteArr = null;

            //This first one goes magically.
            if (cmd.getType() == de.c1.valrelio.gwc.common.mapped.Type.UPD_DEL_APPOINTMENT_AND_TASK_SET)
            {
                // For UPD_DEL_APPOINTMENT_AND_TASK_SET the data is a two-element array: index 0 holds the add-or-update
                // entries, index 1 the deletions.
                addOrUpdateArr = (DTOMapCommonEntry[])((Object[])cmdData)[0];
                deleteArr = (DTOMapCommonEntry[])((Object[])cmdData)[1];
            } //The next
            else if (cmd.getType() == de.c1.valrelio.gwc.common.mapped.Type.CREATE_APPOINTMENT_AND_TASK_SET)
            {
                //We got one hashmap for createOrUpdate documents.
                addOrUpdateArr = (DTOMapCommonEntry[])cmdData;
            }
            else
            {
                //We got one hashmap containing our deletion list.
                deleteArr = (DTOMapCommonEntry[])cmdData;
            }

            //Create new List of String - per AppointmentDocument - TaskDocument etc..

            Dictionary<String, List<String>> extIdMap = new Dictionary<String, List<String>>()
            {
                {typeof(AppointmentDocument).FullName, new List<String>()},
                {typeof(TaskDocument).FullName, new List<String>()}
            };

            // Both lists in extIdMap exist from the start, so the helpers can fetch them by type
            // name without a null check. A part left null is simply skipped.
            if (addOrUpdateArr != null)
            {
                saveDocuments(extIdMap, addOrUpdateArr);
            }

            if (deleteArr != null)
            {
                deleteDocuments(extIdMap, deleteArr);
            }

            // Example: one task deleted and some appointments saved give two entries, the
            // appointment key with the ids the service returned and the task key with one id.
            DTOMapCommonEntry[] extIdMapArr = new DTOMapCommonEntry[extIdMap.Count];
            int i = 0;

            foreach (KeyValuePair<String, List<String>> kv in extIdMap)
            {
                extIdMapArr[i] = new DTOMapCommonEntry(kv.Key, kv.Value.ToArray());
                i++;
            }

            return extIdMapArr;
        }

        /// <summary>
        /// Reads the add-or-update part, where each document type's full name maps to an array of
        /// documents. Each type with at least one document is saved in one call to its service, and
        /// the external ids that call returns are appended to that type's list.
        /// </summary>
        static void saveDocuments(Dictionary<String, List<String>> extIdMap, DTOMapCommonEntry[] documentData)
        {
            Dictionary<Object, Object> dict = CommandUtils.GetDictionary(documentData);

            Object value = null;

            dict.TryGetValue(typeof(AppointmentDocument).FullName, out value);
            // A missing key leaves value null, so that type is skipped.
            List<AppointmentDocument> appointments = (value != null) ? new List<AppointmentDocument>(CommandUtils.WrapDocuments<AppointmentDocument>((Object[])value)) : null;

            dict.TryGetValue(typeof(TaskDocument).FullName, out value);
            List<TaskDocument> tasks = (value != null) ? new List<TaskDocument>(CommandUtils.WrapDocuments<TaskDocument>((Object[])value)) : null;

            List<String> extIdList = null;

            //Save appointments
            if (appointments != null && appointments.Count > 0)
            {
                extIdMap.TryGetValue(typeof(AppointmentDocument).FullName, out extIdList);
                AppointmentDocumentService service = new AppointmentDocumentService();
                extIdList.AddRange(service.saveDocuments(appointments));
                extIdList.TrimExcess();
            }

            //Save tasks
            if (tasks != null && tasks.Count > 0)
            {
                extIdMap.TryGetValue(typeof(TaskDocument).FullName, out extIdList);
                TaskDocumentService service = new TaskDocumentService();
                extIdList.AddRange(service.saveDocuments(tasks));
                extIdList.TrimExcess();
            }
        }

        /// <summary>
        /// Reads the delete part. Appointments arrive as map entries whose keys are the external
        /// ids, and tasks arrive as a plain array of ids. The deletes are passed to
        /// DeleteAppointmentsCommandProcessor and DeleteTasksByIdSetCommandProcessor. Each runs
        /// through process with a fresh ClientResponse and empty CommandParameters, and the ids
        /// taken from the input are then added to the result lists.
        /// </summary>
        static void deleteDocuments(Dictionary<String, List<String>> extIdMap, DTOMapCommonEntry[] documentData)
        {
            Dictionary<Object, Object> dict = CommandUtils.GetDictionary(documentData);

            //Appointments to remove.
            Object value = null;

            dict.TryGetValue(typeof(AppointmentDocument).FullName, out value);
            DTOMapCommonEntry[] toRemoveAppointmentIdEntryArr = (value != null) ? CommandUtils.WrapDTOMapEntries<DTOMapCommonEntry>((Object[])value) : null;

            // Starts empty so the loop that reports appointment ids runs zero times when no
            // appointment entry was sent.
            Dictionary<Object, Object> toRemoveAppointmentIdMap = new Dictionary<Object, Object>();

            if (toRemoveAppointmentIdEntryArr != null)
            {
                toRemoveAppointmentIdMap = CommandUtils.GetDictionary(toRemoveAppointmentIdEntryArr);
            }

            // This overwrites value with the task entry, or with null when the key is missing; the
            // task delete command below gets that raw array as its data.
            dict.TryGetValue(typeof(TaskDocument).FullName, out value);

            List<String> taskExtIds = (value != null) ? new List<String>(CommandUtils.WrapStrings((Object[])value)) : null;

            //Delete documents
            ClientResponse clientResponse = new ClientResponse(InternalStates.AVAIL);
            CommandParameters cmdParams = new CommandParameters();

            //Delete appointments
            DeleteAppointmentsCommandProcessor deleteAppointmentsCommandProcessor = new DeleteAppointmentsCommandProcessor();
            de.c1.valrelio.gwc.common.impl.CommandImpl deleteAppointmentsCmd = new de.c1.valrelio.gwc.common.impl.CommandImpl();
            deleteAppointmentsCmd.setCommandData(toRemoveAppointmentIdEntryArr);
            deleteAppointmentsCommandProcessor.process(deleteAppointmentsCmd, clientResponse, cmdParams);
            //Delete tasks
            DeleteTasksByIdSetCommandProcessor deleteTasksByIdSetCommandProcessor = new DeleteTasksByIdSetCommandProcessor();
            de.c1.valrelio.gwc.common.impl.CommandImpl deleteTasksCmd = new de.c1.valrelio.gwc.common.impl.CommandImpl();
            deleteTasksCmd.setCommandData(value);
            deleteTasksByIdSetCommandProcessor.process(deleteTasksCmd, clientResponse, cmdParams);

            List<String> extIdList = null;

            //Save keys that have been deleted to the extId map
            extIdMap.TryGetValue(typeof(AppointmentDocument).FullName, out extIdList);

            // The reported appointment ids are the keys of the incoming map, not values read back
            // from the delete.
            foreach (KeyValuePair<Object, Object> pair in toRemoveAppointmentIdMap)
            {
                extIdList.Add((String)pair.Key);
            }

            extIdList.TrimExcess();

            extIdMap.TryGetValue(typeof(TaskDocument).FullName, out extIdList);

            if (taskExtIds != null)
            {
                extIdList.AddRange(taskExtIds);
            }

            extIdList.TrimExcess();
        }
    }
}
