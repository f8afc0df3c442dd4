/*
 * Describes a mail message as an ATMCDocument: to, cc, bcc and originator recipient lists, body,
 * subject, priority, read and sent state, timestamps, attachment names, and a template filename
 * with a DataGrid data source and a SerialEmailMethod.
 */
using de.c1.valrelio.jxo.core;
using de.c1.valrelio.jxo.core.dataproc;
using de.c1.valrelio.jxo.mail;
using System;

namespace de.c1.valrelio.jxo.mail
{
    public interface MailDocument : ATMCDocument
    {
        void setRecipientsTo(string[] recipientTo);

        string[] getRecipientsTo();

        void setRecipientsCc(string[] recipientCc);

        string[] getRecipientsCc();

        void setRecipientsBcc(string[] recipientBcc);

        string[] getRecipientsBcc();

        void setRecipientsOriginator(string[] recipientOriginator);

        string[] getRecipientsOriginator();

        string getBody();

        void setBody(string body);

        int getPriority();

        void setPriority(int priority);

        string getSubject();

        void setSubject(string subject);

        /// <summary>
        /// Sender, sent state and message id have no setters here, so they are read-only through
        /// this interface.
        /// </summary>
        string getSender();

        /// <summary>
        /// Read back as nullable, but the setter takes a plain DateTime, so the value cannot be
        /// cleared through this interface.
        /// </summary>
        DateTime? getDtDateTimeReceived();

        void setDtDateTimeReceived(DateTime dtDateTimeReceived);

        bool getUnread();

        void setUnread(bool unread);

        bool isSent();

        DateTime? getDtDateTimeSent();

        void setDtDateTimeSent(DateTime dtDateTimeSent);

        /// <summary>
        /// Write-only: no getter for the signature flag is declared.
        /// </summary>
        void setWithSignature(bool withSignature);

        string getMessageId();

        void setAttachmentNames(string[] attachmentNames);

        string[] getAttachmentNames();

        string getTemplateFilename();

        void setTemplateFilename(string templateFilename);

        DataGrid getDataSource();

        void setDataSource(DataGrid dataSource);

        SerialEmailMethod getSerialEmailMethod();

        void setSerialEmailMethod(SerialEmailMethod serialEmailMethod);
    }
}
