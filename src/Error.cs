using System;

namespace DPFP.Error {
    /// <summary>
    /// Error codes carried by the exceptions that the library throws.
    /// </summary>
    public enum ErrorCodes {
        /// <summary>
        /// The operation failed, for example on invalid input.
        /// </summary>
        DPFP_E_FAILURE,
        /// <summary>
        /// Memory could not be allocated or copied.
        /// </summary>
        DPFP_E_MEMORY
    }

    /// <summary>
    /// The exception thrown when an ID or its source is not valid.
    /// </summary>
    public class InvalidIDException : Exception {
        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidIDException"/> class.
        /// </summary>
        /// <param name="ErrorCode">Code of the error.</param>
        /// <param name="Message">Message of the error.</param>
        /// <param name="InnerException">Exception that caused the error, or null.</param>
        public InvalidIDException(ErrorCodes ErrorCode, string Message, Exception InnerException) : base(Message, InnerException) {
            this.ErrorCode = ErrorCode;
        }

        /// <summary>
        /// Gets the code of the error.
        /// </summary>
        public ErrorCodes ErrorCode { get; }
    }

    /// <summary>
    /// Builds and throws the library's exceptions.
    /// </summary>
    public static class ExceptionFactory {
        /// <summary>
        /// Always throws an <see cref="InvalidIDException"/> with the given code and message.
        /// </summary>
        public static void Throw(ErrorCodes ErrorCode, string Message) {
            Throw(null, ErrorCode, Message);
        }

        /// <summary>
        /// Always throws an <see cref="InvalidIDException"/> with the given code and message, caused by InnerException.
        /// </summary>
        public static void Throw(Exception InnerException, ErrorCodes ErrorCode, string Message) {
            throw new InvalidIDException(ErrorCode, Message, InnerException);
        }
    }
}
