/*
 * Tests for appointment and task commands, each run end to end through an AddIn against a fresh
 * server folder. Every test logs in a session, writes commands built from small XML helpers, and
 * checks both the returned script and the result file. Most assertions then look for XML fragments
 * in a later GET_JXO_APPOINTMENT_SET or GET_JXO_TASK_SET read. A few also reach into the Outlook
 * store through RDOStore to check what was actually saved. Ids and subjects differ per test
 * because the store is shared within the process and outlives each AddIn.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using eu.valrelio.vxo.utils;
using Redemption;
using Xunit;

public class AppointmentTaskTests
{
    /// <summary>
    /// Map key that routes list entries to appointments in the combined appointment-and-task
    /// commands; TaskKey does the same for tasks.
    /// </summary>
    private const string AppointmentKey = "de.c1.valrelio.jxo.appointment.AppointmentDocument";
    private const string TaskKey = "de.c1.valrelio.jxo.task.TaskDocument";

    /// <summary>A local time of day in 2031 in the documents' date form.</summary>
    private static string D(int month, int day, int hour, int minute = 0)
    {
        // The year is fixed, so dates in the input match dates in the read answers exactly, and
        // tests can compare them as text.
        return DateTimeUtils.ToString(new DateTime(2031, month, day, hour, minute, 0));
    }

    /// <summary>
    /// Subject and ids are pasted in without escaping, so they must not hold XML special
    /// characters; extra elements go into more, after subject.
    /// </summary>
    private static string Appointment(string extId, string start, string end, string subject, string more = "")
    {
        return "<de.c1.valrelio.jxo.appointment.AppointmentDocumentImpl><externalId>" + extId + "</externalId><start>" + start
               + "</start><end>" + end + "</end><subject>" + subject + "</subject>" + more + "</de.c1.valrelio.jxo.appointment.AppointmentDocumentImpl>";
    }

    /// <summary>
    /// Priority is written as its integer text, which the read assertions compare again, for
    /// example priority 2 reads back as &lt;priority&gt;2&lt;/priority&gt;.
    /// </summary>
    private static string Task(string extId, string subject, string due, int priority, string more = "")
    {
        return "<de.c1.valrelio.jxo.task.TaskDocumentImpl><externalId>" + extId + "</externalId><subject>" + subject + "</subject><dueDate>"
               + due + "</dueDate><priority>" + priority + "</priority>" + more + "</de.c1.valrelio.jxo.task.TaskDocumentImpl>";
    }

    /// <summary>A single document or list as command data: its root element becomes commandData with a class attribute.</summary>
    private static string Data(string document)
    {
        // Takes the root element name from between the first '<' and '>'. For "<X>abc</X>",
        // IndexOf('>') is 2, so name is "X". The root must carry no attributes.
        string name = document.Substring(1, document.IndexOf('>') - 1);
        // The inner content starts after "<X>" (name.Length + 2) and leaves out both tags (2 *
        // name.Length + 5 characters). For "<X>abc</X>", of length 10, that is start 3, length 3,
        // giving "abc".
        return "<commandData class=\"" + name + "\">" + document.Substring(name.Length + 2, document.Length - 2 * name.Length - 5) + "</commandData>";
    }

    /// <summary>
    /// Produces a value element of class list; AddIn.Map strips the value tags and rewrites them as
    /// mapEntryValue, keeping the class attribute.
    /// </summary>
    private static string List(params string[] items)
    {
        return "<value class=\"list\">" + string.Join("", items) + "</value>";
    }

    private static string Strings(params string[] ids)
    {
        // An empty ids array still yields one empty string element, not an empty list.
        return "<commandData class=\"list\"><string>" + string.Join("</string><string>", ids) + "</string></commandData>";
    }

    /// <summary>A map as a value inside another map, or as one item of a list (element name map).</summary>
    private static string InnerMap(string map, string element = "value")
    {
        // Only works on the exact opening tag that AddIn.Map writes. The map element form drops
        // the class attribute, because list items are named by their element.
        return map.Replace("<commandData class=\"map\">", "<" + element + (element == "value" ? " class=\"map\">" : ">")).Replace("</commandData>", "</" + element + ">");
    }

    /// <summary>
    /// The script that Run answers is thrown away; only the result file written for jobId is
    /// returned.
    /// </summary>
    private static string Read(AddIn addIn, string session, string type, string jobId, params string[] ids)
    {
        // Each call needs its own jobId, since the command and result files are named after it and
        // a reused id would read an older result.
        addIn.Run(session, jobId, AddIn.Command(type, Strings(ids)));
        return addIn.Result(jobId);
    }

    private static string IdOf(string result)
    {
        // Returns the text of the first id element only, or an empty string when the result holds
        // none.
        return Regex.Match(result, "<id>([^<]*)</id>").Groups[1].Value;
    }

    [Fact]
    public void SaveAppointmentsStoresAttendeesAndARecurrenceWithExceptions()
    {
        // Disposing the AddIn stops the server and deletes its folder, but items saved into the
        // store stay.
        using (AddIn addIn = new AddIn())
        {
            // Every Run in a test uses the session name given here; commands of an unknown session
            // aren't exercised.
            addIn.Login("sa");
            string attendee = "<de.c1.valrelio.jxo.core.DTOMapAttendees><map><attendeesEntry><attendeeListKey>EMAIL</attendeeListKey><value>bob@example.org</value></attendeesEntry>"
                              + "<attendeesEntry><attendeeListKey>NAME</attendeeListKey><value>Bob</value></attendeesEntry></map></de.c1.valrelio.jxo.core.DTOMapAttendees>";
            // For CREATE_JXO_APPOINTMENT the add-in answers this fixed script rather than a
            // delayed click.
            Assert.Equal("var anyValue = null;", addIn.Run("sa", "sa1", AddIn.Command("CREATE_JXO_APPOINTMENT", Data(Appointment("sa-meet", D(3, 4, 10), D(3, 4, 11), "Planning",
                "<location>Room 4</location><attendeesRequired>" + attendee + "</attendeesRequired><priority>2</priority><reminder>15</reminder><busyStatus>TENTATIVE</busyStatus>")))));
            Assert.Contains("<result class=\"string\">success</result>", addIn.Result("sa1"));

            // Two exceptions are keyed by their original dates: one marks an occurrence as
            // deleted, the other moves it to 14:00 with a new subject.
            string exceptions = "<recurrenceExceptions><map><recurrenceExceptionEntry><key>" + D(4, 2, 9) + "</key><recurrenceExceptionValue class=\"de.c1.valrelio.jxo.core.RecurrenceExceptionImpl\">"
                                + "<deleted>true</deleted><originalDate>" + D(4, 2, 9) + "</originalDate></recurrenceExceptionValue></recurrenceExceptionEntry>"
                                + "<recurrenceExceptionEntry><key>" + D(4, 3, 9) + "</key><recurrenceExceptionValue class=\"de.c1.valrelio.jxo.core.RecurrenceExceptionImpl\">"
                                + "<nonRecurringDocument class=\"de.c1.valrelio.jxo.appointment.AppointmentDocumentImpl\"><start>" + D(4, 3, 14) + "</start><end>" + D(4, 3, 14, 30)
                                + "</end><subject>Standup moved</subject></nonRecurringDocument><originalDate>" + D(4, 3, 9) + "</originalDate></recurrenceExceptionValue></recurrenceExceptionEntry></map></recurrenceExceptions>";
            // recurrenceException true together with the exceptions map makes the save apply both
            // exceptions to the series.
            addIn.Run("sa", "sa2", AddIn.Command("CREATE_JXO_APPOINTMENT", Data(Appointment("sa-daily", D(4, 1, 9), D(4, 1, 9, 30), "Standup",
                "<recurrence>true</recurrence><recurrenceType>0</recurrenceType><recurrenceStart>" + D(4, 1, 0) + "</recurrenceStart><recurrenceEnd>" + D(4, 5, 0)
                + "</recurrenceEnd><recurrenceException>true</recurrenceException>" + exceptions))));
            Assert.Contains("<state>COMPLETED</state>", addIn.Result("sa2"));

            // Both appointments are read in one request, so the asserts below can match either
            // one's XML.
            string read = Read(addIn, "sa", "GET_JXO_APPOINTMENT_SET", "sa3", "sa-meet", "sa-daily");
            // Checks the serializer's exact indentation and line breaks, with carriage returns
            // removed; a change to the output format breaks this test even when the data is right.
            Assert.Contains("<attendeesRequired>\n          <de.c1.valrelio.jxo.core.DTOMapAttendees>\n            <map>\n              <attendeesEntry>\n                <attendeeListKey>EMAIL</attendeeListKey>\n                <value>bob@example.org</value>", read.Replace("\r", ""));
            Assert.Contains("<busyStatus>TENTATIVE</busyStatus>", read);
            // The appointment was saved with an attendee and no appointmentType, and reads back as
            // MEETING.
            Assert.Contains("<appointmentType>MEETING</appointmentType>", read);
            Assert.Contains("<reminder>15</reminder>", read);
            Assert.Contains("<key>" + D(4, 2, 9) + "</key>", read);
            Assert.Contains("<start>" + D(4, 3, 14) + "</start>", read);
            Assert.Contains("<subject>Standup moved</subject>", read);
            // Exactly two deleted elements must appear across both read appointments, so adding or
            // dropping one anywhere in the answer fails this count.
            Assert.Equal(2, Regex.Matches(read, "<deleted>").Count);
            // Finds the series in the store by subject, so no other test may save an appointment
            // with the subject Standup.
            RDOAppointmentItem series = RDOStore.GetDefaultFolder(9).Items.Cast<RDOAppointmentItem>().Single(a => a.Subject == "Standup");
            // The moved occurrence, fetched at its new start time, must still carry the series'
            // external id under the named value JxoID.
            Assert.Equal("sa-daily", RDOStore.GetNamedValue(series.GetRecurrencePattern().GetOccurence(new DateTime(2031, 4, 3, 14, 0, 0)), "JxoID"));

            // A start that isn't in the date form makes the save fail; the result gives
            // DOCUMENT_SAVE_ERROR as message and FAILURE as state.
            addIn.Run("sa", "sa4", AddIn.Command("CREATE_JXO_APPOINTMENT", Data(Appointment("sa-bad", "tomorrow", D(3, 4, 11), "Bad"))));
            Assert.Contains("<message>DOCUMENT_SAVE_ERROR</message>", addIn.Result("sa4"));
            Assert.Contains("<state>FAILURE</state>", addIn.Result("sa4"));
        }
    }

    [Fact]
    public void SaveTasksStoresDueDatePriorityAndStatus()
    {
        using (AddIn addIn = new AddIn())
        {
            addIn.Login("st");
            // Task status and percentComplete are passed as plain numbers and are checked to come
            // back unchanged.
            addIn.Run("st", "st1", AddIn.Command("CREATE_JXO_TASK", Data(Task("st-report", "Report", D(5, 10, 0), 2,
                "<startDate>" + D(5, 1, 0) + "</startDate><status>1</status><percentComplete>40</percentComplete>"))));
            Assert.Contains("<result class=\"string\">success</result>", addIn.Result("st1"));
            string read = Read(addIn, "st", "GET_JXO_TASK_SET", "st2", "st-report");
            Assert.Contains("<dueDate>" + D(5, 10, 0) + "</dueDate>", read);
            Assert.Contains("<priority>2</priority>", read);
            Assert.Contains("<status>1</status>", read);
            Assert.Contains("<percentComplete>40</percentComplete>", read);

            // Only recurrence and recurrenceType are given, with no recurrence start or end.
            addIn.Run("st", "st4", AddIn.Command("CREATE_JXO_TASK", Data(Task("st-yearly", "Yearly", D(5, 10, 0), 1, "<recurrence>true</recurrence><recurrenceType>5</recurrenceType>"))));
            Assert.Contains("<recurrenceType>5</recurrenceType>", Read(addIn, "st", "GET_JXO_TASK_SET", "st5", "st-yearly"));
            RDORecurrencePattern yearly = RDOStore.GetDefaultFolder(13).Items.Cast<RDOTaskItem>().Single(t => t.Subject == "Yearly").GetRecurrencePattern();
            // Reads RecurrenceType by reflection and compares its name, so recurrenceType 5 must
            // become olRecursYearly in the store.
            Assert.Equal("olRecursYearly", yearly.GetType().GetProperty("RecurrenceType").GetValue(yearly).ToString());

            // A due date that can't be parsed fails the task save the same way as a bad
            // appointment start.
            addIn.Run("st", "st3", AddIn.Command("CREATE_JXO_TASK", Data(Task("st-bad", "Bad", "soon", 1))));
            Assert.Contains("<message>DOCUMENT_SAVE_ERROR</message>", addIn.Result("st3"));
        }
    }

    [Fact]
    public void ReadByExternalIdSetAnswersAnEmptyMapForUnknownIdsAndRefusesMissingData()
    {
        using (AddIn addIn = new AddIn())
        {
            addIn.Login("rd");
            // The same checks run for both read commands, with job ids built from the command type
            // to keep their files apart.
            foreach (string type in new[] { "GET_JXO_APPOINTMENT_SET", "GET_JXO_TASK_SET" })
            {
                // An unknown external id is no error: the command answers the delayed click script
                // and an empty result map.
                Assert.Equal("setTimeout('delayedClick()',800);", addIn.Run("rd", type + "1", AddIn.Command(type, Strings("rd-none"))));
                Assert.Contains("<result class=\"map\" />", addIn.Result(type + "1"));
                // Null data differs from an unknown id and fails with its own message.
                addIn.Run("rd", type + "2", AddIn.Command(type, null));
                Assert.Contains("Command data value must not be NULL.", addIn.Result(type + "2"));
            }
        }
    }

    [Fact]
    public void SyncAppointmentsAddsUpdatesAndDeletes()
    {
        using (AddIn addIn = new AddIn())
        {
            addIn.Login("sy");
            addIn.Run("sy", "sy1", AddIn.Command("CREATE_JXO_APPOINTMENT", Data(Appointment("sy-old", D(6, 1, 8), D(6, 1, 9), "Old"))));
            addIn.Run("sy", "sy2", AddIn.Command("CREATE_JXO_APPOINTMENT", Data(Appointment("sy-gone", D(6, 2, 8), D(6, 2, 9), "Gone"))));
            // The store id of the appointment to delete is read back first, because the toDelete
            // entry carries both id and externalId.
            string gone = IdOf(Read(addIn, "sy", "GET_JXO_APPOINTMENT_SET", "sy3", "sy-gone"));

            // One SYNC_APPOINTMENTS both updates the existing sy-old by external id, creates
            // sy-new and deletes sy-gone.
            addIn.Run("sy", "sy4", AddIn.Command("SYNC_APPOINTMENTS", AddIn.Map(
                "createOrUpdate", List(Appointment("sy-old", D(6, 1, 12), D(6, 1, 13), "Moved"), Appointment("sy-new", D(6, 3, 8), D(6, 3, 9), "New")),
                "toDelete", List("<de.c1.valrelio.jxo.appointment.AppointmentDocumentImpl><id>" + gone + "</id><externalId>sy-gone</externalId></de.c1.valrelio.jxo.appointment.AppointmentDocumentImpl>"))));
            Assert.Contains("<result class=\"string\">success</result>", addIn.Result("sy4"));

            string read = Read(addIn, "sy", "GET_JXO_APPOINTMENT_SET", "sy5", "sy-old", "sy-new", "sy-gone");
            Assert.Contains("<start>" + D(6, 1, 12) + "</start>", read);
            Assert.Contains("<subject>Moved</subject>", read);
            Assert.Contains("<subject>New</subject>", read);
            // The deleted appointment must not appear at all in the answer, not even as an empty
            // entry.
            Assert.DoesNotContain("sy-gone", read);

            // An empty map fails like missing data, with the message naming both cases.
            addIn.Run("sy", "sy6", AddIn.Command("SYNC_APPOINTMENTS", "<commandData class=\"map\"></commandData>"));
            Assert.Contains("Command data value must not be NULL or EMPTY.", addIn.Result("sy6"));
        }
    }

    [Fact]
    public void SyncTasksAddsUpdatesAndDeletes()
    {
        using (AddIn addIn = new AddIn())
        {
            addIn.Login("sk");
            addIn.Run("sk", "sk1", AddIn.Command("CREATE_JXO_TASK", Data(Task("sk-old", "Old", D(7, 1, 0), 0))));
            addIn.Run("sk", "sk2", AddIn.Command("CREATE_JXO_TASK", Data(Task("sk-gone", "Gone", D(7, 2, 0), 1))));
            // As with appointments, the task to delete is named by its store id taken from a read.
            string gone = IdOf(Read(addIn, "sk", "GET_JXO_TASK_SET", "sk3", "sk-gone"));

            addIn.Run("sk", "sk4", AddIn.Command("SYNC_TASKS", AddIn.Map(
                "createOrUpdate", List(Task("sk-old", "Updated", D(7, 5, 0), 2), Task("sk-new", "New", D(7, 6, 0), 0)),
                "toDelete", List("<de.c1.valrelio.jxo.task.TaskDocumentImpl><id>" + gone + "</id><externalId>sk-gone</externalId></de.c1.valrelio.jxo.task.TaskDocumentImpl>"))));
            Assert.Contains("<result class=\"string\">success</result>", addIn.Result("sk4"));

            string read = Read(addIn, "sk", "GET_JXO_TASK_SET", "sk5", "sk-old", "sk-new", "sk-gone");
            Assert.Contains("<subject>Updated</subject>", read);
            Assert.Contains("<dueDate>" + D(7, 5, 0) + "</dueDate>", read);
            Assert.Contains("<subject>New</subject>", read);
            Assert.DoesNotContain("sk-gone", read);

            // Null data fails here, while DELETE_JXO_TASKS_BY_IDS answers success for it.
            addIn.Run("sk", "sk6", AddIn.Command("SYNC_TASKS", null));
            Assert.Contains("Command data value must not be NULL or EMPTY.", addIn.Result("sk6"));
        }
    }

    [Fact]
    public void DeleteAppointmentsRemovesWholeAppointmentsOrSingleOccurrences()
    {
        using (AddIn addIn = new AddIn())
        {
            addIn.Login("da");
            addIn.Run("da", "da1", AddIn.Command("CREATE_JXO_APPOINTMENT", Data(Appointment("da-one", D(8, 1, 8), D(8, 1, 9), "One"))));
            addIn.Run("da", "da2", AddIn.Command("CREATE_JXO_APPOINTMENT", Data(Appointment("da-daily", D(8, 4, 9), D(8, 4, 10), "Daily",
                "<recurrence>true</recurrence><recurrenceType>0</recurrenceType><recurrenceStart>" + D(8, 4, 0) + "</recurrenceStart><recurrenceEnd>" + D(8, 8, 0) + "</recurrenceEnd>"))));

            // An entry with no value deletes the whole appointment; a list of date strings deletes
            // only those occurrences of the series, here the one at 9:00 on the sixth.
            addIn.Run("da", "da3", AddIn.Command("DELTE_JXO_APPOINTMENTS_BY_IDS", AddIn.Map("da-one", "", "da-daily", List("<string>" + D(8, 6, 9) + "</string>"))));
            Assert.Contains("<result class=\"string\">success</result>", addIn.Result("da3"));

            string read = Read(addIn, "da", "GET_JXO_APPOINTMENT_SET", "da4", "da-one", "da-daily");
            Assert.DoesNotContain("da-one", read);
            Assert.Contains("<subject>Daily</subject>", read);
            // The deleted occurrence comes back as a recurrence exception keyed by its date and
            // marked deleted.
            Assert.Contains("<key>" + D(8, 6, 9) + "</key>", read);
            Assert.Contains("<deleted>true</deleted>", read);

            addIn.Run("da", "da5", AddIn.Command("DELTE_JXO_APPOINTMENTS_BY_IDS", null));
            Assert.Contains("Command data value must not be NULL or EMPTY.", addIn.Result("da5"));
        }
    }

    [Fact]
    public void DeleteTasksByIdSetRemovesTheTasksAndSkipsUnknownIds()
    {
        using (AddIn addIn = new AddIn())
        {
            addIn.Login("dt");
            addIn.Run("dt", "dt1", AddIn.Command("CREATE_JXO_TASK", Data(Task("dt-a", "A", D(9, 1, 0), 1))));
            addIn.Run("dt", "dt2", AddIn.Command("CREATE_JXO_TASK", Data(Task("dt-b", "B", D(9, 2, 0), 1))));
            // An id not in the store is skipped, and the command still reports success for the
            // rest.
            addIn.Run("dt", "dt3", AddIn.Command("DELETE_JXO_TASKS_BY_IDS", Strings("dt-a", "dt-unknown")));
            Assert.Contains("<result class=\"string\">success</result>", addIn.Result("dt3"));
            string read = Read(addIn, "dt", "GET_JXO_TASK_SET", "dt4", "dt-a", "dt-b");
            Assert.DoesNotContain("dt-a", read);
            Assert.Contains("dt-b", read);

            // Without data the code deletes nothing and still answers success.
            addIn.Run("dt", "dt5", AddIn.Command("DELETE_JXO_TASKS_BY_IDS", null));
            Assert.Contains("<state>COMPLETED</state>", addIn.Result("dt5"));
            Assert.Contains("dt-b", Read(addIn, "dt", "GET_JXO_TASK_SET", "dt6", "dt-b"));
        }
    }

    [Fact]
    public void AppointmentAndTaskSetsCreateUpdateAndDeleteOrDelete()
    {
        using (AddIn addIn = new AddIn())
        {
            addIn.Login("at");
            // CREATE_APPOINTMENT_AND_TASK_SET: one add-or-update map; answers the saved items' entry ids.
            addIn.Run("at", "create", AddIn.Command("CREATE_APPOINTMENT_AND_TASK_SET", AddIn.Map(AppointmentKey, List(Appointment("at-a", D(11, 1, 8), D(11, 1, 9), "Set A")),
                TaskKey, List(Task("at-t", "Set T", D(11, 2, 0), 2), Task("at-u", "Set U", D(11, 3, 0), 1)))));
            // The result is kept before the reads below, since each later read writes its own job
            // file.
            string result = addIn.Result("create");
            string appointment = Read(addIn, "at", "GET_JXO_APPOINTMENT_SET", "at1", "at-a");
            string task = Read(addIn, "at", "GET_JXO_TASK_SET", "at2", "at-t");
            Assert.Contains("<subject>Set A</subject>", appointment);
            Assert.Contains("<priority>2</priority>", task);
            // The create answer lists the store ids of the saved items, the same values that later
            // reads give as id.
            Assert.Contains("<string>" + IdOf(appointment) + "</string>", result);
            Assert.Contains("<string>" + IdOf(task) + "</string>", result);

            // UPD_DEL_APPOINTMENT_AND_TASK_SET: a list of two maps, the first saved, the second deleted.
            string save = InnerMap(AddIn.Map(AppointmentKey, List(Appointment("at-a", D(11, 1, 8), D(11, 1, 10), "Set A2"))), "map");
            // A delete map lists tasks by external id as plain strings.
            string delete = InnerMap(AddIn.Map(TaskKey, List("<string>at-t</string>")), "map");
            addIn.Run("at", "upddel", AddIn.Command("UPD_DEL_APPOINTMENT_AND_TASK_SET", "<commandData class=\"list\">" + save + delete + "</commandData>"));
            result = addIn.Result("upddel");
            // The delete part is answered with the external ids given, while the save part is
            // answered with store ids.
            Assert.Contains("<string>at-t</string>", result);
            appointment = Read(addIn, "at", "GET_JXO_APPOINTMENT_SET", "at3", "at-a");
            Assert.Contains("<subject>Set A2</subject>", appointment);
            Assert.Contains("<string>" + IdOf(appointment) + "</string>", result);
            // A task read after deletion gives an empty map, like an id never saved.
            Assert.Contains("<result class=\"map\" />", Read(addIn, "at", "GET_JXO_TASK_SET", "at4", "at-t"));

            // DELETE_APPOINTMENT_AND_TASK_SET: one delete map; answers the external ids given.
            Assert.Equal("setTimeout('delayedClickJxoAction()',800);", addIn.Run("at", "del", AddIn.Command("DELETE_APPOINTMENT_AND_TASK_SET",
                AddIn.Map(AppointmentKey, InnerMap(AddIn.Map("at-a", "")), TaskKey, List("<string>at-u</string>")))));
            // Carriage returns are removed so the indented fragments below match on any
            // line-ending setting.
            result = addIn.Result("del").Replace("\r", "");
            // An inner map of appointments answers its keys, here at-a, as a list under the
            // appointment key.
            Assert.Contains(AppointmentKey + "</mapEntryKey>\n      <mapEntryValue class=\"list\">\n        <string>at-a</string>", result);
            Assert.Contains(TaskKey + "</mapEntryKey>\n      <mapEntryValue class=\"list\">\n        <string>at-u</string>", result);
            Assert.Contains("<result class=\"map\" />", Read(addIn, "at", "GET_JXO_APPOINTMENT_SET", "at5", "at-a"));
            Assert.Contains("<result class=\"map\" />", Read(addIn, "at", "GET_JXO_TASK_SET", "at6", "at-u"));

            addIn.Run("at", "empty", AddIn.Command("DELETE_APPOINTMENT_AND_TASK_SET", null));
            // Null data fails with the NULL-only message, not the NULL or EMPTY one.
            Assert.Contains("Command data value must not be NULL.", addIn.Result("empty"));
        }
    }

    [Fact]
    public void ShowCalendarSelectsTheCalendarInAnExplorer()
    {
        using (AddIn addIn = new AddIn())
        {
            addIn.Login("sc");
            // SHOW_GROUPWARE_CALENDAR needs no data and still answers success.
            addIn.Run("sc", "sc1", AddIn.Command("SHOW_GROUPWARE_CALENDAR", null));
            Assert.Contains("<result class=\"string\">success</result>", addIn.Result("sc1"));
            // Checks the folder shown by the explorer activated most recently, which must be named
            // Calendar.
            Assert.Equal("Calendar", Microsoft.Office.Interop.Outlook.Explorer.LastActivated.CurrentFolder.Name);
        }
    }
}
