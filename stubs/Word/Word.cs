// Stand-in for Microsoft.Office.Interop.Word and Microsoft.Office.Core: documents are plain UTF-8 text files, a merge field is written {MERGEFIELD Name}.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Simulates Word automation: a module initializer puts a factory into Mono's
    /// ExtensibleClassFactory table, so `new Application()` yields an ApplicationObject, which
    /// starts a sleeping process named WINWORD and keeps open documents in Documents.List, the last
    /// one being the active document. MailMerge finds merge fields with a regular expression and
    /// reads a ';'-separated data source. Execute then adds one new active document holding one
    /// letter per record. Each document hands out a single cached COM wrapper of itself.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class ModuleInitializerAttribute : Attribute { }
}

namespace Microsoft.Office.Core
{
    public enum MsoEncoding { msoEncodingAutoDetect = 50001 }
}

namespace Microsoft.Office.Interop.Word
{
    public enum WdSaveFormat { wdFormatFilteredHTML = 10, wdFormatXMLTemplate = 14 }
    public enum WdOpenFormat { wdOpenFormatAuto = 0 }
    public enum WdSaveOptions { wdDoNotSaveChanges = 0, wdSaveChanges = -1 }
    public enum WdMergeSubType { wdMergeSubTypeOther = 0 }
    public enum WdMailMergeMainDocType { wdFormLetters = 0 }
    public enum WdMailMergeDestination { wdSendToNewDocument = 0 }

    /// <summary>`new Application()` yields a COM wrapper (as Word's would), so Marshal.FinalReleaseComObject accepts it.</summary>
    [ComImport, Guid("5E0C7A31-8B2D-4F96-A1C4-3D7E9B20F601"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), CoClass(typeof(ApplicationClass))]
    public interface Application : _Application { }

