/*
 * Mail message built on ATMCDocumentImpl: recipient lists, sender, subject, body, priority, sent
 * and received times, read and sent flags, message id, attachment names, and template, data-source
 * and serial-mail settings. Most accessors store and return values unchanged. The body goes
 * through a CommonUtils conversion on both set and get, and the two timestamps are kept as strings
 * with nullable DateTime accessors. No Equals override is added, so none of these fields affects
 * equality.
 */
namespace de.c1.valrelio.jxo.mail
{
    using System;
    using ATMCDocumentImpl = de.c1.valrelio.jxo.core.ATMCDocumentImpl;
    using DataGrid = de.c1.valrelio.jxo.core.dataproc.DataGrid;
    using CommonUtils = eu.valrelio.vxo.Common.CommonUtils;
    using DateTimeUtils = eu.valrelio.vxo.utils.DateTimeUtils;

    public class MailDocumentImpl : ATMCDocumentImpl, MailDocument
    {
        /// <summary>
        /// The recipient arrays are kept by reference. The setter stores the caller's array and the
        /// getter hands back that same array, so changing its elements elsewhere changes this
        /// message.
        /// </summary>
        private string[] recipientsTo;
        private string[] recipientsCc;
        private string[] recipientsBcc;
        private string[] recipientsOriginator;
        /// <summary>
        /// priority starts at -1 before any setter runs, which sets an unset priority apart from an
        /// explicit 0.
        /// </summary>
        private int priority = -1;
        private string sender;
        private string subject;
        private string body;
        private string dateTimeReceived;
        private bool unread;
        private bool sent;
        private string dateTimeSent;
        private string messageId;
        private string[] attachmentNames;
        // new attributes
        private bool withSignature = true;
        private string templateFilename;
        private DataGrid dataSource;
        private SerialEmailMethod serialEmailMethod;

        public string[] getRecipientsTo()
        {

            return recipientsTo;
        }

        public void setRecipientsTo(string[] recipientsTo)
        {
            this.recipientsTo = recipientsTo;
        }

        public string[] getRecipientsCc()
        {

            return recipientsCc;
        }

        public void setRecipientsCc(string[] recipientsCc)
        {
            this.recipientsCc = recipientsCc;
        }

        public string[] getRecipientsBcc()
        {

            return recipientsBcc;
        }

        public void setRecipientsBcc(string[] recipientsBcc)
        {
            this.recipientsBcc = recipientsBcc;
        }

        public string[] getRecipientsOriginator()
        {

            return recipientsOriginator;
        }

        public void setRecipientsOriginator(string[] recipientsOriginator)
        {
            this.recipientsOriginator = recipientsOriginator;
        }

        /// <summary>
        /// returns the plainbody of this Mail-Message
        /// </summary>
        public string getBody()
        {
            // The field holds the converted form that setBody produced, so this runs
            // CommonUtils.FromBase64String to give back the text originally passed in. A body that
            // was never set reaches that call as null.
            return CommonUtils.FromBase64String(this.body);
        }

        /// <summary>
        /// sets the plainbody of this Mail-Message
        /// </summary>
        public void setBody(string body)
        {
            // Converts on the way in, so the field never holds the plain text; code that reads the
            // field directly sees the converted form.
            this.body = CommonUtils.ToBase64String(body);
        }

        public int getPriority()
        {
            return this.priority;
        }

        public void setPriority(int priority)
        {
            this.priority = priority;
        }

        public string getSubject()
        {
            return this.subject;
        }

        public void setSubject(string subject)
        {
            this.subject = subject;
        }

        public string getSender()
        {
            return this.sender;
        }

        public void setSender(string sender)
        {
            this.sender = sender;
        }

        public DateTime? getDtDateTimeReceived()
        {
            // Unlike the task and contact date getters, this returns the nullable result as is, so
            // a null from DateTimeUtils.ToDateTime reaches the caller as null rather than as
            // DateTime.MinValue.
            return DateTimeUtils.ToDateTime(this.dateTimeReceived);
        }

        public void setDtDateTimeReceived(DateTime dtDateTimeReceived)
        {
            // Replaces the string form with the output of DateTimeUtils.ToString. The plain string
            // setter below skips that conversion and stores text exactly as given.
            this.dateTimeReceived = DateTimeUtils.ToString(dtDateTimeReceived);
        }

        public string getDateTimeReceived()
        {
            return this.dateTimeReceived;
        }

        public void setDateTimeReceived(string dateTimeReceived)
        {
            this.dateTimeReceived = dateTimeReceived;
        }

        public bool getUnread()
        {
            return this.unread;
        }

        public void setUnread(bool unread)
        {
            this.unread = unread;
        }

        public string getDateTimeSent()
        {
            return this.dateTimeSent;
        }

        public void setDateTimeSent(string dateTimeSent)
        {
            this.dateTimeSent = dateTimeSent;
        }

        public DateTime? getDtDateTimeSent()
        {
            return DateTimeUtils.ToDateTime(this.dateTimeSent);
        }

        public void setDtDateTimeSent(DateTime dateTimeSent)
        {
            this.dateTimeSent = DateTimeUtils.ToString(dateTimeSent);
        }

        /// <summary>
        /// Both the unread and the sent flags start false.
        /// </summary>
        public bool isSent()
        {
            return this.sent;
        }

        public void setSent(bool sent)
        {
            this.sent = sent;
        }

        /// <summary>
        /// withSignature starts true, so a new message is marked to carry a signature unless
        /// setWithSignature(false) is called.
        /// </summary>
        public bool getWithSignature()
        {
            return this.withSignature;
        }

        public void setWithSignature(bool withSignature)
        {
            this.withSignature = withSignature;
        }

        public string getMessageId()
        {
            return this.messageId;
        }

        public void setMessageId(string messageId)
        {
            this.messageId = messageId;
        }

        /// <summary>
        /// Stored by reference like the recipient arrays; a null array stays null.
        /// </summary>
        public void setAttachmentNames(string[] attachmentNames)
        {
            this.attachmentNames = attachmentNames;
        }

        public string[] getAttachmentNames()
        {
            return this.attachmentNames;
        }

        /// <summary>
        ///GETTERS and SETTERS for the NEW attributes of the MailDocument
        /// 
        /// (e.g.) templateFileName / dataSource
        /// </summary>
        public string getTemplateFilename()
        {
            return this.templateFilename;
        }

        public void setTemplateFilename(string templateFilename)
        {
            this.templateFilename = templateFilename;
        }

        public DataGrid getDataSource()
        {
            return this.dataSource;
        }

        public void setDataSource(DataGrid dataSource)
        {
            this.dataSource = dataSource;
        }

        public SerialEmailMethod getSerialEmailMethod()
        {
            return this.serialEmailMethod;
        }

        public void setSerialEmailMethod(SerialEmailMethod serialEmailMethod)
        {
            this.serialEmailMethod = serialEmailMethod;
        }
    }
}
