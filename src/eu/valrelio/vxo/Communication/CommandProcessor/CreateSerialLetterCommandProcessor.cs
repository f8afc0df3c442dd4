/*
 * Merges a text document with the rows of its data source into serial letters. processCommand
 * takes the document and a flag from the command data and resolves the template via pickFile. It
 * calls TextDocumentService.CreateSerialLetter once for the whole document and, with several rows,
 * once more per row on a new one-row document named after that row's last column. It returns the
 * document or the per-row documents with their data sources cleared.
 */
using System;
using System.IO;
using System.Collections.Generic;

using de.c1.valrelio.gwc.common;
using de.c1.valrelio.gwc.common.impl;
using de.c1.valrelio.jxo.core;
using de.c1.valrelio.jxo.text;
using de.c1.valrelio.jxo.core.dataproc;

using eu.valrelio.vxo.InternalClasses;

using log4net;

namespace eu.valrelio.vxo.Communication.CommandProcessor
{
    public class CreateSerialLetterCommandProcessor : AbstractCommandProcessor, ICommandProcessor
    {

        protected override string getDefaultResponseText()
        {
            return "setTimeout('delayedClickJxoAction()'," + 800 + ");";
        }

        protected override KeyValuePair<string, Type>[] getAdditionalAliases()
        {
            return new KeyValuePair<string, Type>[]{
                new KeyValuePair<string, Type>("set", typeof(TextDocument[])),
                new KeyValuePair<string, Type>("set", typeof(TextDocumentImpl[]))
            };
        }

        protected override object processCommand( CommandImpl cmd, ClientResponse clientResponse, CommandParameters cmdParams )
        {
            TextDocument textDocument = null;
            bool showFirstMailDocument = false;
            DTOMapCommonEntry[] dtoMaps = (DTOMapCommonEntry[]) cmd.getCommandData();
            if ( dtoMaps == null || dtoMaps.Length == 0 )
            {
                string errMsg = "Command data value must not be NULL or EMPTY.";
                logger.Error( errMsg );
                throw new CommandException( cmd, Consts.MessageID.CP_COMMAND_DATA_INVALID_ERROR, errMsg );
            }

            var dictionary = CommandUtils.GetDictionary( dtoMaps );
            // Only the first entry's key type picks the form. With string keys, the document and
            // flag are looked up by name; otherwise the first key the dictionary enumerates is the
            // document and its value the flag. A non-bool flag value throws InvalidCastException.
            if ( dtoMaps[0].getMapEntryKey().GetType() == typeof( string ) )
            {
                object value = null;
                dictionary.TryGetValue( "textDocument", out value );
                textDocument = (TextDocument) value;
                dictionary.TryGetValue( "showFirstMailDocument", out value );
                showFirstMailDocument = ( value != null ? (bool) value : false );
            }
            else
            {
                var keys = dictionary.Keys.GetEnumerator();
                keys.MoveNext();
                textDocument = (TextDocument) keys.Current;
                var values = dictionary.Values.GetEnumerator();
                values.MoveNext();
                showFirstMailDocument = ( values.Current != null ? (bool) values.Current : false );
            }

            if ( textDocument == null )
            {
                string errMsg = "Command data value for textDocument must not be NULL.";
                logger.Error( errMsg );
                throw new CommandException( cmd, Consts.MessageID.CP_COMMAND_DATA_INVALID_ERROR, errMsg );
            }

            // The template may become a temp download path, null, or the marker
            // "FILE_SOURCE_FILESYSTEM"; see pickFile.
            textDocument.setTemplateFilename( pickFile( textDocument.getTemplateFilename(), cmdParams.User, cmdParams.JobId, cmdParams.HttpSessionId ) );

            var textDocService = new eu.valrelio.vxo.Text.TextDocumentService();

            var resultTextDocuments = new List<TextDocument>();
            resultTextDocuments.Add( textDocument );

            var dataGrid = textDocument.getDataSource();

            // With no rows the input document is returned with its data source still attached and
            // no letter created.
            if ( dataGrid.getRowCount() <= 0 )
            {
                if ( logger.IsWarnEnabled )
                {
                    logger.Warn( "Keine Datenzeilen in der Datenquelle vorhanden. Die Erstellung des Serienbriefs wird abgebrochen." );
                }
                return resultTextDocuments.ToArray();
            }

            var filename = textDocument.getFilename();
            var filenameWithoutExtension = Path.GetFileNameWithoutExtension( filename );

            var rowsValues = dataGrid.Rows();

            if ( dataGrid.getRowCount() == 1 )
            {
                var addRowValues = rowsValues[0];
                //最后一个是匹配值，其它的是合并域值
                var matchValue = addRowValues[addRowValues.Length - 1];
                // Example: filename "C:\out\Brief.docx" with last value "4711" becomes
                // "C:\out\Brief_4711.docx"; an empty value leaves the name unchanged. Replace acts
                // on every occurrence of the stem in the full path, so a folder with the same name
                // changes too.
                var singleName = filenameWithoutExtension + ( !String.IsNullOrEmpty( matchValue ) ? "_" + matchValue : "" );
                var newFilename = filename.Replace( filenameWithoutExtension, singleName );
                textDocument.setFilename( newFilename );
            }

            // Runs for any non-empty source with the original document; showFirstMailDocument is
            // passed only here.
            textDocService.CreateSerialLetter( textDocument, false, showFirstMailDocument );
            // With several rows the original leaves the result and each row becomes its own
            // document. Unlike the single-row case the underscore is always added, so an empty
            // value gives "Brief_.docx".
            if ( dataGrid.getRowCount() > 1 )
            {
                resultTextDocuments.Clear();

                var oldColumns = dataGrid.getColumnNames();

                foreach ( var valueRow in rowsValues )
                {
                    //最后一个是匹配值，其它的是合并域值
                    var matchValue = valueRow[valueRow.Length - 1];
                    var newName = filenameWithoutExtension + "_" + matchValue;
                    var newFilename = filename.Replace( filenameWithoutExtension, newName );

                    var addTextDocument = new TextDocumentImpl();
                    addTextDocument.setOpenMethod( Core.Consts.Text.OPEN_AS_NEW_DOC );
                    addTextDocument.setFilename( newFilename );
                    addTextDocument.setTemplateFilename( textDocument.getTemplateFilename() );

                    // Each new grid holds only this row under the original column names.
                    var newDataGrid = new DataGridImpl();
                    newDataGrid.setColumnNames( oldColumns );
                    newDataGrid.addRow( valueRow );
                    addTextDocument.setDataSource( newDataGrid );

                    resultTextDocuments.Add( addTextDocument );

                    textDocService.CreateSerialLetter( addTextDocument, true );
                }
            }

            textDocService.setVisibility( true );
            resultTextDocuments.TrimExcess();
            // Clears the data source on each returned document, so no row data goes back in the
            // result.
            foreach ( var d in resultTextDocuments )
            {
                d.setDataSource( null );
            }
            return resultTextDocuments.ToArray();
        }
    }
}
