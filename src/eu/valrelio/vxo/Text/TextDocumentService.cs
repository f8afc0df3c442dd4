using de.c1.valrelio.jxo.core;
using eu.valrelio.vxo.Core;
using MessageID = eu.valrelio.vxo.Core.Consts.MessageID;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

using de.c1.valrelio.jxo.core.dataproc;

using eu.valrelio.vxo.Common;
using de.c1.valrelio.jxo.text;
using System.Linq;

using Microsoft.Office.Interop.Word;

using DataGrid = de.c1.valrelio.jxo.core.dataproc.DataGrid;

namespace eu.valrelio.vxo.Text {
    public partial class TextDocumentService  {
        /// <summary>
        /// Logger instance.
        /// </summary>
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger("Text");

        /// <summary>
        /// (WD)Word Application Object. 
        /// </summary>
        private WordApplication wordApplication; 
        
                                            

        /// <summary>
        /// The default value of the FirstRecord property, of the MailMergeDataSource class, in MS Word.
        /// Exact behavior is described in VBA documentation of the property.
        /// </summary>
        private static int WD_DEFAULT_FIRST_RECORD = 1;

        /// <summary>
        /// The default value of the LastRecord property, of the MailMergeDataSource class, in MS Word.
        /// Exact behavior is described in VBA documentation of the property.
        /// </summary>
        private static int WD_DEFAULT_LAST_RECORD = -16;

        /// <summary>
        /// Moves the specified Microsoft Word window to the top of the Z order. If the window is a top-level window, 
        /// it is activated. If the window is a child window, the top-level parent window associated with the child 
        /// window is activated.
        /// </summary>
        /// <param name="hWnd">Identifies the window that will be activated.</param>
        /// <returns>If the window was brought to the foreground, the return value is nonzero. If the window was not brought to the 
        /// foreground, the return value is zero.</returns>
        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);
                                                        


