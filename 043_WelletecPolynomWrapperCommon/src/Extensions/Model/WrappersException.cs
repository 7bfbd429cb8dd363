using System;

#pragma warning disable S3925 // "ISerializable" should be implemented correctly

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model
{
    /// <summary>
    /// Wrapper's error
    /// </summary>
    public class WrappersException : InvalidOperationException
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message"></param>
        /// <param name="innerException"></param>
        public WrappersException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="message"></param>
        /// <param name="args"></param>
        public WrappersException(string message, params object[] args)
            : base(string.Format(message, args))
        {
        }

        /// <summary>
        /// Original exception given by Polynom engine
        /// </summary>
        public Exception OriginalException { get; set; }

        /// <summary>
        /// Check if argument is null and throw an exception
        /// </summary>
        /// <param name="item">Checked object</param>
        /// <param name="message">Exception message</param>
        /// <param name="wrapperExceptionMessage">Exception message format</param>
        public static void ValidateNotNull(object item, string message, string wrapperExceptionMessage)
        {
            // The message argument fills the {0} placeholder of wrapperExceptionMessage. For
            // example, "Missing: {0}" with "name" gives "Missing: name".
            if (item == null)
            {
                throw new WrappersException(string.Format(
                    wrapperExceptionMessage, message));
            }
        }
    }
}
