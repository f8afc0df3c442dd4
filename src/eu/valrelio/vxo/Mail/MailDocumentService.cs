/*
 * Moves mail data between MailDocument objects and Outlook mail items (accessed as Redemption
 * RDOMail), sends mails, and builds serial mails from a data grid through a Word mail merge.
 * Writing runs send → putDocumentValuesIntoItem → putPlainDocumentValuesIntoItem, which fills the
 * recipients, subject, HTML body (optionally joined with the user's default Outlook signature),
 * importance, unread flag and attachments. Reading runs the other way in
 * putItemValuesIntoDocument. getHtmlSignatureFromOLConfig finds the signature name in the current
 * user's registry under the default profile and loads the matching .htm file. CreateSerialEmail
 * turns each data row into its own document, merges its body in one shared hidden Word instance,
 * then saves or sends it. Several methods cast the document to MailDocumentImpl, so they expect
 * that type.
 */
using de.c1.valrelio.jxo.core;
using de.c1.valrelio.jxo.core.dataproc;
using de.c1.valrelio.jxo.core.search;
using de.c1.valrelio.jxo.mail;
using eu.valrelio.vxo.Common;
using eu.valrelio.vxo.Core;
using eu.valrelio.vxo.Core.Search;
using eu.valrelio.vxo.Text;
using log4net;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Win32;
using Redemption;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using Application = Microsoft.Office.Interop.Outlook.Application;
using Exception = System.Exception;
using Object = System.Object;

namespace eu.valrelio.vxo.Mail
{
    public class MailDocumentService : AbstractDocumentService<MailDocument>
    {
        private static readonly ILog logger = LogManager.GetLogger("Mail");

        /// <summary>
        /// Major version strings compared with the major part of Outlook's version in
        /// getHtmlSignatureFromOLConfig: "12" selects the Office 2007 signature folder, and "15" or
        /// higher selects the per-version Office registry path.
        /// </summary>
        private static string OUTLOOK_VERSION_12 = "12";

        private static string OUTLOOK_VERSION_15 = "15";

        /// <summary>
        /// The numeric values match Outlook's recipient types. They are cast to int for AddEx when
        /// writing, and the item's recipient Type is cast back when reading, so they must not be
        /// renumbered.
        /// </summary>
        private enum MailRecipientType
        {
            ORIGINATOR = 0,
            TO = 1,
            CC = 2,
            BCC = 3
        }


        /// <summary>
        /// The default folders this service works with, returned as they are by
        /// getDefaultFolderType.
        /// </summary>
        private static readonly OlDefaultFolders[] DEFAULT_FOLDER_TYPE = new[] {
              OlDefaultFolders.olFolderInbox,
              OlDefaultFolders.olFolderSentMail,
              OlDefaultFolders.olFolderDrafts};

        public MailDocumentService()
        {
            // Maps each of the three default folders in DEFAULT_FOLDER_TYPE to the FolderType
            // value used for it.
            defaultFolderTypeMap = new Dictionary<OlDefaultFolders, FolderType?>(3)
                                       {
                                           {OlDefaultFolders.olFolderSentMail, FolderType.SENT_MAIL},
                                           {OlDefaultFolders.olFolderInbox, FolderType.INBOX},
                                           {OlDefaultFolders.olFolderDrafts, FolderType.DRAFTS},
                                       };
        }


        protected override string DefaultFolderType()
        {
            // Gives the enum member's name, "olFolderDrafts", as a string rather than its numeric
            // value.
            return rdoDefaultFolders.olFolderDrafts.ToString();
        }

        public string send(MailDocument mailDocument)
        {
            // Passes checkIsNew as true. CreateSerialEmail calls the two-argument overload with
            // false.
            return send(mailDocument, true);
        }


