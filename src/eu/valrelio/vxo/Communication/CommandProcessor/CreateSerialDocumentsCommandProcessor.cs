/*
 * Creates serial emails and serial letters for one command by running the email processor and then
 * the letter processor on the same command, client response and parameters. It returns both result
 * sets under the keys "mailDocuments" and "textDocuments". Between the two runs the text document
 * takes the mail document's template file, so both outputs use one template.
 */
using System;
using System.Collections.Generic;

using log4net;

using de.c1.valrelio.gwc.common;
using de.c1.valrelio.gwc.common.impl;
using de.c1.valrelio.jxo.core;
using de.c1.valrelio.jxo.mail;
using de.c1.valrelio.jxo.text;
using de.c1.valrelio.jxo.core.dataproc;
using eu.valrelio.vxo.InternalClasses;

namespace eu.valrelio.vxo.Communication.CommandProcessor
{
    public class CreateSerialDocumentsCommandProcessor : AbstractCommandProcessor, ICommandProcessor
    {
        protected override string getDefaultResponseText()
        {
            return "setTimeout('delayedClickJxoAction()'," + 800 + ");";
        }

        /// <summary>
        /// Four array types share the alias "set"; a pair array can hold the repeated key.
        /// </summary>
        protected override KeyValuePair<string, Type>[] getAdditionalAliases()
        {
            return new KeyValuePair<string, Type>[]{
                new KeyValuePair<string, Type>("set", typeof(MailDocument[])),
                new KeyValuePair<string, Type>("set", typeof(MailDocumentImpl[])),
                new KeyValuePair<string, Type>("set", typeof(TextDocument[])),
                new KeyValuePair<string, Type>("set", typeof(TextDocumentImpl[]))
            };
        }

        protected override object processCommand( CommandImpl cmd, ClientResponse clientResponse, CommandParameters cmdParams )
        {
            // A nested failure comes back as a FAILURE result, not an exception. It is rethrown
            // with the nested message for the outer process to record, and the letter step is then
            // skipped.
            CommandResultWrapper cmdResWrap = CommandProcessorMapper.Get( de.c1.valrelio.gwc.common.mapped.Type.CREATE_SERIAL_EMAIL ).process( cmd, clientResponse, cmdParams );
            if ( cmdResWrap.CommandResult.getState() == ResultState.FAILURE )
            {
                throw new CommandException( ( (ExceptionDataImpl) cmdResWrap.CommandResult.getResult() ).getMessage() );
            }
            // Values are the objects held in cmd's data, which the letter processor reads again,
            // so the template set below reaches it. A missing mailDocument entry throws
            // NullReferenceException at setTemplateFilename, which process also reports as
            // FAILURE.
            var dictionary = CommandUtils.GetDictionary( (DTOMapCommonEntry[]) cmd.getCommandData() );
            object value = null;
            dictionary.TryGetValue( "mailDocument", out value );
            var mailDocument = (MailDocument) value;
            dictionary.TryGetValue( "textDocument", out value );
            var textDocument = (TextDocument) value;
            if ( textDocument == null )
            {
                string errMsg = "Command data value for textDocument must not be NULL.";
                logger.Error( errMsg );
                throw new CommandException( cmd, Consts.MessageID.CP_COMMAND_DATA_INVALID_ERROR, errMsg );
            }

            textDocument.setTemplateFilename( mailDocument.getTemplateFilename() );
            
            CommandResultWrapper textCmdResWrap = CommandProcessorMapper.Get( de.c1.valrelio.gwc.common.mapped.Type.CREATE_SERIAL_LETTER ).process( cmd, clientResponse, cmdParams );
            if ( textCmdResWrap.CommandResult.getState() == ResultState.FAILURE )
            {
                throw new CommandException( ( (ExceptionDataImpl) textCmdResWrap.CommandResult.getResult() ).getMessage() );
            }
            return new DTOMapCommonEntry[] { new DTOMapCommonEntry( "mailDocuments", cmdResWrap.CommandResult.getResult() ), new DTOMapCommonEntry( "textDocuments", textCmdResWrap.CommandResult.getResult() ) };
        }
    }
}
