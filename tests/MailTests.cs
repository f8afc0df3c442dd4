/*
 * Runs the mail commands of the add-in from start to finish. Each test logs a session in through
 * AddIn and sends a command built from XML fragments by the small helpers. It then checks two
 * things: the script that Run returns at once, and the result XML fetched later by job id. Saved
 * and displayed mails are read back from RDOStore, and its Displayed list is read under
 * RDOStore.Sync. A random suffix from Unique goes into subjects, ids and file names so that runs
 * and tests do not see each other's items.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using eu.valrelio.vxo.Common;
using Microsoft.Win32;
using Redemption;
using Xunit;

public class MailTests
{
    /// <summary>
    /// Used as the class attribute of each mail document that the helpers build. The tests also use
    /// it, in angle brackets, as the separator when splitting a result into single mail documents.
    /// </summary>
    private const string MailClass = "de.c1.valrelio.jxo.mail.MailDocumentImpl";

    /// <summary>
    /// Takes the first ten hex digits of a new GUID, for example 3f2a9c01b7; the "N" format has no
    /// hyphens, so the suffix holds only letters and digits.
    /// </summary>
    private static string Unique()
    {
        return Guid.NewGuid().ToString("N").Substring(0, 10);
    }

    /// <summary>
    /// Encodes the text as UTF-8 and then as Base64, which is the form that the body element of a
    /// mail document carries.
    /// </summary>
    private static string B64(string text)
    {
        return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
    }

    /// <summary>
    /// Puts each item into its own string element in the order given, with no XML escaping, so
    /// items must not contain markup characters; calling it with no items gives an empty list
    /// value.
    /// </summary>
    private static string List(params string[] items)
    {
        return "<value class=\"list\">" + string.Concat(items.Select(i => "<string>" + i + "</string>")) + "</value>";
    }

    /// <summary>
    /// Wraps the given field elements in a value element of the mail class; the fields go in
    /// unescaped.
    /// </summary>
    private static string Mail(string fields)
    {
        return "<value class=\"" + MailClass + "\">" + fields + "</value>";
    }

    /// <summary>
    /// Shifts the local time by the given hours and formats it with its UTC offset, so -1 gives the
    /// time one hour ago. The invariant culture keeps the separators the same on every machine.
    /// </summary>
    private static string Date(double hours)
    {
        return "<value class=\"string\">" + DateTime.Now.AddHours(hours).ToString("yyyy-MM-dd HH:mm:ss zzz", CultureInfo.InvariantCulture) + "</value>";
    }

    /// <summary>A mail search of the last hour; more are further map entries.</summary>
    private static string Search(string type, params string[] more)
    {
        // The first four entries give a window from one hour ago to one hour ahead; any extra
        // entries must come in key and value pairs, because Map reads them the same way.
        return AddIn.Command(type, AddIn.Map(new[] { "startDate", Date(-1), "endDate", Date(1) }.Concat(more).ToArray()));
    }

    /// <summary>A new draft made by SHOW_MAIL_DOCUMENT; returns its entry id.</summary>
    private static string Draft(AddIn addIn, string session, string externalId, string subject, string fields = "")
    {
        // The command carries a fixed recipient, the subject, and an HTML body holding the
        // subject, Base64 encoded; the extra fields are added inside commandData. The job id is
        // "draft-" plus the externalId, so each draft needs its own externalId to have its own
        // result.
        addIn.Run(session, "draft-" + externalId, AddIn.Command("SHOW_MAIL_DOCUMENT", "<commandData class=\"" + MailClass + "\"><externalId>" + externalId
            + "</externalId><recipientsTo><string>dave@example.org</string></recipientsTo><subject>" + subject + "</subject><body>"
            + B64("<html><body>" + subject + "</body></html>") + "</body>" + fields + "</commandData>"));
        // Returns the text between the string result tag and the next '<' as the entry id; when
        // the command fails there is no such tag, and the [1] index throws, which fails the test.
        return addIn.Result("draft-" + externalId).Split(new[] { "<result class=\"string\">" }, StringSplitOptions.None)[1].Split('<')[0];
    }

    /// <summary>
    /// Runs the command, asserts that the result reports FAILURE, and returns the result so that
    /// the caller can check the message.
    /// </summary>
    private static string Error(AddIn addIn, string session, string jobId, string command)
    {
        addIn.Run(session, jobId, command);
        string result = addIn.Result(jobId);
        Assert.Contains("<state>FAILURE</state>", result);
        return result;
    }

    private static string Body(string mail)
    {
        // Decodes the first body element of a mail document from Base64 back to UTF-8 text; a mail
        // without a body element makes the [1] index throw.
        return Encoding.UTF8.GetString(Convert.FromBase64String(mail.Split(new[] { "<body>" }, StringSplitOptions.None)[1].Split('<')[0]));
    }

    /// <summary>The last displayed mail with the subject (tests of other classes display at the same time).</summary>
    private static RDOMail Shown(string subject, int times = 1)
    {
        // The count and the lookup run inside one lock, so no other thread can add a display
        // between them; Last then gives the newest display of that subject.
        lock (RDOStore.Sync)
        {
            Assert.Equal(times, RDOStore.Displayed.OfType<RDOMail>().Count(m => m.Subject == subject));
            return RDOStore.Displayed.OfType<RDOMail>().Last(m => m.Subject == subject);
        }
    }

    private static string FolderId(string login, string name)
    {
        // Finds the folderName element with this exact name in the login result and returns the
        // text of the first folderId after it; an unknown name makes the [1] index throw.
        return login.Split(new[] { "<folderName>" + name + "</folderName>" }, StringSplitOptions.None)[1].Split(new[] { "<folderId>" }, StringSplitOptions.None)[1].Split('<')[0];
    }

    /// <summary>
    /// Covers a new draft with flags and attachments, showing an existing entry again, and the
    /// default signature with and without withSignature.
    /// </summary>
    [Fact]
    public void ShowMailDocumentsSavesAndDisplaysANewMailOrDisplaysAnExistingOne()
    {
        using (AddIn addIn = new AddIn())
        {
            addIn.Login("m-show");
            string u = Unique();
            // Only the att- file exists in the files folder, while the draft names both it and a
            // missing- file.
            File.WriteAllText(Path.Combine(addIn.Folder, "files", "att-" + u + ".txt"), "attached");
            // A command without data still gets the delayed-click script at once; the failure
            // shows only in the result fetched afterwards.
            Assert.Equal("setTimeout('delayedClickShowMail()',500);", addIn.Run("m-show", "x", AddIn.Command("SHOW_MAIL_DOCUMENT", null)));
            Assert.Contains("<state>FAILURE</state>", addIn.Result("x"));
            string id = Draft(addIn, "m-show", "show-" + u, "Show " + u, "<unread>true</unread><priority>2</priority><attachmentNames><string>att-" + u
                + ".txt</string><string>missing-" + u + ".txt</string></attachmentNames>");
            RDOMail item = RDOStore.GetMessage(id);
            // The draft is saved in Drafts and keeps its unread flag; priority 2 shows up as
            // Importance 2.
            Assert.Equal("Drafts", item.Parent.Name);
            Assert.True(item.UnRead);
            Assert.Equal(2, item.Importance);
            Assert.Equal("dave@example.org", item.To);
            Assert.Equal("att-" + u + ".txt", item.Attachments.Item(1).FileName);
            // Count 1 shows that the missing attachment is skipped and the draft is still made,
            // because Draft found an id.
            Assert.Equal(1, item.Attachments.Count);
            Assert.Same(item, Shown("Show " + u));

            // Sending only the id of an existing entry returns that id and displays the same item
            // again, so Shown must now count two displays of the subject.
            addIn.Run("m-show", "again", AddIn.Command("SHOW_MAIL_DOCUMENT", "<commandData class=\"" + MailClass + "\"><id>" + id + "</id></commandData>"));
            Assert.Contains("<result class=\"string\">" + id + "</result>", addIn.Result("again"));
            Assert.Same(item, Shown("Show " + u, 2));

            // The user's default signature is added to a body unless the document asks for none.
            string profile = @"Software\Microsoft\Office\16.0\Outlook\Profiles\Outlook\9375CFF0413111d3B88A00104B2A6676";
            // The registry value under the 0001 subkey names the signature, and the .htm file of
            // that name in the Signatures folder holds its HTML; the finally block removes both
            // again.
            string signature = CommonUtils.UserAppDataDir() + @"Microsoft\Signatures\Venta-" + u + ".htm";
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(profile + @"\0001"))
            {
                key.SetValue("New Signature", "Venta-" + u);
            }
            // WriteAllText does not create missing directories, so the app-data directory is
            // created first.
            Directory.CreateDirectory(CommonUtils.UserAppDataDir());
            File.WriteAllText(signature, "<html>\n<body>\n<p>Regards " + u + "</p>\n</body>\n</html>\n");
            try
            {
                // The first draft gets the signature text in its HTML body; the second asks for
                // none with withSignature false and does not get it.
                Assert.Contains("Regards " + u, RDOStore.GetMessage(Draft(addIn, "m-show", "sig-" + u, "Signed " + u)).HTMLBody);
                Assert.DoesNotContain("Regards " + u, RDOStore.GetMessage(Draft(addIn, "m-show", "nosig-" + u, "Unsigned " + u, "<withSignature>false</withSignature>")).HTMLBody);
            }
            finally
            {
                // Passing false means DeleteSubKeyTree does not throw when the key is already
                // gone; deleting the profile path also removes the 0001 subkey.
                Registry.CurrentUser.DeleteSubKeyTree(profile, false);
                File.Delete(signature);
            }
        }
    }

    /// <summary>
    /// Without sender addresses, the searches return only unread mails whose time falls inside the
    /// date window.
    /// </summary>
    [Fact]
    public void WithoutSendersGetEmailsAndGetUnreadEmailsFindUnreadMailsOfTheWindowInTheGivenFolders()
    {
        using (AddIn addIn = new AddIn())
        {
            addIn.Login("m-read");
            string u = Unique();
            // Of the two drafts, only the first is unread.
            Draft(addIn, "m-read", "unread-" + u, "Unread " + u, "<unread>true</unread>");
            Draft(addIn, "m-read", "read-" + u, "Read " + u);

            // GET_EMAILS over the current window lists the unread draft with its subject and
            // externalId, and leaves out the read draft.
            Assert.Equal("setTimeout('delayedClick()',800);", addIn.Run("m-read", "all", Search("GET_EMAILS")));
            string all = addIn.Result("all");
            Assert.Contains("<subject>Unread " + u + "</subject>", all);
            Assert.Contains("<externalId>unread-" + u + "</externalId>", all);
            Assert.DoesNotContain("Read " + u + "<", all);
            // When the unread search is limited to Drafts it finds the draft; limited to Inbox it
            // does not.
            addIn.Run("m-read", "drafts", Search("GET_UNREAD_EMAILS", "folders", List("Drafts")));
            Assert.Contains("<subject>Unread " + u + "</subject>", addIn.Result("drafts"));
            addIn.Run("m-read", "inbox", Search("GET_UNREAD_EMAILS", "folders", List("Inbox")));
            Assert.DoesNotContain("Unread " + u, addIn.Result("inbox"));
            // A window from three to two hours ago leaves out mails made just now.
            addIn.Run("m-read", "earlier", AddIn.Command("GET_EMAILS", AddIn.Map("startDate", Date(-3), "endDate", Date(-2))));
            Assert.DoesNotContain("Unread " + u, addIn.Result("earlier"));

            // An unknown folder name fails the whole command, and missing command data fails with
            // its own message.
            Assert.Contains("Selected email folder(s) not found.", Error(addIn, "m-read", "nope", Search("GET_UNREAD_EMAILS", "folders", List("Nope"))));
            Assert.Contains("Command data value must not be NULL or EMPTY.", Error(addIn, "m-read", "empty", AddIn.Command("GET_EMAILS", null)));
        }
    }

    /// <summary>
    /// With sender addresses, GET_EMAILS also finds sent mail by its sender; the unread search
    /// returns the sent mail only after it has been marked unread.
    /// </summary>
    [Fact]
    public void GetEmailsSearchesSendersThroughTheMapiTableAndGetUnreadEmailsOnlyUnreadOnes()
    {
        using (AddIn addIn = new AddIn())
        {
            addIn.Login("m-get");
            string u = Unique();
            // The list holds recipient, subject and body; sending it puts a mail from the current
            // user into the sent items.
            addIn.Run("m-get", "send", AddIn.Command("SEND_CHANGE_NOTIFICATION_EMAILS", "<commandData class=\"list\"><string>bob@example.org</string><string>Moved "
                + u + "</string><string>body</string></commandData>"));
            Draft(addIn, "m-get", "unread-" + u, "Unread " + u, "<unread>true</unread>");
            // One address matches nobody; the other is the current user's own address.
            string senders = List("nobody@example.org", RDOStore.CurrentUserAddress);

            // The split gives one part per mail document, and First picks the part holding the
            // notification's subject; First throws if no part matches.
            addIn.Run("m-get", "get", Search("GET_EMAILS", "customerMailAddresses", senders));
            string sent = addIn.Result("get").Split(new[] { "<" + MailClass + ">" }, StringSplitOptions.None).First(m => m.Contains("Moved " + u));
            Assert.Contains("<sender>" + RDOStore.CurrentUserAddress + "</sender>", sent);
            Assert.Contains("<sent>true</sent>", sent);
            Assert.Contains("<string>bob@example.org</string>", sent);
            // The unread draft does not appear in the GET_EMAILS result for these senders.
            Assert.DoesNotContain("Unread " + u, addIn.Result("get"));
            // With only the unknown address, the sent mail is not found.
            addIn.Run("m-get", "other", Search("GET_EMAILS", "customerMailAddresses", List("nobody@example.org")));
            Assert.DoesNotContain("Moved " + u, addIn.Result("other"));
            // The unread search over Sent Items and Drafts completes, but the sent mail is read
            // and so is missing.
            addIn.Run("m-get", "unread", Search("GET_UNREAD_EMAILS", "customerMailAddresses", senders, "folders", List("Sent Items", "Drafts")));
            Assert.Contains("<state>COMPLETED</state>", addIn.Result("unread"));
            Assert.DoesNotContain("Moved " + u, addIn.Result("unread"));

            // the user marks the sent mail unread in Outlook
            RDOStore.GetDefaultFolder(5).Items.Cast<RDOMail>().Single(m => m.Subject == "Moved " + u).UnRead = true;
            // Once the mail is marked unread, the same sender search without a folder list finds
            // it; the unread draft is still missing.
            addIn.Run("m-get", "marked", Search("GET_UNREAD_EMAILS", "customerMailAddresses", senders));
            Assert.Contains("<subject>Moved " + u + "</subject>", addIn.Result("marked"));
            Assert.DoesNotContain("Unread " + u, addIn.Result("marked"));
        }
    }

    /// <summary>
    /// Notification mails are sent in groups of recipient, subject and HTML body.
    /// </summary>
    [Fact]
    public void SendChangeNotificationEmailsSendsTheFirstMailAndThenReportsTheSendError()
    {
        using (AddIn addIn = new AddIn())
        {
            addIn.Login("m-notify");
            string u = Unique();
            // The five strings are one full group (its body HTML-escaped inside the XML) followed
            // by a recipient and a subject without a body; the script comes back at once.
            Assert.Equal("setTimeout('delayedChangeNotificationClick()',500);", addIn.Run("m-notify", "notify", AddIn.Command("SEND_CHANGE_NOTIFICATION_EMAILS",
                "<commandData class=\"list\"><string>bob@example.org</string><string>First " + u + "</string><string>&lt;p&gt;moved&lt;/p&gt;</string><string>carol@example.org</string><string>Second "
                + u + "</string></commandData>")));
            // The result reports a send error, yet the first mail has been sent with its unescaped
            // body and its recipient, and no mail with the second subject exists in the store.
            Assert.Contains("<message>MAIL_DOCUMENT_SEND_ERROR</message>", addIn.Result("notify"));
            RDOMail sent = RDOStore.GetDefaultFolder(5).Items.Cast<RDOMail>().Single(m => m.Subject == "First " + u);
            Assert.Equal("<p>moved</p>", sent.HTMLBody);
            Assert.Equal("bob@example.org", sent.To);
            lock (RDOStore.Sync) Assert.DoesNotContain(RDOStore.Messages.Values, m => m.Subject == "Second " + u);
            // Null command data fails as well.
            Error(addIn, "m-notify", "empty", AddIn.Command("SEND_CHANGE_NOTIFICATION_EMAILS", null));
        }
    }

    /// <summary>
    /// A serial email merges one mail per data row from a downloaded template, then either saves it
    /// or sends it.
    /// </summary>
    [Fact]
    public void CreateSerialEmailsMergesOneMailARowAndSavesOrSendsIt()
    {
        using (AddIn addIn = new AddIn())
        {
            addIn.Login("m-serial");
            string u = Unique();
            // The template in the files folder has the merge fields Name and Order; the
            // FILE_SOURCE_DOWNLOAD prefix below refers to it by name.
            File.WriteAllText(Path.Combine(addIn.Folder, "files", "tpl-" + u + ".dotx"), "Dear {MERGEFIELD Name},\nyour order {MERGEFIELD Order} is ready.\n");
            // Builds CREATE_SERIAL_EMAIL for the given method; null rows leaves out the whole
            // dataSource. The columns Email, EmailCC, Thema and JxoID turn into recipients, Cc,
            // subject and externalId, and Name and Order fill the template.
            Func<string, string, string> serial = (method, rows) => AddIn.Command("CREATE_SERIAL_EMAIL", AddIn.Map("mailDocument", Mail("<templateFilename>FILE_SOURCE_DOWNLOAD|tpl-"
                + u + ".dotx</templateFilename>" + (rows == null ? "" : "<dataSource class=\"de.c1.valrelio.jxo.core.dataproc.DataGridImpl\"><rows>" + rows
                + "</rows><columns><string>Email</string><string>EmailCC</string><string>EmailBCC</string><string>Thema</string><string>JxoID</string><string>Name</string><string>Order</string></columns></dataSource>")
                + "<serialEmailMethod>" + method + "</serialEmailMethod>"), "showFirstMailDocument", "<value class=\"boolean\">true</value>"));
            // Each row has one cell per column in the same order; the empty cells leave Cc and Bcc
            // blank.
            string row1 = "<string-array><string>gina@example.org</string><string></string><string></string><string>A1 " + u + "</string><string>s1-" + u
                + "</string><string>Gina</string><string>A1</string></string-array>";
            // The first cell holds two To addresses separated by a space; the second cell holds
            // one Cc address.
            string row2 = "<string-array><string>hank@example.org ivy@example.org</string><string>cc@example.org</string><string></string><string>B2 " + u + "</string><string>s2-"
                + u + "</string><string>Hank</string><string>B2</string></string-array>";

            // SAVE answers at once with a script; the result is a set with one mail document per
            // row, in row order.
            Assert.Equal("setTimeout('delayedClickJxoAction()',800);", addIn.Run("m-serial", "save", serial("SAVE", row1 + row2)));
            string result = addIn.Result("save");
            Assert.Contains("<result class=\"set\">", result);
            string[] mails = result.Split(new[] { "<" + MailClass + ">" }, StringSplitOptions.None).Skip(1).ToArray();
            Assert.Equal(2, mails.Length);
            Assert.Contains("<externalId>s2-" + u + "</externalId>", mails[1]);
            // The two addresses become separate string entries in their original order, and the Cc
            // address comes after the recipientsCc tag.
            Assert.True(mails[1].IndexOf("<string>hank@example.org</string>") < mails[1].IndexOf("<string>ivy@example.org</string>"));
            Assert.Contains("<recipientsCc>", mails[1].Split(new[] { "<string>cc@example.org</string>" }, StringSplitOptions.None)[0]);
            // The body of the second mail has Hank and B2 merged into the template text.
            Assert.Contains("Dear Hank,", Body(mails[1]));
            Assert.Contains("your order B2 is ready.", Body(mails[1]));
            // The id of the first mail leads to a draft whose HTML body has the merged greeting as
            // a paragraph; because showFirstMailDocument is true, that draft is also the mail
            // displayed.
            RDOMail first = RDOStore.GetMessage(mails[0].Split(new[] { "<id>" }, StringSplitOptions.None)[1].Split('<')[0]);
            Assert.Equal("Drafts", first.Parent.Name);
            Assert.Contains("<p>Dear Gina,</p>", first.HTMLBody);
            Assert.Same(first, Shown("A1 " + u));

            // With SEND and a new externalId, the command reports a send error, yet the mail for
            // row one is found in default folder 5.
            Assert.Contains("<message>MAIL_DOCUMENT_SEND_ERROR</message>", Error(addIn, "m-serial", "send", serial("SEND", row1.Replace("s1-", "s3-"))));
            Assert.Contains(RDOStore.GetDefaultFolder(5).Items.Cast<RDOMail>(), m => m.Subject == "A1 " + u);
            // Without a dataSource, the command fails with the message about the missing data
            // source.
            Assert.Contains("Die Datenquelle darf nicht NULL sein.", Error(addIn, "m-serial", "nosource", serial("SAVE", null)));
        }
    }

    /// <summary>
    /// Looks up mails by externalId and uploads each one found as a file.
    /// </summary>
    [Fact]
    public void ShowMailWithAttachmentsUploadsTheMailsFoundByExternalId()
    {
        using (AddIn addIn = new AddIn())
        {
            addIn.Login("m-attach");
            string u = Unique();
            string id = Draft(addIn, "m-attach", "wa-" + u, "With " + u);
            // Only the wa- id exists; the result maps it to the draft's id.
            addIn.Run("m-attach", "files", AddIn.Command("GET_MAILS_BY_ID_SET_WITH_MSGFILE", AddIn.Map("externalIds", List("wa-" + u, "none-" + u))));
            string result = addIn.Result("files");
            Assert.Contains("<mapEntryKey class=\"string\">wa-" + u + "</mapEntryKey>", result);
            Assert.Contains("<id>" + id + "</id>", result);
            // The first filename element names the upload in the uploads folder, and its text
            // holds a Subject line with the draft's subject.
            string file = result.Split(new[] { "<filename>" }, StringSplitOptions.None)[1].Split('<')[0];
            Assert.Contains("Subject: With " + u, File.ReadAllText(Path.Combine(addIn.Folder, "uploads", file)));
            // A set in which no externalId is known fails, and the message names the ids.
            Assert.Contains("No documents found for externalID set: none-" + u, Error(addIn, "m-attach", "none",
                AddIn.Command("GET_MAILS_BY_ID_SET_WITH_MSGFILE", AddIn.Map("externalIds", List("none-" + u)))));
        }
    }

    /// <summary>
    /// Uploads a mail file for each entry id in the list.
    /// </summary>
    [Fact]
    public void ReadFilesByAppointmentIdSetUploadsTheMailOfEachId()
    {
        using (AddIn addIn = new AddIn())
        {
            addIn.Login("m-byid");
            string u = Unique();
            string id = Draft(addIn, "m-byid", "bi-" + u, "ById " + u);
            // The second id matches no mail, so the split gives only two parts: the result map has
            // exactly one key, and that key is the draft's id.
            Assert.Equal("setTimeout('delayedImportMailsClick()',800);", addIn.Run("m-byid", "files", AddIn.Command("GET_MAILFILE_IDS_BY_APP_IDS",
                "<commandData class=\"list\"><string>" + id + "</string><string>00000000DEAD</string></commandData>")));
            string[] entry = addIn.Result("files").Split(new[] { "<mapEntryKey class=\"string\">" }, StringSplitOptions.None);
            Assert.Equal(2, entry.Length);
            Assert.StartsWith(id + "<", entry[1]);
            // The mapEntryValue of that entry is the name of the uploaded file.
            string file = entry[1].Split(new[] { "<mapEntryValue class=\"string\">" }, StringSplitOptions.None)[1].Split('<')[0];
            Assert.Contains("Subject: ById " + u, File.ReadAllText(Path.Combine(addIn.Folder, "uploads", file)));
            Assert.Contains("Command data value must not be NULL.", Error(addIn, "m-byid", "empty", AddIn.Command("GET_MAILFILE_IDS_BY_APP_IDS", null)));
        }
    }

    [Fact]
    public void ReadFilesByAppointmentExternalIdSetUploadsTheMailsFoundInTheFolders()
    {
        using (AddIn addIn = new AddIn())
        {
            // The login result is kept, because the folder ids are read from it.
            string login = addIn.Login("m-byext");
            string u = Unique();
            Draft(addIn, "m-byext", "be-" + u, "ByExt " + u);
            // The search is limited to the Drafts folder id; the file name is taken from between
            // the next '>' and '<' after the key, which is the value of that entry.
            addIn.Run("m-byext", "drafts", AddIn.Command("GET_MAILFILE_IDS_BY_EXT_IDS", AddIn.Map("externalIds", List("be-" + u), "folderIds", List(FolderId(login, "Drafts")))));
            string file = addIn.Result("drafts").Split(new[] { "be-" + u + "</mapEntryKey>" }, StringSplitOptions.None)[1].Split('>')[1].Split('<')[0];
            Assert.Contains("Subject: ByExt " + u, File.ReadAllText(Path.Combine(addIn.Folder, "uploads", file)));
            // The same search in Inbox gives an empty map.
            addIn.Run("m-byext", "inbox", AddIn.Command("GET_MAILFILE_IDS_BY_EXT_IDS", AddIn.Map("externalIds", List("be-" + u), "folderIds", List(FolderId(login, "Inbox")))));
            Assert.Contains("<result class=\"map\" />", addIn.Result("inbox"));
            // A map without entries counts as empty command data.
            Assert.Contains("Command data value must not be NULL or EMPTY.", Error(addIn, "m-byext", "empty", AddIn.Command("GET_MAILFILE_IDS_BY_EXT_IDS", "<commandData class=\"map\"/>")));
        }
    }

    /// <summary>
    /// Looks up mails by externalId and text files by name, and returns them under mailDocuments
    /// and textDocuments.
    /// </summary>
    [Fact]
    public void ReadMailAndTextFilesJoinsMailFilesByExternalIdAndTextFilesByName()
    {
        using (AddIn addIn = new AddIn())
        {
            addIn.Login("m-both");
            string u = Unique();
            Draft(addIn, "m-both", "mt-" + u, "Both " + u);
            // The letter is written to the temp folder, where the text part of the command looks
            // up the file by name.
            File.WriteAllText(Path.Combine(Path.GetTempPath(), "letter-" + u + ".docx"), "letter");
            addIn.Run("m-both", "both", AddIn.Command("GET_DOCUMENTS_WITH_FILES", AddIn.Map("externalIds", List("mt-" + u), "filenames", List("letter-" + u + ".docx"))));
            string result = addIn.Result("both");
            // The split puts the mail part before the textDocuments key and the text part after
            // it.
            string[] parts = result.Split(new[] { "<mapEntryKey class=\"string\">textDocuments</mapEntryKey>" }, StringSplitOptions.None);
            Assert.Contains("<mapEntryKey class=\"string\">mailDocuments</mapEntryKey>", parts[0]);
            Assert.Contains("<mapEntryKey class=\"string\">mt-" + u + "</mapEntryKey>", parts[0]);
            Assert.Contains("<mapEntryValue class=\"string\">letter-" + u + ".docx</mapEntryValue>", parts[1]);
            // The letter is copied unchanged into uploads.
            Assert.Equal("letter", File.ReadAllText(Path.Combine(addIn.Folder, "uploads", "letter-" + u + ".docx")));

            // Without filenames, the text part is still COMPLETED but holds an exception data
            // entry with the null message, so the mail part is not lost.
            addIn.Run("m-both", "nonames", AddIn.Command("GET_DOCUMENTS_WITH_FILES", AddIn.Map("externalIds", List("mt-" + u))));
            parts = addIn.Result("nonames").Split(new[] { "<mapEntryKey class=\"string\">textDocuments</mapEntryKey>" }, StringSplitOptions.None);
            Assert.Contains("<state>COMPLETED</state>", parts[1]);
            Assert.Contains("ExceptionDataImpl\">", parts[1]);
            Assert.Contains("<message>Command data value must not be NULL.", parts[1]);
        }
    }

    /// <summary>
    /// Attaches an appointment as iCalendar data to a new mail and displays that mail.
    /// </summary>
    [Fact]
    public void ShowMailWithAppointmentAttachesTheAppointmentAsICalendarAndShowsTheMail()
    {
        using (AddIn addIn = new AddIn())
        {
            addIn.Login("m-app");
            string u = Unique();
            // The semicolon and comma in the location, and the newline and '=' in the body, set up
            // the escaping checked below.
            string appointment = "<value class=\"de.c1.valrelio.jxo.appointment.AppointmentDocumentImpl\"><start>2031-03-04 10:00:00 +00:00</start><end>2031-03-04 11:00:00 +00:00</end><subject>Visit "
                + u + "</subject><location>Berlin; Hall 2, Gate B</location><body>Agenda:\n1. Prices = net</body></value>";
            Assert.Equal("var anyValue = null;", addIn.Run("m-app", "show", AddIn.Command("EMAIL_JXO_APPOINTMENT", AddIn.Map("appointmentDocument", appointment,
                "mailDocument", Mail("<externalId>inv-" + u + "</externalId><subject>Invitation " + u + "</subject>")))));
            Assert.Contains("<result class=\"string\">success</result>", addIn.Result("show"));
            RDOMail mail = Shown("Invitation " + u);
            // The first attachment holds the appointment as UTF-8 iCalendar text.
            string ics = Encoding.UTF8.GetString(mail.Attachments.Item(1).Data);
            Assert.Contains("SUMMARY:Visit " + u, ics);
            // In LOCATION, ';' and ',' are escaped with a backslash; DESCRIPTION is
            // quoted-printable, so the newline becomes =0A and '=' becomes =3D.
            Assert.Contains("LOCATION:Berlin\\; Hall 2\\, Gate B", ics);
            Assert.Contains("DESCRIPTION;ENCODING=QUOTED-PRINTABLE;CHARSET=UTF-8:Agenda:=0A1. Prices =3D net", ics);

            // Without a mailDocument the command still reports success.
            addIn.Run("m-app", "nomail", AddIn.Command("EMAIL_JXO_APPOINTMENT", AddIn.Map("appointmentDocument", appointment)));
            Assert.Contains("<result class=\"string\">success</result>", addIn.Result("nomail"));
            Assert.Contains("Command data value must not be NULL or EMPTY.", Error(addIn, "m-app", "empty", AddIn.Command("EMAIL_JXO_APPOINTMENT", null)));
        }
    }
}