        /// <summary>
        /// Returns the document id. After a successful send this is the EntryID of the saved item.
        /// When the document is null or yields no item, the document's id is returned unchanged
        /// (null input makes getId throw). Every failure, including one from CheckExternalID, is
        /// logged and rethrown wrapped in a VxoException with MAIL_DOCUMENT_SEND_ERROR.
        /// </summary>
        public string send(MailDocument document, bool checkIsNew)
        {
            const string action = "Sending document ";
            if (logger.IsDebugEnabled)
            {
                logger.Debug(action + "...");
            }
            try
            {
                CheckExternalID(document);
                OutlookItem item = putDocumentValuesIntoItem(document, checkIsNew);

                if (item != null)
                {
                    // The document must be a MailDocumentImpl. Any other type causes an
                    // InvalidCastException, which surfaces as the wrapped send error.
                    var mailImpl = (MailDocumentImpl)document;
                    // The id is taken from the saved item before Send, as a submitted item can no
                    // longer be read. A caller reading the result gets this EntryID.
                    ((RDOMail)item.InnerObject).Save();
                    document.setId(item.EntryID);

                    //vor dem Senden falls vorhanden unter dem Speicherpfad speichern.
                    if (!String.IsNullOrEmpty(mailImpl.getFilename()))
                    {
                        ((MailItem)item.InnerObject).SaveAs(mailImpl.getFilename(), Type.Missing);
                        // When a file name is set, the item is first saved as a .msg file there,
                        // and the document's last-modified value becomes that file's write time as
                        // a Windows file time.
                        mailImpl.setLastModified(File.GetLastWriteTime(mailImpl.getFilename())
                                               .ToFileTime());
                    }

                    // Send is issued only after the id and the optional file copy are taken. The
                    // steps below only trigger delivery.
                    item.Send();

                    // Attaches to the running Outlook instance. If Outlook is not running,
                    // GetActiveObject throws, and the mail is submitted but the error is reported
                    // as a send failure.
                    var outlookApp = Marshal.GetActiveObject("Outlook.Application") as Application;
                    NameSpace outlookNs = outlookApp.GetNamespace("MAPI");
                    try
                    {
                        // Runs an immediate send/receive without a progress dialog, so the
                        // submitted mail leaves the outbox right away.
                        outlookNs.SendAndReceive(false);
                    }
                    finally
                    {
                        // Both COM references are released in finally, so they are freed even when
                        // SendAndReceive throws.
                        Marshal.ReleaseComObject(outlookNs);
                        Marshal.ReleaseComObject(outlookApp);
                    }

                    if (logger.IsDebugEnabled)
                    {
                        logger.Debug(action + "successful.");
                    }
                }
                else
                {
                    if (logger.IsWarnEnabled)
                    {
                        logger.Warn(action + "not possible. Document contains no data.");
                    }
                }
            }
            catch (Exception e)
            {
                logger.Error(action + "failed.", e);
                throw new VxoException(Consts.MessageID.MAIL_DOCUMENT_SEND_ERROR, e);
            }
            return document.getId();
        }

        protected override OutlookItem putDocumentValuesIntoItem(MailDocument document, bool checkIsNew)
        {
            // A null document yields no item, and send then only logs a warning.
            if (document == null)
            {
                return null;
            }
            if (logger.IsDebugEnabled)
            {
                logger.Debug("Putting document values into item...");
            }
            // The base class supplies either the existing item or a new one, depending on
            // checkIsNew. It is treated as an RDOMail from here on.
            var item = (RDOMail)getExistingOrNewItem(document, checkIsNew);
            return putPlainDocumentValuesIntoItem(document, new OutlookItem(item));
        }

