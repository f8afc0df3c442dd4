/*
 * An exception that can carry a message ID along with the usual message and inner exception; the
 * two constructors that take a command set that ID.
 */
using System;
using System.Runtime.Serialization;
using de.c1.valrelio.gwc.common.impl;

namespace eu.valrelio.vxo.InternalClasses
{
  public class CommandException : Exception
  {
    /// <summary>
    /// Holds its default value unless one of the command constructors sets it.
    /// </summary>
    Consts.MessageID messageID;
    public CommandException() { }
    public CommandException(string message) : base(message) { }
    /// <summary>
    /// Calls cmd.getType(), so cmd must not be null; its type follows the message on a new line.
    /// </summary>
    public CommandException(CommandImpl cmd, Consts.MessageID messageID, string message)
        : base(message + Environment.NewLine + "CommandType: " + cmd.getType().ToString())
    {
      this.messageID = messageID;
    }
    public CommandException(string message, Exception inner) : base(message, inner) { }
    protected CommandException(
      SerializationInfo info,
      StreamingContext context)
      : base(info, context) { }
    /// <summary>
    /// The exception message is the message ID's name.
    /// </summary>
    public CommandException(CommandImpl cmd, Consts.MessageID messageID, Exception e) : 
      base (messageID.ToString(), e)
    {
      this.messageID = messageID;
    }
  }
}
