/*
 * Uploads Word files from the temp directory for a list of file names and returns each temp path
 * with the name SendFile gives back. Every name is first mapped into the temp directory, then
 * given a .docx suffix unless it already ends in .doc or .docx. Repeated paths are uploaded once,
 * and each file is deleted after its upload. IsInsideTempPath decides whether a rooted name may be
 * used as given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using de.c1.valrelio.gwc.common.mapped;
using de.c1.valrelio.jxo.core;
using de.c1.valrelio.jxo.text;

using eu.valrelio.vxo.InternalClasses;
using eu.valrelio.vxo.Text;


namespace eu.valrelio.vxo.Communication.CommandProcessor
{
    public class GetTextDocumentsByFilenamesCommandProcessor : AbstractCommandProcessor, ICommandProcessor
    {
        override protected string getDefaultResponseText()
        {
            return "setTimeout('delayedImportClickJxoAction()',800);";
        }

        override protected Object processCommand(de.c1.valrelio.gwc.common.impl.CommandImpl cmd, ClientResponse clientResponse, CommandParameters cmdParams)
        {
            Object commandData = cmd.getCommandData();
            if (commandData == null)
            {
                String message = "Command data value must not be NULL.";
                logger.Error(message);
                throw new CommandException(cmd, Consts.MessageID.CP_COMMAND_DATA_INVALID_ERROR, message);
            }

            List<string> fileNames = commandData != null ?
                new List<string>(CommandUtils.WrapStrings((Object[])commandData)) :
                null;

            // An empty name list is not an error: it only logs a warning and returns an empty
            // array.
            if (fileNames.Count == 0)
            {
                if (logger.IsWarnEnabled)
                {
                    logger.Warn("Es sind keine Dateinamen zum Laden vorhanden.");
                }
                return new DTOMapCommonEntry[0];
            }

            Dictionary<String, String> textDocuments = new Dictionary<string, string>();
            foreach (String filename in fileNames)
            {
                String tmpFile = null;

                // Relative names, and rooted names outside the temp directory, are reduced to
                // their file name and placed in the temp directory, so "C:\docs\letter.doc"
                // becomes the temp path plus "letter.doc". Only rooted names already inside it are
                // kept whole. Checking IsPathRooted first means IsInsideTempPath only ever sees
                // rooted names.
                if(!System.IO.Path.IsPathRooted(filename) || !IsInsideTempPath(filename))
                {
                    tmpFile = System.IO.Path.GetTempPath() + System.IO.Path.GetFileName(filename);
                }
                else
                {
                    tmpFile = filename;
                }

                String tmpWordFile = null;
                String tmpFileExtension = Path.GetExtension(tmpFile);
                String[] validFileTypes = ".docx,.doc".Split(',');

                // Names without ".docx" or ".doc" get ".docx" appended, e.g. "letter.txt" becomes
                // "letter.txt.docx". The comparison ignores case, so ".DOCX" is kept.
                if("".Equals(tmpFileExtension) || !validFileTypes.Contains(tmpFileExtension, StringComparer.OrdinalIgnoreCase))
                {
                    tmpWordFile = tmpFile + ".docx";
                }
                else
                {
                    tmpWordFile = tmpFile;
                }

                // Two names that resolve to the same temp path denote one file, uploaded once.
                if (textDocuments.ContainsKey(tmpWordFile))
                {
                    continue;
                }

                String received = CommandUtils.SendFile(tmpWordFile,
                    cmdParams.User,
                    cmdParams.HttpSessionId,
                    cmdParams.ServerId,
                    cmdParams.JobId,
                    "application/vnd.openxmlformats-officedocument.wordprocessingml.document");

                // temp file löschen
                try
                {
                    // A file that cannot be deleted is only logged at debug level; its entry is
                    // still added and the loop goes on.
                    File.Delete(tmpWordFile);
                }
                catch (Exception ex)
                {
                    logger.Debug("Unable to delete file '" + tmpWordFile + "'. File possibly opend by another process.", ex);
                }

                // The key is the final temp path with any added suffix, which is also what the
                // duplicate check above compares.
                textDocuments.Add(tmpWordFile, received);
            }

            if (textDocuments.Count == 0)
            {
                throw new CommandException("Didn't find any TextDocument(s).");
            }

            DTOMapCommonEntry[] data = new DTOMapCommonEntry[textDocuments.Count];
            int index = 0;
            foreach (var entry in textDocuments)
            {
                data[index] = new DTOMapCommonEntry(entry.Key, entry.Value);
                index++;
            }

            return data;
        }

        /// <summary>
        /// Both paths go through GetFullPath, which resolves segments such as "..". The temp path
        /// is given a trailing separator so that a sibling like "C:\Temp2\a.doc" does not count as
        /// inside "C:\Temp". The prefix test ignores case.
        /// </summary>
        private static bool IsInsideTempPath(String filename)
        {
            String tempPath = Path.GetFullPath(Path.GetTempPath());
            if (!tempPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                tempPath += Path.DirectorySeparatorChar;
            }
            String fullPath = Path.GetFullPath(filename);
            return fullPath.StartsWith(tempPath, StringComparison.OrdinalIgnoreCase);
        }
    }
}