        protected override OutlookItem putPlainDocumentValuesIntoItem(MailDocument document,
                                                                      OutlookItem outlookItem)
        {
            var mailItem = (RDOMail)outlookItem.InnerObject;
            // Shared fields are written by the base class before the mail-specific ones below.
            putBasicDocumentValuesIntoItem(document, new OutlookItem(mailItem));

            RDORecipients recipients = mailItem.Recipients;
            // Existing recipients are removed first, so writing a document again replaces the list
            // instead of appending duplicates. A document with no recipients leaves the item with
            // none.
            recipients.Clear();
            transferRecipients(recipients, document.getRecipientsTo(), MailRecipientType.TO);
            transferRecipients(recipients, document.getRecipientsCc(), MailRecipientType.CC);
            transferRecipients(recipients, document.getRecipientsBcc(), MailRecipientType.BCC);
            transferRecipients(recipients, document.getRecipientsOriginator(), MailRecipientType.ORIGINATOR);
            mailItem.Subject = document.getSubject();

            string jxoBodyContent = document.getBody();
            var mailImpl = (MailDocumentImpl)document;
            bool jxoWithSignature = mailImpl.getWithSignature();
            // The HTML body is touched only when the document has a body or asks for a signature.
            // Otherwise the item's current body is kept.
            if (jxoBodyContent != null || jxoWithSignature)
            {
                string htmlIgnoringEndBodyTagStr = "";
                if (jxoBodyContent != null)
                {
                    // Keeps everything before the first </body> (case-insensitive), so the
                    // signature can be placed inside the body. With no </body> tag, the whole text
                    // is kept.
                    htmlIgnoringEndBodyTagStr = new Regex("</body>", RegexOptions.IgnoreCase).Split(jxoBodyContent)[0];
                }
                //HTML ignoring the end of the body tag

                var htmlSignature = jxoWithSignature ? getHtmlSignatureFromOLConfig(mailItem.Session.OutlookVersion) : null;

                var bodySb = new StringBuilder();
                // Example: the body "<html><body>Hi</body>" becomes "<html><body>Hi", and the
                // signature "<head/><body lang=DE>\r\nSig</body></html>" contributes
                // "\r\nSig</body></html>". The result is "<html><body>Hi\r\nSig</body></html>",
                // closed by the signature's own tags.
                if (!String.IsNullOrEmpty(htmlIgnoringEndBodyTagStr) && htmlSignature != null)
                {
                    //insert message body first
                    bodySb.Append(htmlIgnoringEndBodyTagStr);

                    //append signature html PART: -----------------------------------------------------
                    string sigHtmlPart = new Regex("<body.*>", RegexOptions.IgnoreCase).Split(htmlSignature)[1];
                    // "<body.*>" is greedy and stops at a line break. Only text after the line
                    // holding the signature's body tag is used, so that tag must end its line and
                    // must exist, or index 1 is out of range.
                    bodySb.Append(sigHtmlPart);

                    mailItem.HTMLBody = bodySb.ToString();
                }
                else if (!String.IsNullOrEmpty(htmlIgnoringEndBodyTagStr))
                {
                    // Without a signature, the original body is used in full, including its
                    // closing tags.
                    bodySb.Append(jxoBodyContent);
                    mailItem.HTMLBody = bodySb.ToString();
                }
                else if (htmlSignature != null)
                {
                    // With no body text but a signature, the whole signature file becomes the
                    // body.
                    bodySb.Append(htmlSignature);
                    mailItem.HTMLBody = bodySb.ToString();
                }
            }

            SetImportance(new OutlookItem(mailItem), document.getPriority());
            // Unread is only ever set to true here. A document with unread false leaves the item's
            // flag as it was.
            if (document.getUnread())
            {
                mailItem.UnRead = document.getUnread();
            }

            string[] fileNames = document.getAttachmentNames();
            if (fileNames != null && fileNames.Length != 0)
            {
                foreach (string fileName in fileNames)
                {
                    // Attachment names must be paths to existing files. Missing files are skipped
                    // with a warning rather than failing the whole item.
                    if (File.Exists(fileName))
                    {
                        mailItem.Attachments.Add(fileName, Type.Missing, Type.Missing, Type.Missing);
                    }
                    else
                    {
                        if (logger.IsWarnEnabled)
                        {
                            logger.Warn("Attached file not found: " + fileName);
                        }
                    }
                }
            }
            return new OutlookItem(mailItem);
        }

