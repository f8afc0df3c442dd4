/*
 * Exception for configuration failures that can carry a Consts.MessageID alongside its message.
 * The constructors that take a MessageID store it, and the others leave it at its default.
 */
using System;
using System.Runtime.Serialization;

namespace eu.valrelio.vxo.Config
{
    public class ConfigException : Exception
    {
        #region Private fields
        /// <summary>
        /// Stays at the enum default, its first member OURLOOK_HELPER_TEST_ERROR, unless a
        /// MessageID constructor sets it.
        /// </summary>
        private Consts.MessageID messageID;
        private Exception cause;
        #endregion

        public ConfigException() : base() {}

        public ConfigException(String message) : base(message) {}

        public ConfigException(Consts.MessageID messageID, String message) : base(message) {
            this.messageID = messageID;
        }

        public ConfigException(String message, Exception inner) : base(message, inner) {}

        protected ConfigException(SerializationInfo info, StreamingContext context) : base(info, context) {}

        /// <summary>
        /// The cause's message becomes Message and the cause InnerException.
        /// </summary>
        public ConfigException(Consts.MessageID messageID, Exception e) : base(e?.Message, e) {
            this.messageID = messageID;
            this.cause = e;
        }
    }
}
