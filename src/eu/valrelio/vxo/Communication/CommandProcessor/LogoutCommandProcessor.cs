/*
 * Handles logout by removing the online client session registered under the request's HTTP session
 * id, then answers "success". No default response text is supplied.
 */
using System;
using de.c1.valrelio.gwc.common;
using de.c1.valrelio.gwc.common.impl;
using eu.valrelio.vxo.InternalClasses;
using eu.valrelio.vxo.Core;

namespace eu.valrelio.vxo.Communication.CommandProcessor
{
    public class LogoutCommandProcessor : AbstractCommandProcessor, ICommandProcessor
    {
        protected override String getDefaultResponseText()
        {
            return null;
        }

		protected override Object processCommand(CommandImpl cmd, ClientResponse clientResponse, CommandParameters cmdParams)
        {
            OnlineClient.RemoveSession(cmdParams.HttpSessionId);

            return "success";
        }
    }
}