        /// <summary>
        /// Opens a document file (Word .doc or .docx, or .rtf) in Word for displaying the document to the user.
        /// </summary>
        /// <param name="document">TextDocument containing a filename and open method.</param>
        /// <returns>The filename of the opened document.</returns>
        /// <exception cref="VxoException">Thrown if any errors occurs during opening of the given document.</exception>
        public string Display(TextDocument document) {
            String action = "Displaying document ...";
            if (logger.IsDebugEnabled) {
                logger.Debug(action + "...");
            }

            if (document == null) {
                if (logger.IsWarnEnabled) {
                    logger.Warn("Document contains no data.");
                }
                return null;
            }

            // The cast means only TextDocumentImpl instances are accepted; any other TextDocument
            // implementation throws InvalidCastException here, before the try blocks, so it is not
            // wrapped in VxoException.
            TextDocumentImpl textDocument = (TextDocumentImpl) document;
            // Reuses the cached Word instance if one exists; otherwise attaches to a running Word
            // or starts a new one.
            wordApplication = getApplicationObject(wordApplication);
            Microsoft.Office.Interop.Word.Application application = wordApplication.Application;
            // Open method 1 creates a new document from a template and 2 opens an existing file;
            // any other value opens nothing and just returns the current filename.
            int openMethod = textDocument.getOpenMethod();
            
            switch (openMethod) {
                case Consts.Text.OPEN_AS_NEW_DOC:

                    try {
                        if (logger.IsDebugEnabled) {
                            logger.Debug("Creating temporary copy of given template file ...");
                        }
                        
                        // Falls keine Vorlagedatei vorhanden ist -> Neues Dokument erstellen, welches anschließend die Vorlage darstellt
                        if (String.IsNullOrWhiteSpace(textDocument.getTemplateFilename())) {
                            Microsoft.Office.Interop.Word.Template normalTemplate = application.NormalTemplate;
                            Microsoft.Office.Interop.Word.Document newDocument = normalTemplate.OpenAsDocument();
                            textDocument.setTemplateFilename(normalTemplate.FullName);
                            newDocument.Close();

                        } else {
                            String templateFilename = textDocument.getTemplateFilename();
                            string extension = Path.GetExtension(templateFilename);
                            String[] validExtensions = ".dotx,.dot".Split(',');
                            // A name without extension, or with one other than .dotx or .dot (in any
                            // case) that names no existing file, gets ".dotx" appended rather than
                            // replaced: "Offer.v2" becomes "Offer.v2.dotx", an existing "letter.doc" stays.
                            if ("".Equals(extension) || !validExtensions.Contains(extension.ToLowerInvariant()) && !File.Exists(templateFilename)) {
                                    textDocument.setTemplateFilename(templateFilename + ".dotx");
                            }
                        }

                        String filename = textDocument.getTemplateFilename();
                        // The temporary template sits beside the source template and is always
                        // saved as .dotx; for example "C:\T\Offer.dot" yields
                        // "C:\T\JxoTemp_Offer.dotx".
                        String tempFilename =
                            (new StringBuilder(Directory.GetParent(filename).FullName)).Append(Path.DirectorySeparatorChar)
                                .Append("JxoTemp_").Append(Path.GetFileNameWithoutExtension(filename))
                                .Append(".").Append("dotx").ToString();

                        // The temporary copy is created only once and then reused, so later
                        // changes to the source template are not picked up while the JxoTemp_ file
                        // exists.
                        if (!File.Exists(tempFilename)) {
                            Microsoft.Office.Interop.Word._Document doc = application.Documents.Add(textDocument.getTemplateFilename(), true);
                            doc.SaveAs(tempFilename, Microsoft.Office.Interop.Word.WdSaveFormat.wdFormatXMLTemplate);
                            doc.Close();
                        }


                        if (logger.IsDebugEnabled) {
                            logger.Debug("Creating new editable document with deactivated \"SaveAs\" button...");
                        }

                        // Adding a document from the temporary template gives an unsaved, untitled
                        // document; it is saved right away so that it has a real path for the
                        // steps below.
                        Microsoft.Office.Interop.Word.Document textItem = application.Documents.Add(tempFilename);

                        // if filename is empty or its directory does not exist, save with the default filename
                        storeDocumentFilename(textDocument, textItem);

                        if (logger.IsDebugEnabled) {
                            logger.Debug("Setting complete path of displayed file in textDocument object ...");
                        }

                        textDocument.setFilename(textItem.FullName);

                        if (logger.IsDebugEnabled) {
                            logger.Debug("Setting time last modified in textDocument object ...");
                        }

                        // The last-write time is stored as a UTC file time, so it can later be
                        // compared with the file on disk to see whether it has changed.
                        textDocument.setLastModified(File.GetLastWriteTime(textDocument.getFilename()).ToFileTimeUtc());

                        // Opening the path that was just saved brings the saved document to the
                        // front instead of leaving the untitled instance as the active one.
                        application.Documents.Open(textDocument.getFilename());
                        // The displayed document stays with the user, so Word now counts as
                        // running and the release below does not quit it.
                        wordApplication.WasRunning = true;
                        if (logger.IsDebugEnabled) {
                            logger.Debug(action + "successful.");
                        }
                        break;
                    } catch (Exception e) {
                        logger.Error("Unable to create document to filename <" + textDocument.getFilename() + ">.", e);
                        throw new VxoException(MessageID.TEXT_DOCUMENT_OPEN_AS_NEW_ERROR, e);
                    } finally {
                        // Runs on success and on failure; Word is quit only if this service
                        // started it and no document was displayed.
                        releaseWordApplication(wordApplication);
                    }

                case Consts.Text.OPEN_AS_EXISTING_DOC:
                    try {
                        application.Documents.Open(textDocument.getFilename());
                        wordApplication.WasRunning = true;
                        if (logger.IsDebugEnabled) {
                            logger.Debug(action + "successful.");
                        }
                        break;
                    } catch (Exception e) {
                        logger.Error("Unable to load document from filename <" + textDocument.getFilename() + ">.", e);
                        throw new VxoException(MessageID.TEXT_DOCUMENT_OPEN_AS_EXISTING_ERROR, e);
                    } finally {
                        releaseWordApplication(wordApplication);
                    }
            }

            // Reads the filename back from the caller's object, which case 1 has updated to the
            // path that was actually saved.
            return document.getFilename();
        }