        /// <summary>
        /// Transfers the values of a mail item into a mail document; with saveAsFile the mail is
        /// also saved as a .msg file in the temp folder and the document gets its name.
        /// </summary>
        protected override MailDocument putItemValuesIntoDocument(OutlookItem item, MailDocument document, bool saveAsFile)
        {
            if (logger.IsDebugEnabled)
            {
                logger.Debug("Putting item values into document...");
            }
            var mailImpl = (MailDocumentImpl)putBasicItemValuesIntoDocument(item, document);
            var mailItem = (RDOMail)item.InnerObject;

            // Addresses are grouped by recipient type. Redemption collections are 1-based, hence
            // the loop from 1 to Count.
            var recipients = new Dictionary<MailRecipientType, List<string>>();
            RDORecipients rdoRecipients = mailItem.Recipients;
            for (int i = 1; i <= rdoRecipients.Count; i++)
            {
                var recipient = rdoRecipients.Item(i);
                var type = (MailRecipientType)recipient.Type;
                if (!recipients.ContainsKey(type))
                {
                    recipients.Add(type, new List<string>());
                }
                recipients[type].Add(recipient.Address);
            }
            // Types with no recipients give null, not an empty array.
            mailImpl.setRecipientsTo(getRecipients(recipients, MailRecipientType.TO));
            mailImpl.setRecipientsCc(getRecipients(recipients, MailRecipientType.CC));
            mailImpl.setRecipientsBcc(getRecipients(recipients, MailRecipientType.BCC));
            mailImpl.setRecipientsOriginator(getRecipients(recipients, MailRecipientType.ORIGINATOR));

            mailImpl.setSubject(mailItem.Subject);
            // The HTML body is preferred, as the write direction writes HTML.
            mailImpl.setBody(!String.IsNullOrEmpty(mailItem.HTMLBody) ? mailItem.HTMLBody : mailItem.Body);
            mailImpl.setPriority(mailItem.Importance);
            mailImpl.setUnread(mailItem.UnRead);
            mailImpl.setSender(mailItem.SenderEmailAddress);
            mailImpl.setSent(mailItem.Sent);
            // A default DateTime means the item has no such time, for example a draft that was
            // never received or sent, so the document field is left unset.
            if (mailItem.ReceivedTime != default(DateTime))
            {
                mailImpl.setDtDateTimeReceived(mailItem.ReceivedTime);
            }
            if (mailItem.SentOn != default(DateTime))
            {
                mailImpl.setDtDateTimeSent(mailItem.SentOn);
            }

            // Only attachment file names are stored, not paths or contents. An item without
            // attachments leaves the document's names untouched.
            var attachments = mailItem.Attachments;
            if (attachments.Count > 0)
            {
                var attachmentNames = new string[attachments.Count];
                for (int i = 1; i <= attachments.Count; i++)
                {
                    attachmentNames[i - 1] = attachments.Item(i).FileName;
                }
                mailImpl.setAttachmentNames(attachmentNames);
            }

            if (saveAsFile)
            {
                string filename = CommonUtils.FilenameForMSGFile(Consts.Outlook.StandardDocumentFilenamePattern,
                                                                 Consts.Outlook.StandardDocumentFilenameExtension);
                if (logger.IsDebugEnabled)
                {
                    logger.Debug("Saving mail as file " + filename);
                }
                mailItem.SaveAs(filename, Type.Missing);
                mailImpl.setFilename(filename);
                // Records the saved file's write time as a Windows file time, the same way send
                // does.
                mailImpl.setLastModified(File.GetLastWriteTime(filename).ToFileTime());
            }
            return mailImpl;
        }

        private static string[] getRecipients(Dictionary<MailRecipientType, List<string>> recipients, MailRecipientType type)
        {
            List<string> list;
            // Returns null when no recipient of the type was collected.
            return recipients.TryGetValue(type, out list) ? list.ToArray() : null;
        }

