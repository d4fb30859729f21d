/*
 * Declares a command-line exception type that adds no members of its own, and each of its four
 * constructors forwards to the matching Exception constructor.
 */
using System;

namespace caltevia.velsatro.DataClient.CommandLine {
    class GracefulCommandlineException : Exception
    {
        public GracefulCommandlineException()
        {
        }

        public GracefulCommandlineException(string message) : base(message)
        {
        }

        public GracefulCommandlineException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Serialization constructor, called when an instance is rebuilt from serialized data.
        /// </summary>
        protected GracefulCommandlineException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}