        /// <summary>
        /// An empty filename, or one whose parent directory does not exist, falls back to Word's
        /// default SaveAs; otherwise the file is always saved with a .docx extension in the
        /// configured folder.
        /// </summary>
        private static void storeDocumentFilename(TextDocument textDocument, Microsoft.Office.Interop.Word.Document textItem) {
            if ((String.IsNullOrWhiteSpace(textDocument.getFilename())) ||
                        (!Directory.GetParent(textDocument.getFilename()).Exists)) {
                        // filename or directory not set, use default
                        textItem.SaveAs();
                    } else {
                        // complete filename given, saved with the default extension
                        string configuredFilenameDocument = Path.GetFullPath(textDocument.getFilename());

                        

                        // Any given extension is replaced, for example "D:\out\Letter.doc" becomes
                        // "D:\out\Letter.docx", and the document object is updated to match.
                        textDocument.setFilename(Directory.GetParent(configuredFilenameDocument).FullName + Path.DirectorySeparatorChar
                            + Path.GetFileNameWithoutExtension(configuredFilenameDocument) + ".docx");
                        textItem.SaveAs(textDocument.getFilename());
                    }
        }
    
        /// <summary>
        /// Creates a serial letter from a template document and a TextDocument object.
        /// </summary>
        /// <param name="textDocument">TextDocument object containing template-filename</param>
        public void CreateSerialLetter(TextDocument textDocument) {
            CreateSerialLetter(textDocument, false);
        }

        public void CreateSerialLetter(TextDocument textDocument, bool closeDocument) {
            CreateSerialLetter(textDocument, closeDocument, true);
        }

        /// <summary>
        /// Creates a serial letter from a template document and output data.
        /// </summary>
        /// <param name="application">Instance of <see cref="Microsoft.Office.Interop.Word.Application"/>.</param>
        /// <param name="templateFileName">Name of the template.</param>
        /// <param name="grid">Instance of <see cref="de.c1.valrelio.jxo.core.dataproc.DataGrid"/>.</param>
        /// <returns>Name of the temporary data source file.</returns>
        public static string ExecuteMailMerge(Microsoft.Office.Interop.Word.Application application, string templateFileName,
            DataGrid grid) {

            if (logger.IsDebugEnabled) {
                logger.Debug("Seriendokument wird erstellt ...");
            }
            // These are declared outside the try block so that the catch and finally blocks can
            // release whatever was created before a failure.
            string csvTempFileName = null;
            Microsoft.Office.Interop.Word.MailMergeDataSource mailMergeDataSource = null;
            Microsoft.Office.Interop.Word.Document mailMergeDoc = null;

            try {
                // write data grid to temporary csv/txt file
                csvTempFileName = formatDataSource(grid);

                // open template file
                mailMergeDoc = application.Documents.Open(templateFileName, ConfirmConversions: false, ReadOnly: false,
                    AddToRecentFiles: false, Revert: false, Format: WdOpenFormat.wdOpenFormatAuto,
                    Encoding: Microsoft.Office.Core.MsoEncoding.msoEncodingAutoDetect, Visible: false);

                // validate template file
                validateTemplateFile(application, templateFileName);

                // pass data source to MailMerge Object
                Microsoft.Office.Interop.Word.MailMerge mailMerge = mailMergeDoc.MailMerge;
                // The CSV written by formatDataSource is attached as the merge data source; its
                // first line supplies the field names used by validateMergeFields.
                mailMerge.OpenDataSource(csvTempFileName, Format: WdOpenFormat.wdOpenFormatAuto, ConfirmConversions: false,
                    ReadOnly: false, LinkToSource: false, AddToRecentFiles: false, Revert: false, OpenExclusive: false,
                    SubType: WdMergeSubType.wdMergeSubTypeOther);

                mailMergeDataSource = mailMerge.DataSource;

                // Runs before Execute so that a template field with no matching column stops the
                // merge before any output document is produced.
                validateMergeFields(mailMerge, grid);

                // set MailMerge properties
                mailMerge.MainDocumentType = WdMailMergeMainDocType.wdFormLetters;
                mailMerge.Destination = WdMailMergeDestination.wdSendToNewDocument;
                mailMerge.SuppressBlankLines = true;
                // These are Word's own default values, so the whole data source is merged.
                mailMerge.DataSource.FirstRecord = WD_DEFAULT_FIRST_RECORD;
                mailMerge.DataSource.LastRecord = WD_DEFAULT_LAST_RECORD;
                mailMerge.Execute();
                
                // The template is closed without saving, so the attached data source and merge
                // settings are not written back into it.
                mailMergeDoc.Close(WdSaveOptions.wdDoNotSaveChanges, Type.Missing, Type.Missing);
                
                if (logger.IsDebugEnabled) {
                    logger.Debug("Die Erstellung des Seriendokuments war erfolgreich..");
                }
            } catch (Exception e) {
                // The template is closed unsaved, so it does not stay open (and locked) in Word.
                if (mailMergeDoc != null) {
                    mailMergeDoc.Close(WdSaveOptions.wdDoNotSaveChanges, Type.Missing, Type.Missing);
                }
                // Cancellation and validation errors are rethrown unchanged so callers can tell
                // them apart; everything else is wrapped with a generic serial-letter message.
                if ((e is CancellationException) || (e is VxoException)) {
                    if (mailMergeDataSource != null) {
                        mailMergeDataSource.Close();
                    }
                    throw e;
                } else {
                    string error = "Die Erstellung des Seriendokuments schlug aufgrund des folgenden Fehlers fehl.";
                    logger.Error(error, e);
                    throw new VxoException(MessageID.TEXT_DOCUMENT_CREATE_SERIAL_LETTER_ERROR, e);
                }
            } finally {
                if (mailMergeDoc != null) {
                    Marshal.ReleaseComObject(mailMergeDoc);
                }
                // Deleting the temporary CSV here means the returned filename refers to a file
                // that no longer exists once the method returns.
                removeTempCSVFile(csvTempFileName);
            }
            return csvTempFileName;
        }

