/*
 * Runs a command through one fixed sequence and turns its outcome into a result record. process
 * first sets the client response, then calls the subclass's processCommand, then wraps either the
 * returned value or the caught exception together with the subclass's type aliases. Subclasses
 * supply only the default script text, optional aliases and the command work itself. pickFile
 * helps them turn a template reference into a local path.
 */
using System;
using System.IO;
using System.Collections.Generic;

using log4net;

using de.c1.valrelio.gwc.common;
using de.c1.valrelio.gwc.common.impl;

using eu.valrelio.vxo.InternalClasses;

namespace eu.valrelio.vxo.Communication.CommandProcessor
{
    public abstract class AbstractCommandProcessor
    {
        internal static readonly ILog logger = LogManager.GetLogger( "Communication" );

        /// <summary>
        /// Exceptions from processCommand never leave this method: they are logged and become a
        /// FAILURE result whose value is an ExceptionDataImpl holding only the message, so callers
        /// check getState() instead of catching. Both outcomes get the command's type and
        /// transaction id "0".
        /// </summary>
        public CommandResultWrapper process( CommandImpl cmd, ClientResponse clientResponse, CommandParameters cmdParams )
        {
            // Runs before processCommand so the processor can still overwrite the response text;
            // each nested process call on the same ClientResponse repeats this step.
            setClientResponse( cmd, clientResponse, getDefaultResponseText() );

            CommandResult cmdRes = new CommandResultImpl();
            try
            {
                if ( logger.IsDebugEnabled )
                {
                    logger.Debug( "Processing command: " + cmd.getType().ToString() );
                }
                object cmdResVal = this.processCommand( cmd, clientResponse, cmdParams );
                if ( logger.IsDebugEnabled )
                {
                    logger.Debug( "Successfully processed command: " + cmd.getType().ToString() );
                }
                cmdRes.setResult( cmdResVal );
                cmdRes.setState( ResultState.COMPLETED );
            }
            catch ( Exception e )
            {
                if ( logger.IsErrorEnabled )
                {
                    logger.Error( "An error occured while processing command: " + cmd.getType().ToString(), e );
                }

                ExceptionDataImpl exceptionData = new ExceptionDataImpl();
                exceptionData.setMessage( e.Message );

                cmdRes.setResult( exceptionData );
                cmdRes.setState( ResultState.FAILURE );
            }
            cmdRes.setType( cmd.getType() );
            cmdRes.setTransactionId( "0" );

            return new CommandResultWrapper( cmdRes, getAdditionalAliases() );
        }

        protected abstract string getDefaultResponseText();

        protected virtual KeyValuePair<string, Type>[] getAdditionalAliases()
        {
            return null;
        }

        /// <summary>
        /// Always switches the response to SCRIPT. A callback name wins over the default: callback
        /// "onDone" gives "setTimeout('onDone()',500);". With neither, the previous response text
        /// stays.
        /// </summary>
        internal void setClientResponse( CommandImpl cmd, ClientResponse clientResponse, string defaultResponseText )
        {
            clientResponse.setState( InternalStates.SCRIPT );

            if ( cmd.getJsCallbackFunction() != null )
            {
                clientResponse.setResponseText( "setTimeout('" + cmd.getJsCallbackFunction() + "()'," + 500 + ");" );
            }
            else if ( defaultResponseText != null )
            {
                clientResponse.setResponseText( defaultResponseText );
            }
        }

        protected abstract object processCommand( CommandImpl cmd, ClientResponse clientResponse, CommandParameters cmdParams );

        /// <summary>
        /// Handles three cases. An existing local path comes back as given.
        /// "FILE_SOURCE_DOWNLOAD|42" downloads document 42 into the temp folder and returns that
        /// path, or null when no attachment header arrives. Anything else yields the literal
        /// "FILE_SOURCE_FILESYSTEM" in place of a path. A download value without '|' throws
        /// IndexOutOfRangeException.
        /// </summary>
        protected string pickFile( string filename, string user, string jobId, string httpSessionId )
        {
            String retVal = null;
            if ( System.IO.File.Exists( filename ) )
            {
                retVal = filename;
            }
            else if ( filename.StartsWith( "FILE_SOURCE_DOWNLOAD" ) )
            {
                retVal = CommandUtils.RetrieveFile( filename.Split( '|' )[1], user, jobId, httpSessionId );
            }
            else
            {
                retVal = "FILE_SOURCE_FILESYSTEM";
            }
            return retVal;
        }
    }
}