        /// <summary>
        /// Example with appVersion: 14.0.4763.1002
        /// </summary>
        public string getHtmlSignatureFromOLConfig(string appVersion)
        {
            string major = "";
            // Example: "14.0.4763.1002" gives major "14". A version without a dot, or one starting
            // with a dot, leaves major empty.
            int dotIndex = appVersion.IndexOf(".");
            if (dotIndex > 0)
            {
                major = appVersion.Substring(0, dotIndex);
            }
            string profileSubKey = "9375CFF0413111d3B88A00104B2A6676";
            string REG_PROFILE_PATH_OLCF_15 = @"Software\Microsoft\Office\" + major + ".0\\Outlook\\Profiles";
            string REG_PROFILE_PATH_OLCF_UP_14 = @"Software\Microsoft\Windows NT\CurrentVersion\Windows Messaging Subsystem\Profiles";

            string regProfilePath = null;
            // Ordinal-looking but culture-based string comparison: major "16" selects the Office
            // path "Software\Microsoft\Office\16.0\Outlook\Profiles", while "14" or an empty major
            // selects the Windows Messaging Subsystem path.
            if (String.Compare(major, OUTLOOK_VERSION_15) >= 0)
            {
                regProfilePath = REG_PROFILE_PATH_OLCF_15;
            }
            else
            {
                regProfilePath = REG_PROFILE_PATH_OLCF_UP_14;
            }

            // Without a default profile name in the Redemption session, there is nothing to look
            // up, and no signature is returned.
            string defaultOLProfile = getRdoSession().Profiles.DefaultProfileName;
            if (defaultOLProfile == null)
            {
                return null;
            }
            if (logger.IsDebugEnabled)
            {
                logger.Debug("OLDefaultProfile: " + defaultOLProfile);
            }
            // Example: profile "Outlook" with major "16" gives
            // Office\16.0\Outlook\Profiles\Outlook followed by the fixed subkey.
            regProfilePath = String.Format(regProfilePath + "\\{0}\\" + profileSubKey, defaultOLProfile);
            if (logger.IsDebugEnabled)
            {
                logger.Debug("RegProfilePath: " + regProfilePath);
            }

            string defaultOLSignatureName = null;
            string[] keyNames;
            // A missing profile key ends the lookup with null instead of an exception.
            using (RegistryKey profileKey = Registry.CurrentUser.OpenSubKey(regProfilePath))
            {
                if (profileKey == null)
                {
                    return null; //OL not yet properly initialized
                }
                keyNames = profileKey.GetSubKeyNames();
                if (logger.IsDebugEnabled)
                {
                    logger.Debug("OLCF-Parts: " + String.Join(", ", keyNames));
                }
                profileKey.Close();
            }
            // The first subkey holding a "New Signature" value wins. If none has one, the name
            // stays null, Format inserts an empty string, the file looked up is ".htm", and
            // normally null is returned.
            foreach (string keyName in keyNames)
            {
                string regOLSigSubKeyPath = String.Format(regProfilePath + "\\{0}", keyName);
                using (RegistryKey subSubKey = Registry.CurrentUser.OpenSubKey(regOLSigSubKeyPath))
                {
                    if (subSubKey == null)
                    {
                        continue;
                    }
                    Object signatureValue = subSubKey.GetValue("New Signature");
                    if (signatureValue == null)
                    {
                        subSubKey.Close();
                        continue;
                    }
                    if (signatureValue is string)
                    {
                        defaultOLSignatureName = (string)signatureValue;
                    }
                    else //is byte[]
                    {
                        // The value can be stored as a string or as binary data, which CommonUtils
                        // converts to text.
                        defaultOLSignatureName = CommonUtils.ByteArrayToString((byte[])signatureValue);
                    }
                    subSubKey.Close();
                    break;
                }
            }
            if (logger.IsDebugEnabled)
            {
                logger.Debug("DefaultOLSignatureName: " + defaultOLSignatureName);
            }

            string SignaturesPath = @"Microsoft\Signatures\{0}.htm";
            string prefix = null;

            // Outlook 12 uses the localized application data folder under the user's home, either
            // the German "Anwendungsdaten" or "Application Data". For other Windows languages it
            // throws.
            if (major.CompareTo(OUTLOOK_VERSION_12) == 0) //Outlook 12: office 2007
            {
                String baseDir = CommonUtils.UserHomeDir();
                prefix = baseDir + "Anwendungsdaten";
                if (!Directory.Exists(prefix))
                {
                    if (Directory.Exists(baseDir + "Application Data"))
                    {
                        prefix = baseDir + "Application Data";
                    }
                    else
                    {
                        throw new VxoException("This language version of Windows is not supported");
                    }
                }
            }
            else //new Versions
            {
                prefix = CommonUtils.UserAppDataDir();
            }
            string htmlSignatureFilePath = String.Format(prefix + SignaturesPath, defaultOLSignatureName);
            if (!System.IO.File.Exists(htmlSignatureFilePath))
            {
                if (logger.IsDebugEnabled)
                {
                    logger.Debug("Signatur-HTML-Text not found. File " + htmlSignatureFilePath + " does not exist.");
                }
                return null; //OL not yet properly initialized
            }
            // Files without a byte-order mark are decoded with Encoding.Default.
            return System.IO.File.ReadAllText(htmlSignatureFilePath, Encoding.Default);
        }

