/*
 * Groups fixed values by area in nested classes. Most of them are string and integer constants.
 * BusyStatus is the only code: it maps Redemption busy states onto AppointmentBusyStatus. The
 * MessageID names are turned into message text with ToString, as when a cancelled scan dialog
 * throws CancellationException with SCAN_IMAGE_DIALOG_CANCELED.
 */
using de.c1.valrelio.jxo.appointment;
using System.Collections.Generic;

namespace eu.valrelio.vxo.Core
{
    public class Consts
    {
        public class Outlook
        {
            public const string ExternalIdName = "JxoID";
            public const string SMTPSenderAddressName = "JxoSMTPSenderAddress";
            /// <summary>
            /// A DateTime format string made of 17 digits, from the four-digit year down to
            /// milliseconds. The file extensions in this class have no leading dot.
            /// </summary>
            public const string StandardDocumentFilenamePattern = "yyyyMMddHHmmssfff";
            public const string StandardDocumentFilenameExtension = "msg";

            /// <summary>
            /// Names the same property as the integer tag below, written as a MAPI property-tag URL
            /// whose hexadecimal ending equals that integer.
            /// </summary>
            public const string FolderPidTagAttributeHidden = "http://schemas.microsoft.com/mapi/proptag/0x10F4000B";
            public const int FolderPropTagAttributeHidden = 0x10F4000B;
        }

        public class Mail
        {
            public const string MailAddressFieldName = "Email";
            public const string MailAddressCCFieldName = "EmailCC";
            public const string MailAddressBCCFieldName = "EmailBCC";

            public const string MailSubjectFieldName = "Thema";
        }

        public class Appointment
        {
            /// <summary>
            /// Recurrence kinds are coded 0 to 3, from daily to yearly.
            /// </summary>
            public const int RECURRENCE_TYPE_DAILY = 0;
            public const int RECURRENCE_TYPE_WEEKLY = 1;
            public const int RECURRENCE_TYPE_MONTHLY = 2;
            public const int RECURRENCE_TYPE_YEARLY = 3;

            /// <summary>
            /// Builds a new dictionary on every call, so a caller can change its copy without
            /// affecting other callers. Only four states are mapped. For any other rdoBusyStatus
            /// value, the indexer throws KeyNotFoundException and TryGetValue returns false.
            /// </summary>
            public static Dictionary<Redemption.rdoBusyStatus, AppointmentBusyStatus> BusyStatus()
            {
                return new Dictionary<Redemption.rdoBusyStatus, AppointmentBusyStatus>()
                {
                    { Redemption.rdoBusyStatus.olFree, AppointmentBusyStatus.FREE },
                    { Redemption.rdoBusyStatus.olTentative, AppointmentBusyStatus.TENTATIVE },
                    { Redemption.rdoBusyStatus.olBusy, AppointmentBusyStatus.BUSY },
                    { Redemption.rdoBusyStatus.olOutOfOffice, AppointmentBusyStatus.OOF }
                };
            }
        }

        public class Word
        {
            /// <summary>
            /// A comma-separated list with leading dots. The single extensions below have no dot.
            /// </summary>
            public const string AvailableDocumentFilenameExtensions = ".docx,.doc";
            public const string AvailableTemplateDocumentFilenameExtensions = ".dotx,.dot";
            public const string TemplateDocumentFilenameExtension = "dotx";
            public const string StandardDocumentFilenameExtension = "docx";
            public const string StandardDocumentContentType = "application/vnd.openxmlformats-officedocument.wordprocessingml.document";

            public const string FilePickerDialogTitle = "VENTA Outlook Add-In - Bitte wählen Sie eine Dokumentenvorlage aus ...";
            public const string FilePickerFilterDescription = "Vorlage-Dateien (*.dot,*.dotx)";
            /// <summary>
            /// Semicolon-separated wildcard patterns for the template picker, which differ in
            /// format from the comma lists above.
            /// </summary>
            public const string FilePickerFilterExtensions = "*.dot; *.dotx";
            /// <summary>
            /// These two strings tell a template that is picked from the file system apart from one
            /// that is downloaded.
            /// </summary>
            public const string FilePickerMethod_FileSystem = "FILE_SOURCE_FILESYSTEM";
            public const string FilePickerMethod_Download = "FILE_SOURCE_DOWNLOAD";
        }

