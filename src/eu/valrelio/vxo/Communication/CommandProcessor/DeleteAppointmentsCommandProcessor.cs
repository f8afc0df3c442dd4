/*
 * Deletes appointments named by external id, either wholly or only on chosen dates of a recurring
 * series. The command data maps each external id to null or to an array of date strings. It is
 * copied into extIds, all ids are loaded in one loadByExternalIdSet call, and each loaded
 * appointment is then either deleted or given deleted recurrence exceptions and saved. For
 * example, {A: null, B: [d1, d2]} deletes A and marks the d1 and d2 occurrences of B as deleted.
 */
using System;
using System.Collections.Generic;

using de.c1.valrelio.jxo.appointment;
using de.c1.valrelio.gwc.common.mapped;

using eu.valrelio.vxo.Appointment;
using eu.valrelio.vxo.InternalClasses;
using de.c1.valrelio.jxo.core;
using eu.valrelio.vxo.utils;

namespace eu.valrelio.vxo.Communication.CommandProcessor
{
    public class DeleteAppointmentsCommandProcessor : AbstractCommandProcessor, ICommandProcessor
    {
        override protected string getDefaultResponseText()
        {
            return null;
        }

        override protected Object processCommand(de.c1.valrelio.gwc.common.impl.CommandImpl cmd, ClientResponse clientResponse, CommandParameters cmdParams)
        {
            DTOMapCommonEntry[] commandData = (DTOMapCommonEntry[])cmd.getCommandData();
            if ((commandData == null) || (commandData.Length == 0))
            {
                String message = "Command data value must not be NULL or EMPTY.";
                logger.Error(message);
                throw new CommandException(cmd, Consts.MessageID.CP_COMMAND_DATA_INVALID_ERROR, message);
            }

            Dictionary<Object, Object> mappedCommandData = CommandUtils.GetDictionary(commandData);

            // the data structure contains a list of exceptions (extid / date-string):
            //   Key = extID; Value = null --> the appointment as such was deleted.
            //   Key = extID; Value != null --> the value is a HashSet of dates (string) of a recurring appointment
            Dictionary<String, HashSet<String>> extIds = new Dictionary<String, HashSet<String>>();
            // Keys come from a dictionary, so extIds.Add below never meets a duplicate id. A key
            // that is not a string makes the cast throw.
            foreach (var item in mappedCommandData)
            {
                String extId = (String)item.Key;
                Object datesObj = item.Value;

                HashSet<String> dates = datesObj != null ?
                    new HashSet<String>(CommandUtils.WrapStrings((Object[])datesObj)) :
                    null;

                HashSet<String> dateList = null;
                if (dates != null)
                {
                    dateList = new HashSet<string>();
                    foreach (var d in dates)
                    {
                        dateList.Add(d);
                    }
                }

                extIds.Add(extId, dateList);
            }

            AppointmentDocumentService appService = new AppointmentDocumentService();
            Dictionary<String, AppointmentDocument> appointments = 
                appService.loadByExternalIdSet(new HashSet<string>(extIds.Keys));

			// Ids with no loaded appointment are passed over without error, so the command still
			// reports success.
			foreach(var extId in extIds.Keys)
			{
                AppointmentDocument app = null;
                appointments.TryGetValue(extId, out app);
				
				if (app != null)
				{
                    HashSet<string> dates = null;
                    extIds.TryGetValue(extId, out dates);

                    if (dates == null)
                    {
                        // simply delete the whole appointment
                        appService.delete(app, true);

                        continue;
                    }

                    // drop all existing deleted exceptions
                    app.removeDeletedRecurrenceExceptions();

                    // delete (recurring) appointment on special days
                    foreach (String dt in dates)
                    {
                        // An exception already stored for the date string is reused. Otherwise a
                        // new one is built with that date as its original date and added, so each
                        // date ends up with one exception that is marked deleted.
                        RecurrenceException exception = app.getRecurrenceException(dt);
                        if (exception == null)
                        {
                            // create new exception
                            exception = app.getRecurrenceException();

                            DateTime date = DateTimeUtils.ToDateTime(dt).Value;
                            exception.setDtOriginalDate(date);

                            app.addRecurrenceException(exception);
                        }

                        exception.setNonRecurringDocument(null);
                        exception.setDeleted(true);
                    }

                    // Both flags are set once per appointment after the loop, and they reach
                    // storage through the single save below.
                    app.setRecurrence(false);
                    app.setRecurrenceException(true);

                    // store deletion of exceptions
                    appService.save(app);

					continue;
				}
			}
            // The same text is returned for any mix of fully deleted, partly deleted or unknown
            // ids.
            return "success";
        }
    }
}