        /// <summary>
        /// Adds each non-blank entry as an SMTP recipient, using the address as both display name
        /// and address. A null list adds nothing, and the same collection is returned. The logged
        /// count includes skipped blank entries.
        /// </summary>
        private RDORecipients transferRecipients(RDORecipients recipients, string[] recipientsList,
                                                 MailRecipientType recipientsType)
        {
            if (recipientsList != null)
            {
                foreach (string recipientItem in recipientsList)
                {
                    if (!String.IsNullOrWhiteSpace(recipientItem))
                    {
                        recipients.AddEx(recipientItem, recipientItem, "SMTP", (int)recipientsType);
                    }
                }

                if (logger.IsDebugEnabled)
                {
                    logger.Debug("Added " + recipientsList.Length + " recipients of type " + recipientsType);
                }
            }
            return recipients;
        }



        protected override OlDefaultFolders[] getDefaultFolderType()
        {
            return DEFAULT_FOLDER_TYPE;
        }

        protected override MailDocument loadDocument()
        {
            return new MailDocumentImpl();
        }

        protected override int getItemType()
        {
            // Reports the Outlook mail item type kept in OUTLOOK_ITEM_TYPE.
            return OUTLOOK_ITEM_TYPE;
        }

        #region serial E-mail

        /// <summary>
        /// Returns one document per row that was created successfully. With a single row, that
        /// row's error is thrown. With several rows, failing rows are logged and skipped, and an
        /// error is thrown only if none succeed. VxoException and CancellationException pass
        /// through unwrapped. Other errors are wrapped with TEXT_DOCUMENT_CREATE_SERIAL_MAIL_ERROR.
        /// </summary>
        public List<MailDocument> CreateSerialEmail(MailDocument mailDocument)
        {
            const string _action = "Die Erstellung der Serien-E-Mail(s) ";
            if (logger.IsDebugEnabled)
            {
                logger.Debug(_action + "...");
            }
            var result = new List<MailDocument>();
            WordApplication wordApplication = null;
            try
            {
                DataGrid dataSource = mailDocument.getDataSource();
                if (dataSource == null)
                {
                    String msg = "Die Datenquelle darf nicht NULL sein.";
                    logger.Error(msg);
                    throw new VxoException(msg);
                }

                string[] columnHeaders = dataSource.getColumnNames();

                if (columnHeaders == null)
                {
                    String msg = "Die Kopfzeilen der Datenquelle sind erforderlich.";
                    logger.Error(msg);
                    throw new VxoException(msg);
                }

                if (dataSource.getRowCount() <= 0)
                {
                    if (logger.IsWarnEnabled)
                    {
                        logger.Warn("Keine Datenzeilen in der Datenquelle vorhanden. Die Erstellung der Serien-E-Mail wird abgebrochen.");
                    }
                    // An empty data source returns an empty list without starting Word.
                    return result;
                }

                int toColumn = Array.IndexOf(columnHeaders, "Email");
                int ccColumn = Array.IndexOf(columnHeaders, "EmailCC");
                int bccColumn = Array.IndexOf(columnHeaders, "EmailBCC");
                int subjectColumn = Array.IndexOf(columnHeaders, "Thema");
                int externalIdColumn = Array.IndexOf(columnHeaders, "JxoID");

                // One hidden Word instance serves all rows and is released in finally, even after
                // a failure.
                wordApplication = TextDocumentService.getApplicationObject(wordApplication);
                TextDocumentService.SetVisible(wordApplication, false);

                // The template is validated once, and the result is stored back on the source
                // document, so each row's item copies the checked name.
                String templateFilename = TextDocumentService.validateTemplateFilename(mailDocument.getTemplateFilename());
                mailDocument.setTemplateFilename(templateFilename);

                foreach (string[] dataRow in dataSource.Rows())
                {
                    try
                    {
                        MailDocument item = new MailDocumentImpl();
                        item.setTemplateFilename(mailDocument.getTemplateFilename());
                        try
                        {
                            String recEmail = dataRow[toColumn];
                            if (!String.IsNullOrEmpty(recEmail))
                            {
                                item.setRecipientsTo(recEmail.Split(' '));
                            }
                            String recEmailCC = dataRow[ccColumn];
                            if (!String.IsNullOrEmpty(recEmailCC))
                            {
                                item.setRecipientsCc(recEmailCC.Split(' '));
                            }
                            String recEmailBCC = dataRow[bccColumn];
                            if (!String.IsNullOrEmpty(recEmailBCC))
                            {
                                item.setRecipientsBcc(recEmailBCC.Split(' '));
                            }
                            item.setSubject(dataRow[subjectColumn]);
                            item.setExternalId(dataRow[externalIdColumn]);
                            item.setAttachmentNames(mailDocument.getAttachmentNames());
                        }
                        catch (Exception e)
                        {
                            throw new VxoException("E-Mail Metainformationen sind ungültig. Mindestens email, emailCC, emailBCC, subject and externalId sind erforderlich.", e);
                        }

                        // A one-row grid with the same headers makes the merge produce only this
                        // row's letter.
                        var dataSourceRow = new DataGridImpl();
                        dataSourceRow.setColumnNames(columnHeaders);
                        dataSourceRow.addRow(dataRow);
                        item.setBody(createBody(wordApplication.Application, templateFilename, dataSourceRow));

                        var method = mailDocument.getSerialEmailMethod();
                        switch (method)
                        {
                            case SerialEmailMethod.SAVE:
                                // checkIsNew is false for both methods. For saving, the id
                                // returned by save is stored on the item; send sets the id itself.
                                item.setId(save(item, false));
                                break;
                            case SerialEmailMethod.SEND:
                                send(item, false);
                                break;
                            default:
                                {
                                    string msg = "Ungültige Prozess-Methode: " + method;
                                    logger.Error(msg);
                                    throw new VxoException(msg);
                                }
                        }
                        result.Add(item);
                    }
                    catch (Exception e)
                    {
                        // Example: with three rows where the second fails, two items are returned.
                        // If all three fail, the check after the loop throws.
                        if (dataSource.getRowCount() == 1)
                        {
                            throw e;
                        }
                        else if (logger.IsWarnEnabled)
                        {
                            logger.Warn("Die Erstellung der E-Mail zu einer Datenzeile schulg fehl. Verarbeite weitere Zeile.", e);
                        }
                    }
                }

                if (result.Count == 0)
                {
                    String msg = "Es konnte keine E-Mail aus " + dataSource.getRowCount() + " Datenzeilen erstellt werden.";
                    logger.Error(msg);
                    throw new VxoException(msg);
                }

                if (logger.IsDebugEnabled)
                {
                    logger.Debug(_action + "war erfolgreich.");
                }
            }
            catch (Exception e)
            {
                if (e is CancellationException || e is VxoException)
                {
                    throw e;
                }
                else
                {
                    string msg = _action + "schlug aufgrund des folgenden Fehlers fehl.";
                    logger.Error(msg, e);
                    throw new VxoException(Consts.MessageID.TEXT_DOCUMENT_CREATE_SERIAL_MAIL_ERROR, e);
                }
            }
            finally
            {
                TextDocumentService.releaseWordApplication(wordApplication);
            }
            return result;
        }

