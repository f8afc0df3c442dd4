/*
 * Pairs a command result with the alias list from the processor's getAdditionalAliases. The list
 * may be null, the base default, and may repeat a name such as "set" for several types, which a
 * dictionary could not hold.
 */
using System;
using System.Collections.Generic;

using de.c1.valrelio.gwc.common;

namespace eu.valrelio.vxo.InternalClasses
{
    public class CommandResultWrapper
    {
        #region constructor
        public CommandResultWrapper() { }

        public CommandResultWrapper(CommandResult CommandResult, KeyValuePair<string, Type>[] AdditionalAliasses)
        {
            this.CommandResult = CommandResult;
            this.AdditionalAliasses = AdditionalAliasses;
        }
        #endregion
        #region getter / setter
        public CommandResult CommandResult
        {
            get;
            set;
        }

        public KeyValuePair<string, Type>[] AdditionalAliasses
        {
            get;
            set;
        }
        #endregion
    }
}