        /// <summary>
        /// Ensures that the mail merge fields are up-to-date and valid.
        /// </summary>
        /// <param name="mailMerge">Mail merge instance to be validated.</param>
        /// <param name="grid">Data grid of mail merge data source.</param>
        private static void validateMergeFields(Microsoft.Office.Interop.Word.MailMerge mailMerge, DataGrid grid) {
            if (logger.IsDebugEnabled) {
                logger.Debug("Validating merge fields ...");
            }
            // add space to columns of datagrid and cycle through query. if column name is prefix of others(like ewd and ewd_text),
            // query may deliver wrong column, so test for the string containing the column name
            string[] tableColumns = grid.getColumnNames();
            string[] withSpace = new string[tableColumns.Length];
            for (int i=0; i < tableColumns.Length; i++) {
                withSpace[i] = new StringBuilder().Append(" ").Append(tableColumns[i]).Append(" ").ToString();
            }

            // Get the template files field names
            Microsoft.Office.Interop.Word.MailMergeFields mailMergeTemplateFields = mailMerge.Fields;
            int mailMergeTemplateFieldsCount = mailMergeTemplateFields.Count;
            ISet<string> missingMergeFields = new HashSet<string>();
            // Word field collections are 1-based, so the loop runs from 1 up to and including
            // Count.
            for (int i = 1; i <= mailMergeTemplateFieldsCount; i++) {
                string templateFieldCodeText = mailMergeTemplateFields[i].Code.Text;
                // The padded names keep a column that is only a prefix or part of the field's
                // name from counting as that field.
                if (CommonUtils.lastIndexOfAny(templateFieldCodeText, withSpace) < 0) {
                    // Pulls the bare field name out of the field code text for the error message;
                    // codes in any other spacing stay unchanged.
                    missingMergeFields.Add(Regex.Replace(templateFieldCodeText, @"( MERGEFIELD  )(.*)(  \\\* MERGEFORMAT )", "$2"));
                }
            }

            if (missingMergeFields.Count > 0) {
                String error =
                      new StringBuilder().Append("Die Validierung der Merge-Felder schlug fehl. Es wurden Unterschiede bei den Merge-Feldern [")
                          .Append(string.Join(",", missingMergeFields))
                          .Append("] zwischen der Vorlagedatei ")
                          .Append("und der Datenquelle entdeckt.")
                          .ToString();
                logger.Error(error);
                throw new VxoException(error);
            }

            if (logger.IsDebugEnabled) {
                logger.Debug("Validating merge fields successfull.");
            }
        }