    [ComImport, Guid("5E0C7A31-8B2D-4F96-A1C4-3D7E9B20F602"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface _Application
    {
        Documents Documents { get; }
        Document ActiveDocument { get; }
        Template NormalTemplate { get; }
        bool Visible { get; set; }
        void Quit([Optional] object SaveChanges, [Optional] object OriginalFormat, [Optional] object RouteDocument);
    }

    [ComImport, Guid("5E0C7A31-8B2D-4F96-A1C4-3D7E9B20F603")]
    public class ApplicationClass { }

    [ComImport, Guid("5E0C7A31-8B2D-4F96-A1C4-3D7E9B20F604"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface _Document
    {
        string FullName { get; }
        MailMerge MailMerge { get; }
        void SaveAs([Optional] object FileName, [Optional] object FileFormat);
        void Close([Optional] object SaveChanges, [Optional] object OriginalFormat, [Optional] object RouteDocument);
    }

    [ComImport, Guid("5E0C7A31-8B2D-4F96-A1C4-3D7E9B20F605"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface Document : _Document { }

    [ComImport, Guid("5E0C7A31-8B2D-4F96-A1C4-3D7E9B20F606")]
    public class DocumentClass { }

    internal static class WordStandIn
    {
        /// <summary>Mono builds `new ApplicationClass()` through ExtensibleClassFactory's table: it gets our object's IUnknown.</summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Register()
        {
            var table = typeof(ExtensibleClassFactory).GetField("hashtable", BindingFlags.NonPublic | BindingFlags.Static)?.GetValue(null) as Hashtable;
            if (table != null)
            {
                table[typeof(ApplicationClass)] = new ObjectCreationDelegate(outer => Marshal.GetIUnknownForObject(new ApplicationObject()));
            }
        }

        internal static string Text(object value)
        {
            return value == null || value is Missing ? null : value.ToString();
        }

        internal static COMException Error(string message)
        {
            return new COMException(message, unchecked((int)0x800A1066));
        }
    }

    internal class ApplicationObject : Application
    {
        private readonly Documents documents;
        private int counter;

        // Word runs as a process named WINWORD, which the add-in looks for.
        private readonly System.Diagnostics.Process process;

        public ApplicationObject()
        {
            documents = new Documents(this);
            string exe = Path.Combine(Path.GetTempPath(), "WINWORD");
            if (!File.Exists(exe))
            {
                File.Copy("/bin/sleep", exe, true);
            }
            process = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(exe, "infinity")
                { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true });
            // Word that was left open for the user ends with the program that started it.
            EventHandler end = (sender, e) => { if (!process.HasExited) process.Kill(); };
            AppDomain.CurrentDomain.ProcessExit += end;
            AppDomain.CurrentDomain.DomainUnload += end;
        }

        public Documents Documents { get { return documents; } }
        public Document ActiveDocument
        {
            get
            {
                if (documents.List.Count == 0) throw WordStandIn.Error("This command is not available because no document is open.");
                return documents.Active.Wrapper();
            }
        }
        public Template NormalTemplate { get { return new Template(this); } }
        public bool Visible { get; set; }

        public void Quit(object SaveChanges, object OriginalFormat, object RouteDocument)
        {
            foreach (DocumentObject document in documents.List.ToArray())
            {
                document.Close(SaveChanges, null, null);
            }
            if (!process.HasExited)
            {
                process.Kill();
            }
        }

        internal string NextName(string prefix)
        {
            return prefix + (++counter);
        }
    }

    public class Documents
    {
        private readonly ApplicationObject application;
        internal readonly List<DocumentObject> List = new List<DocumentObject>();

        internal Documents(ApplicationObject application) { this.application = application; }

        internal DocumentObject Active { get { return List[List.Count - 1]; } }

        /// <summary>A new unsaved document holding the text of the given template (none: empty).</summary>
        public Document Add([Optional] object Template, [Optional] object NewTemplate, [Optional] object DocumentType, [Optional] object Visible)
        {
            string template = WordStandIn.Text(Template);
            string text = template == null ? "" : DocumentObject.Read(template);
            bool isTemplate = NewTemplate is bool && (bool)NewTemplate;
            // DocumentType and Visible are ignored, and NewTemplate only changes the generated
            // name, so the result is always an ordinary document, whereas Word makes a template
            // when NewTemplate is true.
            return Added(new DocumentObject(application, application.NextName(isTemplate ? "Template" : "Document"), null, text)).Wrapper();
        }

        public Document Open(object FileName, [Optional] object ConfirmConversions, [Optional] object ReadOnly, [Optional] object AddToRecentFiles,
            [Optional] object PasswordDocument, [Optional] object PasswordTemplate, [Optional] object Revert, [Optional] object WritePasswordDocument,
            [Optional] object WritePasswordTemplate, [Optional] object Format, [Optional] object Encoding, [Optional] object Visible)
        {
            // Only FileName is used: the read-only, password, revert, format and encoding options
            // are ignored and the file is always read as plain text, where Word honours them.
            string path = Path.GetFullPath(WordStandIn.Text(FileName));
            DocumentObject document = List.FirstOrDefault(d => d.FullName == path);
            if (document == null)
            {
                document = new DocumentObject(application, Path.GetFileName(path), path, DocumentObject.Read(path));
            }
            else
            {
                List.Remove(document);
            }
            return Added(document).Wrapper();
        }

        internal DocumentObject Added(DocumentObject document)
        {
            List.Add(document);
            return document;
        }
    }

    internal class DocumentObject : Document
    {
        private readonly ApplicationObject application;
        private readonly MailMerge mailMerge;
        private Document wrapper;
        private string path;
        private string name;
        internal string Text;

        internal DocumentObject(ApplicationObject application, string name, string path, string text)
        {
            this.application = application;
            this.name = name;
            this.path = path;
            Text = text;
            mailMerge = new MailMerge(this);
        }

        internal ApplicationObject Application { get { return application; } }

        internal static string Read(string path)
        {
            if (!File.Exists(path)) throw WordStandIn.Error("Sorry, we couldn't find your file: " + path);
            return File.ReadAllText(path);
        }

        /// <summary>The document as a COM wrapper; one live wrapper at a time (Mono trips over two for one object).</summary>
        internal Document Wrapper()
        {
            if (wrapper != null)
            {
                try
                {
                    Marshal.Release(Marshal.GetIUnknownForObject(wrapper));
                    return wrapper;
                }
                catch (ArgumentException)
                {
                    // released by the caller
                }
            }
            return wrapper = (Document)Marshal.GetTypedObjectForIUnknown(Marshal.GetIUnknownForObject(this), typeof(DocumentClass));
        }

        public string Name { get { return name; } }
        public string FullName { get { return path ?? name; } }
        public MailMerge MailMerge { get { return mailMerge; } }

        /// <summary>Writes the text; as filtered HTML one paragraph a line.</summary>
        public void SaveAs(object FileName, object FileFormat)
        {
            string file = WordStandIn.Text(FileName);
            if (file == null)
            {
                file = path ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), name + ".docx");
            }
            file = Path.GetFullPath(file);
            // Any FileFormat other than filtered HTML, wdFormatXMLTemplate included, writes the
            // bare text, whereas Word would write the requested format.
            bool html = FileFormat != null && !(FileFormat is Missing) && Convert.ToInt32(FileFormat) == (int)WdSaveFormat.wdFormatFilteredHTML;
            File.WriteAllText(file, !html ? Text : "<html><head><meta charset=\"utf-8\"></head><body>\n"
                + string.Concat(Text.Split('\n', '\f').Select(l => "<p>" + System.Net.WebUtility.HtmlEncode(l.TrimEnd('\r')) + "</p>\n")) + "</body></html>\n");
            path = file;
            name = Path.GetFileName(file);
        }

        public void Close(object SaveChanges, object OriginalFormat, object RouteDocument)
        {
            // Only wdSaveChanges saves; a missing argument closes without saving, whereas Word by
            // default asks about unsaved changes.
            if (SaveChanges != null && !(SaveChanges is Missing) && Convert.ToInt32(SaveChanges) == (int)WdSaveOptions.wdSaveChanges)
            {
                SaveAs(null, null);
            }
            application.Documents.List.Remove(this);
        }
    }

    public class Template
    {
        private readonly ApplicationObject application;

        internal Template(ApplicationObject application) { this.application = application; }

        /// <summary>The user's normal template, created empty when missing.</summary>
        public string FullName
        {
            get
            {
                string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Microsoft", "Templates", "Normal.dotm");
                if (!File.Exists(file))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    File.WriteAllText(file, "");
                }
                return file;
            }
        }

        public Document OpenAsDocument()
        {
            string file = FullName;
            return application.Documents.Added(new DocumentObject(application, Path.GetFileName(file), file, DocumentObject.Read(file))).Wrapper();
        }
    }

    public class Range
    {
        internal Range(string text) { Text = text; }

        public string Text { get; private set; }
    }

    public class MailMerge
    {
        /// <summary>A field: {MERGEFIELD Name} or {MERGEFIELD "Name with spaces" \* MERGEFORMAT}; group 1 the code, group 2 the name.</summary>
        internal static readonly Regex Field = new Regex(@"\{(\s*MERGEFIELD\s+(""[^""]*""|[^\s{}]+)[^{}]*)\}", RegexOptions.IgnoreCase);

        private readonly DocumentObject document;
        private readonly MailMergeDataSource dataSource = new MailMergeDataSource();

        internal MailMerge(DocumentObject document)
        {
            this.document = document;
            MainDocumentType = WdMailMergeMainDocType.wdFormLetters;
        }

        public WdMailMergeMainDocType MainDocumentType { get; set; }
        public WdMailMergeDestination Destination { get; set; }
        public bool SuppressBlankLines { get; set; }
        public MailMergeDataSource DataSource { get { return dataSource; } }

        public MailMergeFields Fields
        {
            get { return new MailMergeFields(Field.Matches(document.Text).Cast<Match>().Select(m => new MailMergeField(m.Groups[1].Value)).ToList()); }
        }

        /// <summary>Reads the data source: a text file, first line the field names, ';' between fields, a field holding ';', a quote or a line break in quotes, its quotes doubled.</summary>
        public void OpenDataSource(object Name, [Optional] object Format, [Optional] object ConfirmConversions, [Optional] object ReadOnly,
            [Optional] object LinkToSource, [Optional] object AddToRecentFiles, [Optional] object PasswordDocument, [Optional] object PasswordTemplate,
            [Optional] object Revert, [Optional] object WritePasswordDocument, [Optional] object WritePasswordTemplate, [Optional] object Connection,
            [Optional] object SQLStatement, [Optional] object SQLStatement1, [Optional] object OpenExclusive, [Optional] object SubType)
        {
            // Format, Connection, the SQL statements and the other options are ignored; the first
            // record is taken as the field names, so a file holding only that line attaches a
            // source with no rows.
            string file = WordStandIn.Text(Name);
            List<string[]> records = Records(DocumentObject.Read(file));
            dataSource.Open(Path.GetFullPath(file), records[0], records.Skip(1).ToList());
        }

        private static List<string[]> Records(string text)
        {
            var records = new List<string[]>();
            var fields = new List<string>();
            var field = new System.Text.StringBuilder();
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c != '"') field.Append(c);
                    else if (i + 1 < text.Length && text[i + 1] == '"') field.Append(text[++i]);
                    else quoted = false;
                }
                else if (c == '"') quoted = true;
                else if (c == ';') { fields.Add(field.ToString()); field.Clear(); }
                else if (c == '\n')
                {
                    fields.Add(field.ToString().TrimEnd('\r'));
                    field.Clear();
                    records.Add(fields.ToArray());
                    fields.Clear();
                }
                else field.Append(c);
            }
            if (field.Length > 0 || fields.Count > 0 || records.Count == 0)
            {
                fields.Add(field.ToString());
                records.Add(fields.ToArray());
            }
            return records;
        }