        /// <summary>
        /// Merges the template with the data row and returns the merged document as HTML.
        /// </summary>
        private string createBody(Microsoft.Office.Interop.Word.Application application, string templateFilename, DataGrid dataSourceRow)
        {
            TextDocumentService.ExecuteMailMerge(application, templateFilename, dataSourceRow);
            // The merge result is Word's active document; it is saved as HTML into a temp file.
            Microsoft.Office.Interop.Word.Document merged = application.ActiveDocument;
            // A GUID in the name keeps the temp files of successive merges apart.
            string htmlFilename = Path.GetTempPath() + "vxo_" + Guid.NewGuid().ToString() + ".htm";
            try
            {
                merged.SaveAs(htmlFilename, Microsoft.Office.Interop.Word.WdSaveFormat.wdFormatFilteredHTML);
                // Closing without saving keeps merged documents from piling up in the shared Word
                // instance across rows.
                merged.Close(Microsoft.Office.Interop.Word.WdSaveOptions.wdDoNotSaveChanges, Type.Missing, Type.Missing);
                return File.ReadAllText(htmlFilename, Encoding.Default);
            }
            finally
            {
                // The temp file is removed even if saving or reading failed.
                if (File.Exists(htmlFilename))
                {
                    File.Delete(htmlFilename);
                }
            }
        }

        #endregion serial E-mail
        /// <summary>
        /// Outlook mail item type returned by getItemType.
        /// </summary>
        private static int OUTLOOK_ITEM_TYPE = (int)OlItemType.olMailItem;
    }

}
