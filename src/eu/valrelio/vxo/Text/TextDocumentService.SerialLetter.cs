using System;
using System.IO;
using de.c1.valrelio.jxo.text;
using eu.valrelio.vxo.Core;

namespace eu.valrelio.vxo.Text {
    public partial class TextDocumentService {

        /// <summary>
        /// Creates a serial letter from the template and data source of the given TextDocument and
        /// saves it under the document's filename (see storeDocumentFilename).
        /// </summary>
        /// <param name="textDocument">TextDocument containing template-filename, data source and filename.</param>
        /// <param name="closeDocument">Close the letter in Word after saving it.</param>
        /// <param name="showDocument">Show Word with the letter.</param>
        public void CreateSerialLetter(TextDocument textDocument, bool closeDocument, bool showDocument) {
            String action = "Creating serial letter ";
            if (logger.IsDebugEnabled) {
                logger.Debug(action + "...");
            }
            if (textDocument == null || textDocument.getDataSource() == null) {
                logger.Error(action + "failed. Document or data source missing.");
                throw new VxoException(Consts.MessageID.TEXT_DOCUMENT_INVALID_DOCUMENT.ToString());
            }
            try {
                String templateFilename = validateTemplateFilename(textDocument.getTemplateFilename());
                textDocument.setTemplateFilename(templateFilename);
                wordApplication = getApplicationObject(wordApplication);
                Microsoft.Office.Interop.Word.Application application = wordApplication.Application;

                ExecuteMailMerge(application, templateFilename, textDocument.getDataSource());

                // The merge result is Word's active document.
                Microsoft.Office.Interop.Word.Document letter = application.ActiveDocument;
                storeDocumentFilename(textDocument, letter);
                textDocument.setFilename(letter.FullName);
                ((TextDocumentImpl)textDocument).setLastModified(File.GetLastWriteTime(textDocument.getFilename()).ToFileTimeUtc());
                if (closeDocument) {
                    letter.Close();
                }
                if (showDocument) {
                    setVisibility(true);
                }
                if (logger.IsDebugEnabled) {
                    logger.Debug(action + "successful.");
                }
            } catch (Exception e) {
                releaseWordApplication(wordApplication);
                if ((e is CancellationException) || (e is VxoException)) {
                    throw;
                }
                logger.Error(action + "failed.", e);
                throw new VxoException(Consts.MessageID.TEXT_DOCUMENT_CREATE_SERIAL_LETTER_ERROR, e);
            }
        }

        /// <summary>
        /// Checks that the template opened for the merge is a mail merge main document, i.e. that
        /// it holds merge fields.
        /// </summary>
        private static void validateTemplateFile(Microsoft.Office.Interop.Word.Application application, string templateFileName) {
            Microsoft.Office.Interop.Word.Document template = application.ActiveDocument;
            if (template == null || template.MailMerge.Fields.Count == 0) {
                String error = "Die Vorlagedatei " + templateFileName + " enthält keine Seriendruckfelder.";
                logger.Error(error);
                throw new VxoException(Consts.MessageID.TEXT_DOCUMENT_INVALID_TEMPLATE_FILE.ToString());
            }
        }
    }
}