        /// <summary>Merges the records FirstRecord..LastRecord into one new document, a form feed between two letters.</summary>
        public void Execute([Optional] object Pause)
        {
            if (dataSource.Name == "") throw WordStandIn.Error("This document is not a mail merge main document with an attached data source.");
            if (Destination != WdMailMergeDestination.wdSendToNewDocument || MainDocumentType != WdMailMergeMainDocType.wdFormLetters)
            {
                throw new NotSupportedException("The stand-in merges form letters to a new document only.");
            }
            List<string> names = dataSource.Names.ToList();
            int first = Math.Max(1, dataSource.FirstRecord);
            int last = dataSource.LastRecord < 1 ? dataSource.Rows.Count : Math.Min(dataSource.LastRecord, dataSource.Rows.Count);
            var letters = new List<string>();
            for (int record = first; record <= last; record++)
            {
                string[] row = dataSource.Rows[record - 1];
                var lines = new List<string>();
                foreach (string line in document.Text.Split('\n'))
                {
                    string merged = Field.Replace(line, m =>
                    {
                        string name = m.Groups[2].Value.Trim('"');
                        int column = names.FindIndex(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
                        if (column < 0) throw WordStandIn.Error("The merge field " + name + " is not in the data source.");
                        return column < row.Length ? row[column] : "";
                    });
                    if (!(SuppressBlankLines && merged != line && merged.Trim().Length == 0))
                    {
                        lines.Add(merged);
                    }
                }
                letters.Add(string.Join("\n", lines));
            }
            ApplicationObject application = document.Application;
            application.Documents.Added(new DocumentObject(application, application.NextName("Letters"), null, string.Join("\f", letters)));
        }
    }