        public class Text
        {
            /// <summary>
            /// The open modes start at 1, so 0 matches neither of them.
            /// </summary>
            public const int OPEN_AS_NEW_DOC = 1;
            public const int OPEN_AS_EXISTING_DOC = 2;
        }
        public class File
        {
            /// <summary>
            /// Has the same pattern as Outlook's document filenames. A scan passes it, together
            /// with an extension, to CommonUtils.FilenameForMSGFile to name its temporary files.
            /// </summary>
            public const string StandardFilenamePattern = "yyyyMMddHHmmssfff";
            public const string StandardPdfFilenameExtension = "pdf";
        }

        /// <summary>
        /// Members are numbered implicitly from 0 in declaration order. Inserting or reordering a
        /// member therefore changes the numeric value of every member after it, while the ToString
        /// names stay the same.
        /// </summary>
        public enum MessageID
        {
            HELPER_START_UP_ERROR,
            HELPER_SHUT_DOWN_ERROR,
            HELPER_START_UP_ERROR_INVALID_ENV,

            APPLICATION_START_ERROR,
            APPLICATION_CONNECTION_ERROR,
            APPLICATION_SET_VISIBILITY_ERROR,

            DOCUMENT_DELETE_ERROR,
            DOCUMENT_DISPLAY_ERROR,
            DOCUMENT_ISNEW_ERROR,
            DOCUMENT_SAVE_ERROR,
            DOCUMENT_LOADBYAPPID_ERROR,
            DOCUMENT_SERVICE_SEARCH_ERROR,
            DOCUMENT_SERVICE_SEARCH_IN_FOLDERS_WARN,
            DOCUMENT_SERVICE_SEARCH_DUBLICATE_EXTERNALID_WARN,
            DOCUMENT_SERVICE_SEARCH_TYPE_MISMATCH_WARN,

            DOCUMENT_SERVICE_SEARCH_FOLDERS_ERROR,
            DOCUMENT_SERVICE_SYNC_ERROR,
            DOCUMENT_SERVICE_SYNC_IN_FOLDERS_WARN,
            DOCUMENT_SERVICE_COLLECTION_LOAD_ERROR,

            TEXT_DOCUMENT_INVALID_DOCUMENT,
            TEXT_DOCUMENT_INVALID_TEMPLATE_FILE,
            TEXT_DOCUMENT_OPEN_AS_NEW_ERROR,
            TEXT_DOCUMENT_OPEN_AS_EXISTING_ERROR,
            TEXT_DOCUMENT_CREATE_SERIAL_LETTER_ERROR,
            TEXT_DOCUMENT_CREATE_SERIAL_MAIL_ERROR,

            CONTACT_DOCUMENT_SERVICE_VALUE_COPY_ITDO_ERROR,

            APPOINTMENT_DOCUMENT_SAVE_ERROR,
            APPOINTMENT_DOCUMENT_PRIVATE_WARN,
            APPOINTMENT_DOCUMENT_COLLECTION_SAVE_ERROR,
            APPOINTMENT_DOCUMENT_COLLECTION_DELETE_ERROR,
            APPOINTMENT_DOCUMENT_DELETE_ERROR,
            APPOINTMENT_DOCUMENT_COLLECTION_PROCESS_ERROR,

            MAIL_DOCUMENT_SAVE_ERROR,
            MAIL_DOCUMENT_SEND_ERROR,
            MAIL_DOCUMENT_PRIVATE_WARN,
            MAIL_DOCUMENT_COLLECTION_PROCESS_ERROR,
            MAIL_DOCUMENT_DELETE_ERROR,

            TASK_DOCUMENT_SAVE_ERROR,
            TASK_DOCUMENT_PRIVATE_WARN,
            TASK_DOCUMENT_DELETE_ERROR,
            TASK_DOCUMENT_COLLECTION_PROCESS_ERROR,
            TASK_DOCUMENT_COLLECTION_DELETE_ERROR,

            TECH_METHOD_NOT_SUPPORTED,

            TEMPLATE_FILE_SELECTION_CANCELED,

            SCAN_IMAGE_DIALOG_CANCELED
        }
    }
}
