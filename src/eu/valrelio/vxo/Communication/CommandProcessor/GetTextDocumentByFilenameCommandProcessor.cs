/*
 * Takes a filename from the command and places it under the system temp folder. That file is
 * uploaded as a Word document through CommandUtils.SendFile. The command returns a text document
 * holding the uploaded name and the file's last write time, and the local file is then deleted.
 * The path is resolved and checked first and the extension fixed up next. The timestamp is read
 * before the delete because the file is gone afterwards.
 */
using System;
using System.IO;
using System.Linq;
using de.c1.valrelio.jxo;
using de.c1.valrelio.jxo.core;
using de.c1.valrelio.jxo.text;
using eu.valrelio.vxo.InternalClasses;

namespace eu.valrelio.vxo.Communication.CommandProcessor
{
    public class GetTextDocumentByFilenameCommandProcessor : AbstractCommandProcessor, ICommandProcessor
    {
        protected override String getDefaultResponseText()
        {
            return "setTimeout('delayedClick()',800);";
        }

        protected override Object processCommand(
            de.c1.valrelio.gwc.common.impl.CommandImpl cmd,
            ClientResponse clientResponse,
            CommandParameters cmdParams)
        {
            String filename = (String)cmd.getCommandData();

            if (String.IsNullOrEmpty(filename)) // command.commandData check
            {
                String msg = "Command data value must not be NULL or EMPTY.";

                // Logging
                logger.Error(msg);

                throw new CommandException(
                    cmd,
                    Consts.MessageID.CP_COMMAND_DATA_INVALID_ERROR,
                    msg);
            }

            String startFilename = null;

            // A relative name keeps only its last part and is joined to the temp path, so
            // "sub\a.docx" becomes the temp folder plus "a.docx".
            if (!Path.IsPathRooted(filename))
            {
                startFilename = Path.GetTempPath() + Path.GetFileName(filename);
            }
            else
            {
                startFilename = Path.GetFullPath(filename);

                // A rooted path is normalized and must lie inside the temp folder. The trailing
                // separator makes the prefix test exact, so a folder such as "Temp2" next to
                // "Temp" does not pass; the case of the path is ignored.
                String tempFolder = Path.GetFullPath(Path.GetTempPath());

                if (!tempFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    tempFolder += Path.DirectorySeparatorChar;
                }

                if (!startFilename.StartsWith(tempFolder, StringComparison.OrdinalIgnoreCase))
                {
                    String msg = "Command data value must denote a file in the temp folder.";

                    // Logging
                    logger.Error(msg);

                    throw new CommandException(
                        cmd,
                        Consts.MessageID.CP_COMMAND_DATA_INVALID_ERROR,
                        msg);
                }
            }

            String finalFilename = null;
            String extension = Path.GetExtension(startFilename);
            String[] validOfficeExtensions = ".docx,.doc".Split(',');

            // Any other extension gets ".docx" appended, so "a.txt" becomes "a.txt.docx"; the case
            // of the extension does not count.
            if ("".Equals(extension) || !validOfficeExtensions.Contains(extension, StringComparer.OrdinalIgnoreCase))
            {
                finalFilename = startFilename + ".docx";
            }
            else
            {
                finalFilename = startFilename;
            }

            String uploadedFilename = CommandUtils.SendFile(
                finalFilename,
                cmdParams.User,
                cmdParams.HttpSessionId,
                cmdParams.ServerId,
                cmdParams.JobId,
                "application/vnd.openxmlformats-officedocument.wordprocessingml.document");

            // A null name from the upload ends the command with an error before anything is
            // deleted.
            if (uploadedFilename == null)
            {
                throw new CommandException(
                    "Invalid docId returned while uploading file with name: " + finalFilename);
            }

            // The value is stored as UTC FILETIME ticks.
            long lastModified = File.GetLastWriteTimeUtc(finalFilename).ToFileTimeUtc();

            //Hard delete file in temp dir while closing document, bypass recyclebin.
            try
            {
                // A failed delete is only logged at debug level; the command still returns the
                // document.
                File.Delete(finalFilename);
            }
            catch (Exception e)
            {
                logger.Debug("Unable to delete file '" + finalFilename + "'. File possibly opend by another process.", e);
            }

            TextDocumentImpl doc = new TextDocumentImpl();

            doc.setFilename(uploadedFilename);
            doc.setLastModified(lastModified);

            return doc;
        }
    }
}