    public class MailMergeDataSource
    {
        internal string[] Names = new string[0];
        internal List<string[]> Rows = new List<string[]>();

        public MailMergeDataSource()
        {
            Name = "";
            FirstRecord = 1;
            // -16 is Word's wdDefaultLastRecord; Execute reads any LastRecord below 1 as the last
            // row, clips larger ones to the row count, and never consults Pause.
            LastRecord = -16;
        }

        public string Name { get; private set; }
        public int FirstRecord { get; set; }
        public int LastRecord { get; set; }

        internal void Open(string name, string[] names, List<string[]> rows)
        {
            Name = name;
            Names = names;
            Rows = rows;
        }

        public void Close()
        {
            Open("", new string[0], new List<string[]>());
        }
    }

    public class MailMergeFields
    {
        private readonly List<MailMergeField> fields;

        internal MailMergeFields(List<MailMergeField> fields) { this.fields = fields; }

        public int Count { get { return fields.Count; } }
        /// <summary>1-based, as in Word.</summary>
        public MailMergeField this[int Index] { get { return fields[Index - 1]; } }
    }

    public class MailMergeField
    {
        private readonly string code;

        internal MailMergeField(string code) { this.code = code; }

        /// <summary>The field code: the text between the braces, one space before and after it as Word keeps it.</summary>
        public Range Code { get { return new Range(" " + code.Trim() + " "); } }
    }
}
