/*
 * Turns a command type into a new processor instance. It looks up a fully qualified class name in
 * a fixed table and creates that class by reflection from the assembly named InternalClasses. The
 * table is built when the class is first used and afterwards only read, by Get.
 * CreateSerialDocumentsCommandProcessor calls Get for the email and letter types to run those
 * processors inside its own. Each Get call returns a fresh object.
 */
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

        /// <summary>
        /// Values are class names resolved at runtime, so a misspelt or moved class still compiles
        /// and fails only when its command arrives; a repeated key would make the initializer throw
        /// and break every Get. Several types share one processor: three contact queries, both mail
        /// queries, the create, delete and update-delete set commands, and new and loaded text
        /// documents each map to one class, so that class must branch on cmd.getType() if those
        /// types need different handling.
        /// </summary>
        private static IDictionary<de.c1.valrelio.gwc.common.mapped.Type, string> mappedProcessors = new Dictionary<de.c1.valrelio.gwc.common.mapped.Type, string>
        {
            { de.c1.valrelio.gwc.common.mapped.Type.CLIENT_LOGIN, "eu.valrelio.vxo.Communication.CommandProcessor.LoginCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.CLIENT_LOGOUT, "eu.valrelio.vxo.Communication.CommandProcessor.LogoutCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.SHOW_GROUPWARE_CALENDAR, "eu.valrelio.vxo.Communication.CommandProcessor.ShowCalendarCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.CREATE_APPOINTMENT_AND_TASK_SET, "eu.valrelio.vxo.Communication.CommandProcessor.SyncAppointmentsAndTasksCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.CREATE_JXO_APPOINTMENT, "eu.valrelio.vxo.Communication.CommandProcessor.StoreAppointmentCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.CREATE_JXO_CONTACT, "eu.valrelio.vxo.Communication.CommandProcessor.StoreContactCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.CREATE_JXO_CONTACT_SET, "eu.valrelio.vxo.Communication.CommandProcessor.StoreContactsCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.CREATE_JXO_TASK, "eu.valrelio.vxo.Communication.CommandProcessor.StoreTaskCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.CREATE_SERIAL_EMAIL, "eu.valrelio.vxo.Communication.CommandProcessor.CreateSerialEmailCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.CREATE_SERIAL_LETTER, "eu.valrelio.vxo.Communication.CommandProcessor.CreateSerialLetterCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.DELETE_APPOINTMENT_AND_TASK_SET, "eu.valrelio.vxo.Communication.CommandProcessor.SyncAppointmentsAndTasksCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.DELTE_JXO_APPOINTMENTS_BY_IDS, "eu.valrelio.vxo.Communication.CommandProcessor.DeleteAppointmentsCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.DELETE_JXO_TASKS_BY_IDS, "eu.valrelio.vxo.Communication.CommandProcessor.DeleteTasksByIdSetCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.GET_NON_PRIVATE_CONTACTS, "eu.valrelio.vxo.Communication.CommandProcessor.GetContactsCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.GET_EMAILS, "eu.valrelio.vxo.Communication.CommandProcessor.GetMailsCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.GET_JXO_APPOINTMENT_SET, "eu.valrelio.vxo.Communication.CommandProcessor.GetAppointmentsByExternalIdSetCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.GET_JXO_TASK_SET, "eu.valrelio.vxo.Communication.CommandProcessor.GetTasksByExternalIdSetCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.GET_MAILFILE_IDS_BY_APP_IDS, "eu.valrelio.vxo.Communication.CommandProcessor.GetMailFileIdsByAppIdSetCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.GET_MAILFILE_IDS_BY_EXT_IDS, "eu.valrelio.vxo.Communication.CommandProcessor.GetMailFileIdsByExtIdSetCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.GET_PRIVATE_CONTACTS, "eu.valrelio.vxo.Communication.CommandProcessor.GetContactsCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.GET_TEXT_DOCUMENT_BY_FILENAME, "eu.valrelio.vxo.Communication.CommandProcessor.GetTextDocumentByFilenameCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.GET_TEXT_DOCUMENTS_BY_FILENAMES, "eu.valrelio.vxo.Communication.CommandProcessor.GetTextDocumentsByFilenamesCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.GET_UNREAD_EMAILS, "eu.valrelio.vxo.Communication.CommandProcessor.GetMailsCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.GET_MAILS_BY_ID_SET_WITH_MSGFILE, "eu.valrelio.vxo.Communication.CommandProcessor.GetMailsByExternalIdSetWithFileCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.GET_ALL_CONTACTS, "eu.valrelio.vxo.Communication.CommandProcessor.GetContactsCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.MARK_CONTACTS_UNIMPORTED, "eu.valrelio.vxo.Communication.CommandProcessor.MarkContactsUnimportedCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.SHOW_MAIL_DOCUMENT, "eu.valrelio.vxo.Communication.CommandProcessor.ShowMailDocumentCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.SHOW_NEW_TEXT_DOCUMENT, "eu.valrelio.vxo.Communication.CommandProcessor.ShowTextDocumentCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.SHOW_LOADED_TEXT_DOCUMENT, "eu.valrelio.vxo.Communication.CommandProcessor.ShowTextDocumentCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.SEND_CHANGE_NOTIFICATION_EMAILS, "eu.valrelio.vxo.Communication.CommandProcessor.SendChangeNotificationEmailsCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.SYNC_APPOINTMENTS, "eu.valrelio.vxo.Communication.CommandProcessor.SyncAppointmentsCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.SYNC_TASKS, "eu.valrelio.vxo.Communication.CommandProcessor.SyncTasksCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.UPD_DEL_APPOINTMENT_AND_TASK_SET, "eu.valrelio.vxo.Communication.CommandProcessor.SyncAppointmentsAndTasksCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.ACQUIRE_DOCUMENT, "eu.valrelio.vxo.Communication.CommandProcessor.ScanImageCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.CREATE_SERIAL_DOCUMENTS, "eu.valrelio.vxo.Communication.CommandProcessor.CreateSerialDocumentsCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.GET_DOCUMENTS_WITH_FILES, "eu.valrelio.vxo.Communication.CommandProcessor.GetMailAndTextFilesCommandProcessor" },
            { de.c1.valrelio.gwc.common.mapped.Type.EMAIL_JXO_APPOINTMENT, "eu.valrelio.vxo.Communication.CommandProcessor.ShowMailWithAppointmentCommandProcessor" }
        };

        /// <summary>
        /// An unmapped type leaves mappedType null; the debug line then ends after the colon and
        /// CreateInstance throws ArgumentNullException. A name absent from the InternalClasses
        /// assembly throws TypeLoadException. A class not implementing ICommandProcessor fails the
        /// cast with InvalidCastException. Unwrap turns the returned ObjectHandle into the object.
        /// </summary>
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
