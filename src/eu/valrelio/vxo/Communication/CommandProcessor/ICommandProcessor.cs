/*
 * Contract for command handlers: take a command, the client response and the request parameters,
 * and return a wrapped result.
 */
using de.c1.valrelio.gwc.common;
using de.c1.valrelio.gwc.common.impl;
using eu.valrelio.vxo.InternalClasses;
using static eu.valrelio.vxo.InternalClasses.Consts;
using eu.valrelio.vxo.utils;

namespace eu.valrelio.vxo.Communication.CommandProcessor
{
    public interface ICommandProcessor
    {
        CommandResultWrapper process(CommandImpl cmd, ClientResponse clientResponse, CommandParameters cmdParams);
    }
}
