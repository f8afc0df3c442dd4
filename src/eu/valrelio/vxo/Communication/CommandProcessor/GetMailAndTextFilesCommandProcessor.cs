/*
 * Combines two other command processors to return mail files and text documents in one answer. The
 * original command is passed unchanged to the processor mapped to GET_MAILFILE_IDS_BY_EXT_IDS. The
 * filenames entry of its data is then wrapped in a new command that keeps the original type,
 * transaction id and JavaScript callback, and that command goes to the processor mapped to
 * GET_TEXT_DOCUMENTS_BY_FILENAMES. Both results are returned as the mailDocuments and
 * textDocuments entries.
 */
using System;
using System.Collections.Generic;

using de.c1.valrelio.gwc.common.mapped;
using de.c1.valrelio.jxo.core;

using eu.valrelio.vxo.InternalClasses;

using Type = de.c1.valrelio.gwc.common.mapped.Type;

namespace eu.valrelio.vxo.Communication.CommandProcessor
{
    public class GetMailAndTextFilesCommandProcessor : AbstractCommandProcessor, ICommandProcessor
    {
        override protected string getDefaultResponseText()
        {
            return "setTimeout('delayedImportClickJxoAction()',800);";
        }

        override protected Object processCommand(de.c1.valrelio.gwc.common.impl.CommandImpl cmd, ClientResponse clientResponse, CommandParameters cmdParams)
        {
            CommandResultWrapper mailFilenameResult = CommandProcessorMapper
                                                .Get(Type.GET_MAILFILE_IDS_BY_EXT_IDS)
                                                .process(cmd, clientResponse, cmdParams);
            Dictionary<Object, Object> mappedCommandData = CommandUtils.GetDictionary((DTOMapCommonEntry[])cmd.getCommandData());
            // A missing filenames key leaves filenames null, and that null becomes the second
            // command's data as is.
            Object filenames = null;
            mappedCommandData.TryGetValue("filenames", out filenames);
            
            de.c1.valrelio.gwc.common.impl.CommandImpl filenamesCmd = new de.c1.valrelio.gwc.common.impl.CommandImpl();
            filenamesCmd.setCommandData(filenames);
            filenamesCmd.setType(cmd.getType());
            filenamesCmd.setTransactionId(cmd.getTransactionId());
            filenamesCmd.setJsCallbackFunction(cmd.getJsCallbackFunction());

            CommandResultWrapper textFilenameResult = CommandProcessorMapper
                                                .Get(Type.GET_TEXT_DOCUMENTS_BY_FILENAMES)
                                                .process(filenamesCmd, clientResponse, cmdParams);

            return new DTOMapCommonEntry[]
            {
                new DTOMapCommonEntry("mailDocuments", mailFilenameResult.CommandResult.getResult()),
                new DTOMapCommonEntry("textDocuments", textFilenameResult.CommandResult.getResult())
            };
        }
    }
}
