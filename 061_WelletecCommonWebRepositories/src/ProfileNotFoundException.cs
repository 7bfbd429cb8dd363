/*
 * Defines two exception types that each offer the usual three constructors; only the profile
 * exception's parameterless constructor supplies a localized default message.
 */
using System;
namespace Welletec.Common.Web.Repositories
{
    public class ProfileNotFoundException : Exception
    {
        /// <summary>
        /// Resources.ProfileNotFound falls back to an empty string when the resource is missing, so
        /// this message can be empty.
        /// </summary>
        public ProfileNotFoundException() : base(Resources.ProfileNotFound)
        {
        }
        public ProfileNotFoundException(string message) : base(message)
        {
        }
        public ProfileNotFoundException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
    public class ProfilesNodeNotFoundException : Exception
    {
        /// <summary>
        /// Unlike ProfileNotFoundException, this leaves the default message to the base Exception.
        /// </summary>
        public ProfilesNodeNotFoundException()
        {
        }
        public ProfilesNodeNotFoundException(string message) : base(message)
        {
        }
        public ProfilesNodeNotFoundException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