        /// <summary>
        /// Validates the file referenced by templateFileName.
        /// </summary>
        /// <param name="templateFileName">Name of the template.</param>
        /// <returns>Validated or selected file.</returns>
        public static string validateTemplateFilename(string templateFileName) {
            // invoke File Selection Dialog if required
            // wenn File Selection dialog abgebrochen wird, templateFilenameChecked == null, und ein Fehler wird geworfen
            if ("FILE_SOURCE_FILESYSTEM".Equals(templateFileName)) {
                templateFileName = new StaThreadFileDialog().OpenFileDialog("VENTA Outlook Add-In - Bitte wählen Sie eine Dokumentenvorlage aus ...", "Vorlage-Dateien (*.dot,*.dotx)|*.dot; *.dotx");
                
                if (templateFileName == null) {
                    // Benutzer hat abgebrochen
                    throw new CancellationException(MessageID.TEMPLATE_FILE_SELECTION_CANCELED.ToString());
                }
            }

            // validate template file
            String error = "Invalid TemplateFilename: " + templateFileName;
            // Every path, whether passed in or chosen in the dialog, must exist on disk; otherwise
            // a VxoException is thrown.
            if (!File.Exists(templateFileName)) {
                logger.Error(error);
                throw new VxoException(error);
            }

            return templateFileName        ;
        }

        /// <summary>
        /// Deletes the passed file if its returned by <see cref="System.IO.File.Exists"/> == <see langword="true"/> and
        /// logs a warning if the passed parameter is <see langword="null"/>.
        /// </summary>
        /// <param name="csvTempFileName">File name to delete.</param>
        public static void removeTempCSVFile(string csvTempFileName) {
            // A null filename only logs a warning and never throws, so this can be called from
            // finally blocks even when the CSV was never written.
            if (csvTempFileName != null) {
                if (File.Exists(csvTempFileName)) {
                    if (logger.IsDebugEnabled) {
                        logger.Debug("Removing CSV-File.");
                    }
                    File.Delete(csvTempFileName);
                } else {
                    // No file exist for given filename
                    if (logger.IsDebugEnabled) {
                        logger.Debug("CSV-File already deleted.");
                    }
                    return;
                }
            } else {
                // DataSource=null
                if (logger.IsWarnEnabled) {
                    logger.Warn("CSV-TempFileName is null.");
                }
            }
        }

        /// <summary>
        /// Formats a given data grid into a CSV string and stores it in a temporary file.
        /// </summary>
        /// <param name="dataGrid">Data grid to be formatted.</param>
        /// <returns>Name of temporary file, the grid is stored in.</returns>
        /// <exception cref="VxoException">Exception thrown, if errors occur during formatting </exception>
        public static string formatDataSource(DataGrid dataGrid) {
           
            String action = "Writing DataGridValues to CSV-File ";
            if (logger.IsDebugEnabled) {
                logger.Debug(action + "...");
            }

            if (dataGrid == null) {
                throw new VxoException("DataGrid object must not be NULL.");
            }
            // A grid must have at least one column, because the header line becomes the merge
            // field names.
            if ((dataGrid.getColumnNames() == null) || (dataGrid.getColumnCount() == 0)) {
                throw new VxoException("DataGrid column headers not found.");
            }

            // Schreiben der Spaltennamen
            try {
                StringBuilder csv = new StringBuilder();
                // write column header
                writeColumns(dataGrid.getColumnNames(), csv);

                // write rows
                foreach (string[] row in dataGrid.Rows()) {
                    writeColumns(row, csv);
                }

                // write csv string to file
                string csvFileName = Path.GetTempPath() + "vxo_" + Guid.NewGuid().ToString() + ".csv";
                // Written as UTF-8 so that non-ASCII values survive when Word auto-detects the
                // encoding.
                File.WriteAllText(csvFileName, csv.ToString(), Encoding.UTF8);

                if (logger.IsDebugEnabled) {
                    logger.Debug(action + "successful.");
                }
                return csvFileName;
            } catch (Exception e) {

                logger.Debug(action + "failed.", e);
                throw new VxoException(action + "failed.", e);
            }
        }

        /// <summary>
        /// Encloses the columns specified by row with quotes if their value contains ';' (delimitor character used by CVS-File)
        /// and appends them to the StringBuilder.
        /// </summary>
        /// <param name="row">Row containing the columns</param>
        /// <param name="csv">StringBuilder to enclose the columns into.</param>
        private static void writeColumns(string[] row, StringBuilder csv) {
            int columnNumber = 1;
            foreach (string column in row) {
                // Null cells become empty fields, and values containing ';', a quote or a line
                // break are wrapped in quotes, with their quotes doubled.
                csv.Append((null == column) ? "" : ((column.IndexOfAny(new[] { ';', '"', '\r', '\n' }) >= 0) ? "\"" + column.Replace("\"", "\"\"") + "\"" : column));
                // Fields are separated by ';' and the last one is followed by a newline; for
                // example ["a","b;c",null] becomes a;"b;c"; plus a line break.
                if (columnNumber < row.Length) {
                    csv.Append(";");
                } else {
                    csv.Append(Environment.NewLine);
                }
                columnNumber++;
            }
        }

