/*
 * Opens a text document for the user. It first points the document's filename at a file of the
 * same name in the system temporary folder, then asks TextDocumentService to display it with
 * visibility switched on.
 */
using System;
using System.IO;
using de.c1.valrelio.gwc.common;
using de.c1.valrelio.gwc.common.impl;
using de.c1.valrelio.jxo.text;
using eu.valrelio.vxo.InternalClasses;
using eu.valrelio.vxo.Core;
using eu.valrelio.vxo.Text;

namespace eu.valrelio.vxo.Communication.CommandProcessor
{
    public class ShowTextDocumentCommandProcessor : AbstractCommandProcessor, ICommandProcessor
    {
        protected override String getDefaultResponseText()
        {
            return null;
        }

		protected override Object processCommand(CommandImpl cmd, ClientResponse clientResponse, CommandParameters cmdParams)
        {
            TextDocument text = (TextDocument)cmd.getCommandData();
			// Only the file name part is kept, so a filename such as dir\report.docx becomes the
			// temp path plus report.docx.
			String path = Path.GetTempPath() + Path.GetFileName(text.getFilename());
            text.setFilename(path);
		
			TextDocumentService textDocumentService = new TextDocumentService();
			textDocumentService.setVisibility(true);
            textDocumentService.Display(text);

            return "success";
        }
    }
}
