/*
 * String constants naming the mail-specific search properties: received and sent times, unread
 * state, sender, and the To, Cc and Bcc recipients.
 */
using eu.valrelio.vxo.Core.Search;

namespace eu.valrelio.vxo.Mail.Search
{
    public class MailSearchProperty : SearchProperty
    {
        public const string DATETIME_RECEIVED = "DATETIME_RECEIVED";
        public const string DATETIME_SENT = "DATETIME_SENT";
        public const string IS_UNREAD = "IS_UNREAD";
        public const string SENDER = "SENDER";
        public const string SEND_TO = "SEND_TO";
        public const string COPY_TO = "COPY_TO";
        public const string BLINDCOPY_TO = "BLINDCOPY_TO";
    }
}
