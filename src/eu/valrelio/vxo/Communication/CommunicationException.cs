using System;
using System.Runtime.Serialization;
using static eu.valrelio.vxo.InternalClasses.Consts;

namespace eu.valrelio.vxo.Communication {
    /// <summary>
    /// Represents an error accorded by the vxo-communication-layer
    /// </summary>
    public class CommunicationException : Exception, ISerializable {
        /// <summary>
        /// Exception-Message-ID.
        /// </summary>
        MessageID messageID;
        /// <summary>
        /// Inner Exception
        /// </summary>
        Exception cause;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommunicationException"/> class.
        /// </summary>
        public CommunicationException() {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommunicationException"/> class.
        /// </summary>
        /// <param name="message">The message which describes the exception.</param>
        public CommunicationException(string message) : base(message) {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommunicationException"/> class with
        /// a specified error message and message id.
        /// </summary>
        /// <param name="messageID">Specifies which error has occurred.</param>
        /// <param name="message">The message which describes the exception.</param>
        public CommunicationException(MessageID messageID, string message) : base(message) {
            this.messageID = messageID;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommunicationException"/> class
        /// with a specified error message and a reference to the inner exception that is the cause of
        /// this exception.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="inner">The exception that is the cause of the current exception, or a null reference (Nothing in Visual Basic) if no inner exception is specified.</param>
        public CommunicationException(string message, Exception inner)
            : base(message, inner) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommunicationException"/> class
        /// with serialized data.
        /// </summary>
        /// <param name="info">The System.Runtime.Serialization.SerializationInfo that holds the serialized
        /// object data about the exception being thrown.</param>
        /// <param name="context">The System.Runtime.Serialization.StreamingContext that contains contextual information
        /// about the source or destination.</param>
        protected CommunicationException(SerializationInfo info, StreamingContext context)
            : base(info, context) {
        }

        /// <summary>
        /// Passes the cause's message and the cause to the base, as Message and InnerException.
        /// </summary>
        public CommunicationException(MessageID messageID, Exception e) : base(e?.Message, e) {
            // messageID is set only by this constructor and the MessageID/message one; every other
            // constructor, including deserialization, leaves it at its default value.
            this.messageID = messageID;
            this.cause = e;
        }
    }
}