        /// <summary>
        /// Set the visibility of the application window.
        /// </summary>
        /// <param name="visible">Flag, wether to display the application or not.</param>
        /// <exception cref="VxoException">VxoException Thrown if any errors occurs during setting the visibility.</exception>
        public void setVisibility(bool visible) {
            String action = "Setting visibility of application window to \"" + visible + "\" ";
            if (logger.IsDebugEnabled) {
                logger.Debug(action + "...");
            }

            try {
                wordApplication = getApplicationObject(wordApplication);
                if (visible) {
                    // Once Word has been made visible it counts as already running, so
                    // releaseWordApplication will not quit it afterwards.
                    wordApplication.WasRunning = true;
                }
                wordApplication.Application.Visible = visible;
                if (logger.IsDebugEnabled) {
                    logger.Debug(action + "successful.");
                }
            } catch (Exception e) {
                // Releases Word only on failure; on success the cached instance stays so later
                // calls can reuse it.
                releaseWordApplication(wordApplication);
                logger.Error(action + "failed.", e);
                throw new VxoException(MessageID.APPLICATION_SET_VISIBILITY_ERROR, e);
            }
        }

        public static WordApplication getApplicationObject(WordApplication wordApplication) {
            return getApplicationObject(wordApplication, false);
        }

        public static WordApplication getApplicationObject(WordApplication wordApplication, bool startNew) {
            // An instance that still holds Word is returned as it is; otherwise (none, or one
            // released before) Word is attached or created.
            if (wordApplication == null || wordApplication.Application == null) {
                wordApplication = new WordApplication();
                if (!startNew) {
                    // GetActiveObject is tried only when a WINWORD process exists, and any failure
                    // there falls through to starting a new instance.
                    if (Process.GetProcessesByName("WINWORD").Count() > 0) {
                        try {
                            wordApplication.Application = Marshal.GetActiveObject("Word.Application") as Microsoft.Office.Interop.Word.Application;
                            wordApplication.WasRunning = true;
                        } catch (Exception) {
                        }
                    }
                }

                if (wordApplication.Application == null) {
                    wordApplication.Application = new Microsoft.Office.Interop.Word.Application();
                    // WasRunning false marks this instance as owned here, so
                    // releaseWordApplication will quit it.
                    wordApplication.WasRunning = false;
                }

                // Uses the first WINWORD process found; this throws if no such process is visible
                // at that point.
                SetForegroundWindow(Process.GetProcessesByName("WINWORD")[0].MainWindowHandle);

            }

            return wordApplication;
        }

        public static WordApplication SetVisible(WordApplication wordApplication, bool visible) {
            if (wordApplication == null) {
                // The new instance is returned, so the caller can release it later.
                wordApplication = TextDocumentService.getApplicationObject(null);
            }

            wordApplication.Application.Visible = visible;
            return wordApplication;
        }

        public static void releaseWordApplication(WordApplication wordApplication) {
            if (wordApplication == null) {
                return;
            }

            // quit Word if it was not running before
            if ((wordApplication.Application != null) && !wordApplication.WasRunning) {
                wordApplication.Application.Quit(Microsoft.Office.Interop.Word.WdSaveOptions.wdDoNotSaveChanges);
                Marshal.FinalReleaseComObject(wordApplication.Application);

                wordApplication.Application = null;
                // This only clears the local parameter; the caller's field keeps its reference,
                // with Application now null.
                wordApplication = null;
            }
        }
    }

    public class WordApplication
    {
        private Microsoft.Office.Interop.Word.Application application;

        public Microsoft.Office.Interop.Word.Application Application
        {
            get { return application; }
            set { application = value; }
        }

        /// <summary>
        /// Defaults to true so that a wrapper never fills in by getApplicationObject is not quit on
        /// release.
        /// </summary>
        private bool wasRunning = true;

        public bool WasRunning
        {
            get { return wasRunning; }
            set { wasRunning = value; }
        }

       
    }

}
