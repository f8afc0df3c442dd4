/*
 * Runs the text document commands: serial letters and documents merged from templates, reading
 * files back into uploads, showing documents, and scanning. Templates are written into the files
 * folder and named with the FILE_SOURCE_DOWNLOAD prefix, and Clean removes the downloaded copies
 * from the temp folder afterwards. Results are checked by cutting the XML at element names with
 * Values, not by parsing it.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

public class TextDocumentTests
{
    private const string TextClass = "de.c1.valrelio.jxo.text.TextDocumentImpl";

    private static string Unique()
    {
        return Guid.NewGuid().ToString("N").Substring(0, 10);
    }

    private static string Text(string fields)
    {
        return "<value class=\"" + TextClass + "\">" + fields + "</value>";
    }

    /// <summary>A data grid; each row is its cells joined by '|'.</summary>
    private static string Grid(string columns, params string[] rows)
    {
        // Cells go in unescaped, so a cell may hold quotes, semicolons and newlines, but no '|' or
        // markup; with no rows the rows element is empty, so Grid("Name|JxoID") gives
        // <rows></rows>.
        Func<string, string> cells = line => string.Concat(line.Split('|').Select(c => "<string>" + c + "</string>"));
        return "<dataSource class=\"de.c1.valrelio.jxo.core.dataproc.DataGridImpl\"><rows>" + string.Concat(rows.Select(r => "<string-array>" + cells(r) + "</string-array>"))
               + "</rows><columns>" + cells(columns) + "</columns></dataSource>";
    }

    private static string Letters(string filename, string template, string grid)
    {
        // filename is the path of the combined output; openMethod 1 and showFirstMailDocument true
        // are fixed for each call.
        return AddIn.Command("CREATE_SERIAL_LETTER", AddIn.Map("textDocument", Text("<filename>" + filename + "</filename><templateFilename>" + template
            + "</templateFilename>" + grid + "<openMethod>1</openMethod>"), "showFirstMailDocument", "<value class=\"boolean\">true</value>"));
    }

    private static string[] Values(string xml, string element)
    {
        // Returns the text after each opening tag up to the next '<', in order; element is matched
        // literally and so may include attributes, for example '<a>x</a><a>y</a>' with "a" gives x
        // and y.
        return xml.Split(new[] { "<" + element + ">" }, StringSplitOptions.None).Skip(1).Select(s => s.Split('<')[0]).ToArray();
    }

    private static string Error(AddIn addIn, string session, string jobId, string command)
    {
        addIn.Run(session, jobId, command);
        string result = addIn.Result(jobId);
        Assert.Contains("<state>FAILURE</state>", result);
        return result;
    }

    /// <summary>Deletes the templates the downloads left in the temp folder.</summary>
    private static void Clean(string u)
    {
        // Matches every file named "-" plus the suffix plus ".dotx", which covers all the
        // templates one test made.
        foreach (string file in Directory.GetFiles(Path.GetTempPath(), "*-" + u + ".dotx"))
        {
            File.Delete(file);
        }
    }

    private static string Template(AddIn addIn, string name, string text)
    {
        // Writes the template into the files folder and returns the reference that a
        // templateFilename element needs.
        File.WriteAllText(Path.Combine(addIn.Folder, "files", name), text);
        return "FILE_SOURCE_DOWNLOAD|" + name;
    }

    [Fact]
    public void CreateSerialLettersMergesTheDownloadedTemplateIntoOneLetterARow()
    {
        using (AddIn addIn = new AddIn())
        {
            addIn.Login("t-letters");
            string u = Unique();
            string template = Template(addIn, "tpl-" + u + ".dotx", "Dear {MERGEFIELD Name},\n{MERGEFIELD Extra}\nyour order {MERGEFIELD Order} is ready.\n");
            string letter = Path.Combine(addIn.Folder, "letter.docx");
            // Gina's Extra cell is empty; Hank's cell holds a semicolon, quotes and a newline.
            string grid = Grid("Name|Order|Extra|JxoID", "Gina|A1||a-" + u, "Hank|B2|x;\"y\"\nz|b-" + u);

            Assert.Equal("setTimeout('delayedClickJxoAction()',800);", addIn.Run("t-letters", "letters", Letters(letter, template, grid)));
            string result = addIn.Result("letters");
            Assert.Contains("<state>COMPLETED</state>", result);
            string[] files = Values(result, "filename");
            // Each letter is named after the output file plus '_' and the row's JxoID, so
            // letter.docx with a- and the suffix gives letter_a-<suffix>.docx.
            Assert.Equal(new[] { Path.Combine(addIn.Folder, "letter_a-" + u + ".docx"), Path.Combine(addIn.Folder, "letter_b-" + u + ".docx") }, files);
            // A field with an empty value drops its whole line, so Gina's letter has no blank
            // line; Hank's keeps the cell text just as given.
            Assert.Equal("Dear Gina,\nyour order A1 is ready.\n", File.ReadAllText(files[0]));
            Assert.Equal("Dear Hank,\nx;\"y\"\nz\nyour order B2 is ready.\n", File.ReadAllText(files[1]));
            // The combined file is the letters joined by a form feed.
            Assert.Equal(File.ReadAllText(files[0]) + "\f" + File.ReadAllText(files[1]), File.ReadAllText(letter));
            // lastModified is the file's last write time as a UTC FILETIME number.
            Assert.Equal(File.GetLastWriteTimeUtc(files[1]).ToFileTimeUtc().ToString(), Values(result, "lastModified")[1]);
            Assert.DoesNotContain("<dataSource", result);

            // Missing and Name_text are not grid columns; the error lists both, and the output
            // file is not written.
            template = Template(addIn, "missing-" + u + ".dotx", "Dear {MERGEFIELD Name},\n{MERGEFIELD Missing}\n{MERGEFIELD Name_text}\n");
            Assert.Contains("Merge-Feldern [ MERGEFIELD Missing , MERGEFIELD Name_text ]", Error(addIn, "t-letters", "missing", Letters(Path.Combine(addIn.Folder, "m.docx"), template, grid)));
            Assert.False(File.Exists(Path.Combine(addIn.Folder, "m.docx")));
            // An empty map counts as empty command data.
            Assert.Contains("Command data value must not be NULL or EMPTY.", Error(addIn, "t-letters", "empty", AddIn.Command("CREATE_SERIAL_LETTER", "<commandData class=\"map\"/>")));
            Clean(u);
        }
    }

    [Fact]
    public void CreateSerialLettersNamesASingleLetterByItsMatchValueAndRefusesATemplateWithoutFields()
    {
        using (AddIn addIn = new AddIn())
        {
            addIn.Login("t-single");
            string u = Unique();
            string template = Template(addIn, "one-" + u + ".dotx", "To {MERGEFIELD Name}\n");
            // A single letter also gets the _JxoID suffix on its name.
            addIn.Run("t-single", "one", Letters(Path.Combine(addIn.Folder, "one.docx"), template, Grid("Name|JxoID", "Ivy|i-" + u)));
            string file = Assert.Single(Values(addIn.Result("one"), "filename"));
            Assert.Equal(Path.Combine(addIn.Folder, "one_i-" + u + ".docx"), file);
            Assert.Equal("To Ivy\n", File.ReadAllText(file));

            // A grid without rows gives an empty rows element in the result, and no file is
            // written.
            addIn.Run("t-single", "none", Letters(Path.Combine(addIn.Folder, "none.docx"), template, Grid("Name|JxoID")));
            Assert.Contains("<rows />", addIn.Result("none"));
            Assert.False(File.Exists(Path.Combine(addIn.Folder, "none.docx")));

            // A template without merge fields is refused.
            template = Template(addIn, "plain-" + u + ".dotx", "No fields\n");
            Assert.Contains("<message>TEXT_DOCUMENT_INVALID_TEMPLATE_FILE</message>",
                Error(addIn, "t-single", "plain", Letters(Path.Combine(addIn.Folder, "plain.docx"), template, Grid("Name|JxoID", "Ivy|i-" + u))));
            Clean(u);
        }
    }

    [Fact]
    public void CreateSerialDocumentsMakesTheMailsAndTheLettersFromOneTemplate()
    {
        using (AddIn addIn = new AddIn())
        {
            addIn.Login("t-docs");
            string u = Unique();
            string template = Template(addIn, "doc-" + u + ".dotx", "Dear {MERGEFIELD Name},\nyour order {MERGEFIELD Order}.\n");
            // The mail document carries the template and its own grid with the address columns,
            // and SAVE stores the mails.
            string mail = "<value class=\"de.c1.valrelio.jxo.mail.MailDocumentImpl\"><templateFilename>" + template + "</templateFilename>"
                + Grid("Email|EmailCC|EmailBCC|Thema|JxoID|Name|Order", "gina@example.org|||A1 " + u + "|dm1-" + u + "|Gina|A1", "hank@example.org|||B2 " + u + "|dm2-" + u + "|Hank|B2")
                + "<serialEmailMethod>SAVE</serialEmailMethod></value>";
            // The text document has its own grid but no template of its own.
            string text = Text("<filename>" + Path.Combine(addIn.Folder, "doc.docx") + "</filename>" + Grid("Name|Order|JxoID", "Ivy|C3|t1", "Jon|D4|t2"));

            addIn.Run("t-docs", "docs", AddIn.Command("CREATE_SERIAL_DOCUMENTS", AddIn.Map("mailDocument", mail, "textDocument", text)));
            string[] parts = addIn.Result("docs").Split(new[] { "<mapEntryKey class=\"string\">textDocuments</mapEntryKey>" }, StringSplitOptions.None);
            // The mail part lists the externalIds in row order.
            Assert.Equal(new[] { "dm1-" + u, "dm2-" + u }, Values(parts[0], "externalId"));
            string[] files = Values(parts[1], "filename");
            Assert.Equal(2, files.Length);
            // The letters follow the text grid, so the second one is Jon's, merged from the mail's
            // template.
            Assert.Equal("Dear Jon,\nyour order D4.\n", File.ReadAllText(files[1]));
            // Each templateFilename in the text part points at the downloaded copy in the temp
            // folder.
            Assert.All(Values(parts[1], "templateFilename"), t => Assert.Equal(Path.Combine(Path.GetTempPath(), "doc-" + u + ".dotx"), t));

            // With new externalIds and no textDocument, the command fails with its own message.
            Assert.Contains("Command data value for textDocument must not be NULL.", Error(addIn, "t-docs", "notext",
                AddIn.Command("CREATE_SERIAL_DOCUMENTS", AddIn.Map("mailDocument", mail.Replace("dm1-", "dm3-").Replace("dm2-", "dm4-")))));
            // A template name that the files folder lacks makes the download fail with 404.
            Assert.Contains("(404) Not Found", Error(addIn, "t-docs", "gone", AddIn.Command("CREATE_SERIAL_DOCUMENTS",
                AddIn.Map("mailDocument", mail.Replace(template, "FILE_SOURCE_DOWNLOAD|gone-" + u + ".dotx"), "textDocument", text))));
            Clean(u);
        }
    }

    [Fact]
    public void ReadTextDocumentUploadsAFileOfTheTempFolderAndDeletesIt()
    {
        using (AddIn addIn = new AddIn())
        {
            addIn.Login("t-read");
            string file = Path.Combine(addIn.Folder, "read.docx");
            File.WriteAllText(file, "a letter");
            // The time is read first, because the file is deleted once it has been uploaded.
            long lastModified = File.GetLastWriteTimeUtc(file).ToFileTimeUtc();

            Assert.Equal("setTimeout('delayedClick()',800);", addIn.Run("t-read", "read", AddIn.Command("GET_TEXT_DOCUMENT_BY_FILENAME", "<commandData class=\"string\">" + file + "</commandData>")));
            string result = addIn.Result("read");
            Assert.Contains("<result class=\"" + TextClass + "\">", result);
            // Only the file name is returned, not the path.
            Assert.Equal("read.docx", Values(result, "filename")[0]);
            Assert.Equal(lastModified.ToString(), Values(result, "lastModified")[0]);
            Assert.Equal("a letter", File.ReadAllText(Path.Combine(addIn.Folder, "uploads", "read.docx")));
            Assert.False(File.Exists(file));
            // An upper-case extension is accepted as well, and the name keeps its case.
            string upper = Path.Combine(addIn.Folder, "UPPER.DOCX");
            File.WriteAllText(upper, "b");
            addIn.Run("t-read", "upper", AddIn.Command("GET_TEXT_DOCUMENT_BY_FILENAME", "<commandData class=\"string\">" + upper + "</commandData>"));
            Assert.Equal("UPPER.DOCX", Values(addIn.Result("upper"), "filename").Single());

            Assert.Contains("Command data value must not be NULL or EMPTY.", Error(addIn, "t-read", "empty", AddIn.Command("GET_TEXT_DOCUMENT_BY_FILENAME", null)));
            // A path that climbs out of the temp folder with ".." is refused.
            Assert.Contains("Command data value must denote a file in the temp folder.", Error(addIn, "t-read", "outside",
                AddIn.Command("GET_TEXT_DOCUMENT_BY_FILENAME", "<commandData class=\"string\">" + Path.Combine(Path.GetTempPath(), "..", "etc", "hosts") + "</commandData>")));
        }
    }

    [Fact]
    public void ReadTextDocumentsUploadsEachNamedFileFromTheTempFolder()
    {
        using (AddIn addIn = new AddIn())
        {
            addIn.Login("t-reads");
            string u = Unique();
            // first lies in addIn.Folder with an upper-case extension; second lies directly in the
            // temp folder.
            string first = Path.Combine(addIn.Folder, "first.DOCX");
            string second = Path.Combine(Path.GetTempPath(), "second-" + u + ".docx");
            File.WriteAllText(first, "one");
            File.WriteAllText(second, "two");

            // For the relative entry, the directory part is dropped and ".docx" is added, so the
            // file is found in the temp folder, as the second map key shows.
            Assert.Equal("setTimeout('delayedImportClickJxoAction()',800);", addIn.Run("t-reads", "reads", AddIn.Command("GET_TEXT_DOCUMENTS_BY_FILENAMES",
                "<commandData class=\"list\"><string>" + first + "</string><string>elsewhere/second-" + u + "</string></commandData>")));
            string result = addIn.Result("reads");
            Assert.Equal(new[] { first, second }, Values(result, "mapEntryKey class=\"string\""));
            Assert.Equal(new[] { "first.DOCX", "second-" + u + ".docx" }, Values(result, "mapEntryValue class=\"string\""));
            Assert.Equal("two", File.ReadAllText(Path.Combine(addIn.Folder, "uploads", "second-" + u + ".docx")));
            // Both source files are deleted after the upload.
            Assert.False(File.Exists(first) || File.Exists(second));

            Assert.Contains("Command data value must not be NULL.", Error(addIn, "t-reads", "empty", AddIn.Command("GET_TEXT_DOCUMENTS_BY_FILENAMES", null)));
        }
    }

    [Fact]
    public void ShowTextDocumentsMakesANewDocumentFromTheTemplateOrOpensAnExistingOne()
    {
        using (AddIn addIn = new AddIn())
        {
            addIn.Login("t-show");
            string u = Unique();
            string template = Path.Combine(addIn.Folder, "offer.dotx");
            File.WriteAllText(template, "Offer {MERGEFIELD Name}\n");
            string shown = Path.Combine(Path.GetTempPath(), "shown-" + u + ".docx");
            Func<string, string, string> show = (type, fields) => AddIn.Command(type, "<commandData class=\"" + TextClass + "\">" + fields + "</commandData>");
            try
            {
                // The name dir/shown-<suffix>.doc becomes shown-<suffix>.docx in the temp folder;
                // the template text is copied unmerged, and a JxoTemp_ copy of the template stays
                // in addIn.Folder.
                Assert.Equal("var anyValue = null;", addIn.Run("t-show", "new", show("SHOW_NEW_TEXT_DOCUMENT", "<filename>dir/shown-" + u + ".doc</filename><templateFilename>" + template
                    + "</templateFilename><openMethod>1</openMethod>")));
                Assert.Contains("<result class=\"string\">success</result>", addIn.Result("new"));
                Assert.Equal("Offer {MERGEFIELD Name}\n", File.ReadAllText(shown));
                Assert.True(File.Exists(Path.Combine(addIn.Folder, "JxoTemp_offer.dotx")));
                // After the rename, the template path ends in upper-case OFFER.DOTX.
                File.Move(template, Path.Combine(addIn.Folder, "OFFER.DOTX"));
                addIn.Run("t-show", "upper", show("SHOW_NEW_TEXT_DOCUMENT", "<filename>shown-" + u + ".docx</filename><templateFilename>"
                    + Path.Combine(addIn.Folder, "OFFER.DOTX") + "</templateFilename><openMethod>1</openMethod>"));
                Assert.Contains("<result class=\"string\">success</result>", addIn.Result("upper"));

                // openMethod 2 opens the file already shown; a name with no file fails with an
                // error of its own.
                addIn.Run("t-show", "open", show("SHOW_LOADED_TEXT_DOCUMENT", "<filename>shown-" + u + ".docx</filename><openMethod>2</openMethod>"));
                Assert.Contains("<state>COMPLETED</state>", addIn.Result("open"));
                Assert.Contains("<message>TEXT_DOCUMENT_OPEN_AS_EXISTING_ERROR</message>", Error(addIn, "t-show", "gone",
                    show("SHOW_LOADED_TEXT_DOCUMENT", "<filename>gone-" + u + ".docx</filename><openMethod>2</openMethod>")));
            }
            finally
            {
                // Only the shown document is deleted here; the files in addIn.Folder are left in
                // place.
                File.Delete(shown);
            }
        }
    }

    [Fact]
    public void ScanImageUploadsThePageAsPdfAndIsCancelledWithoutAScanner()
    {
        using (AddIn addIn = new AddIn())
        {
            addIn.Login("t-scan");
            // Before the image variable is set, the scan reports the dialog as cancelled.
            Assert.Contains("<message>SCAN_IMAGE_DIALOG_CANCELED</message>", Error(addIn, "t-scan", "noscanner", AddIn.Command("ACQUIRE_DOCUMENT", null)));

            string image = Path.Combine(addIn.Folder, "page.png");
            // A red 120 by 80 PNG serves as the scanned page, and the /Width 120 check below ties
            // the PDF to it.
            using (Bitmap bitmap = new Bitmap(120, 80))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.Clear(Color.Red);
                }
                bitmap.Save(image, ImageFormat.Png);
            }
            // The variable points the scan at this image; finally clears it again.
            Environment.SetEnvironmentVariable("VENTA_SCANNER_IMAGE", image);
            try
            {
                Assert.Equal("var anyValue = null;", addIn.Run("t-scan", "scan", AddIn.Command("ACQUIRE_DOCUMENT", null)));
            }
            finally
            {
                Environment.SetEnvironmentVariable("VENTA_SCANNER_IMAGE", null);
            }
            string pdf = Values(addIn.Result("scan"), "result class=\"string\"")[0];
            Assert.EndsWith(".pdf", pdf);
            // Latin-1 maps each byte to one character, so the PDF markers can be searched as text.
            string content = Encoding.GetEncoding("iso-8859-1").GetString(File.ReadAllBytes(Path.Combine(addIn.Folder, "uploads", pdf)));
            Assert.StartsWith("%PDF", content);
            Assert.Contains("/Subtype/Image", content);
            Assert.Contains("/Width 120", content);
            // The PDF is deleted from the temp folder after the upload, while the source image
            // stays.
            Assert.False(File.Exists(Path.Combine(Path.GetTempPath(), pdf)));
            Assert.True(File.Exists(image));
        }
    }
}
