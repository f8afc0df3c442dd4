using System;

namespace eu.valrelio.vxo.Core
{
    /// <summary>
    /// Error of the document services; the message id becomes the message text.
    /// </summary>
    public class VxoException : Exception
    {
        private Consts.MessageID messageID;

        public VxoException(String message) : base(message) {}

        public VxoException(String message, Exception inner) : base(message, inner) {}

        public VxoException(Consts.MessageID messageID, Exception e) : base(messageID.ToString(), e)
        {
            this.messageID = messageID;
        }
    }
}
