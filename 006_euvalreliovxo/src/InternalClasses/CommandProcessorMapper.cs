using System;
using System.Collections.Generic;

using eu.valrelio.vxo.Communication.CommandProcessor;

using log4net;
using log4net.Config;

using de.c1.valrelio.gwc.common.impl;
using de.c1.valrelio.gwc.common.mapped;
using eu.valrelio.vxo.InternalClasses;

namespace eu.valrelio.vxo.InternalClasses
{
    public class CommandProcessorMapper
    {
        static readonly ILog logger = LogManager.GetLogger( "Communication" );

        private static IDictionary<de.c1.valrelio.gwc.common.mapped.Type, string> mappedProcessors = new Dictionary<de.c1.valrelio.gwc.common.mapped.Type, string>
        {
            { de.c1.valrelio.gwc.common.mapped.Type.LOGIN, "eu.valrelio.vxo.Communication.CommandProcessor.LoginCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.LOGOUT, "eu.valrelio.vxo.Communication.CommandProcessor.LogoutCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.SHOW_CALENDAR, "eu.valrelio.vxo.Communication.CommandProcessor.ShowCalendarCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.READ_APPOINTMENTS_AND_TASKS, "eu.valrelio.vxo.Communication.CommandProcessor.SyncAppointmentsAndTasksCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.SAVE_APPOINTMENTS, "eu.valrelio.vxo.Communication.CommandProcessor.StoreAppointmentCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.SAVE_CONTACT, "eu.valrelio.vxo.Communication.CommandProcessor.StoreContactCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.SAVE_CONTACTS, "eu.valrelio.vxo.Communication.CommandProcessor.StoreContactsCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.SAVE_TASKS, "eu.valrelio.vxo.Communication.CommandProcessor.StoreTaskCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.CREATE_SERIAL_EMAILS, "eu.valrelio.vxo.Communication.CommandProcessor.CreateSerialEmailCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.CREATE_SERIAL_LETTERS, "eu.valrelio.vxo.Communication.CommandProcessor.CreateSerialLetterCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.READ_APPOINTMENTS_AND_TASKS_BY_EXTERNAL_ID_SET, "eu.valrelio.vxo.Communication.CommandProcessor.SyncAppointmentsAndTasksCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.DELETE_APPOINTMENTS_BY_EXTERNAL_ID_SET, "eu.valrelio.vxo.Communication.CommandProcessor.DeleteAppointmentsCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.DELETE_TASKS_BY_ID_SET, "eu.valrelio.vxo.Communication.CommandProcessor.DeleteTasksByIdSetCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.GET_CONTACTS_BY_ID_SET, "eu.valrelio.vxo.Communication.CommandProcessor.GetContactsCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.READ_MAIL, "eu.valrelio.vxo.Communication.CommandProcessor.GetMailsCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.READ_APPOINTMENTS_BY_EXTERNAL_ID_SET, "eu.valrelio.vxo.Communication.CommandProcessor.GetAppointmentsByExternalIdSetCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.READ_TASKS_BY_EXTERNAL_ID_SET, "eu.valrelio.vxo.Communication.CommandProcessor.GetTasksByExternalIdSetCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.READ_FILES_BY_APPOINTMENT_ID_SET, "eu.valrelio.vxo.Communication.CommandProcessor.GetMailFileIdsByAppIdSetCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.READ_FILES_BY_APPOINTMENT_EXTERNAL_ID_SET, "eu.valrelio.vxo.Communication.CommandProcessor.GetMailFileIdsByExtIdSetCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.READ_CONTACTS, "eu.valrelio.vxo.Communication.CommandProcessor.GetContactsCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.READ_TEXTDOCUMENT, "eu.valrelio.vxo.Communication.CommandProcessor.GetTextDocumentByFilenameCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.READ_TEXTDOCUMENTS, "eu.valrelio.vxo.Communication.CommandProcessor.GetTextDocumentsByFilenamesCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.SHOW_MAIL, "eu.valrelio.vxo.Communication.CommandProcessor.GetMailsCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.SHOW_MAIL_WITH_ATTACHMENTS, "eu.valrelio.vxo.Communication.CommandProcessor.GetMailsByExternalIdSetWithFileCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.GET_ALL_CONTACTS, "eu.valrelio.vxo.Communication.CommandProcessor.GetContactsCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.GET_NON_PRIVATE_CONTACTS, "eu.valrelio.vxo.Communication.CommandProcessor.GetContactsCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.GET_PRIVATE_CONTACTS, "eu.valrelio.vxo.Communication.CommandProcessor.GetContactsCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.GET_EMAILS, "eu.valrelio.vxo.Communication.CommandProcessor.GetMailsCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.GET_UNREAD_EMAILS, "eu.valrelio.vxo.Communication.CommandProcessor.GetMailsCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.MAP, "eu.valrelio.vxo.Communication.CommandProcessor.SyncAppointmentsAndTasksCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.MAP_MAP, "eu.valrelio.vxo.Communication.CommandProcessor.SyncAppointmentsAndTasksCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.SELECT_CONTACTS, "eu.valrelio.vxo.Communication.CommandProcessor.MarkContactsUnimportedCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.SHOW_MAIL_DOCUMENTS, "eu.valrelio.vxo.Communication.CommandProcessor.ShowMailDocumentCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.SHOW_TEXT_DOCUMENTS, "eu.valrelio.vxo.Communication.CommandProcessor.ShowTextDocumentCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.SEND_CHANGE_NOTIFICATION_EMAILS, "eu.valrelio.vxo.Communication.CommandProcessor.SendChangeNotificationEmailsCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.SYNC_APPOINTMENTS, "eu.valrelio.vxo.Communication.CommandProcessor.SyncAppointmentsCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.SYNC_TASKS, "eu.valrelio.vxo.Communication.CommandProcessor.SyncTasksCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.SYNC_APPOINTMENTS_AND_TASKS, "eu.valrelio.vxo.Communication.CommandProcessor.SyncAppointmentsAndTasksCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.SCAN_IMAGE, "eu.valrelio.vxo.Communication.CommandProcessor.ScanImageCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.CREATE_SERIAL_DOCUMENTS, "eu.valrelio.vxo.Communication.CommandProcessor.CreateSerialDocumentsCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.READ_MAIL_AND_TEXT_FILES, "eu.valrelio.vxo.Communication.CommandProcessor.GetMailAndTextFilesCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.SHOW_MAIL_WITH_APPOINTMENT, "eu.valrelio.vxo.Communication.CommandProcessor.ShowMailWithAppointmentCommandProcessor" }
        };

        public static ICommandProcessor Get(de.c1.valrelio.gwc.common.mapped.Type commandType)
        {
            string mappedType = null;
            mappedProcessors.TryGetValue( commandType, out mappedType );
            if ( logger.IsDebugEnabled )
            {
                logger.Debug( "Using processor: " + mappedType );
            }
            return (ICommandProcessor)Activator.CreateInstance( "InternalClasses", mappedType ).Unwrap();
        }
    }
}
