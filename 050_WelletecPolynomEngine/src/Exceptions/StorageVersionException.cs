/*
 * Signals that the storage's version does not match the one this library supports, with a message
 * built from the found version and Environment.StorageVersion, or given directly by the caller.
 */
using System;
using Welletec.Polynom.Common;
using Welletec.Polynom.Engine.Orm.Exceptions;
using Welletec.Polynom.Engine.Resource;
using Environment = Welletec.Polynom.Common.Environment;

namespace Welletec.Polynom.Engine.Exceptions
{
    public class StorageVersionException : InvalidStorageException
    {
        public StorageVersionException(Version storageVersion) : base(
            string.Format(ErrorStrings.StorageVersion, storageVersion,
                Environment.StorageVersion))
        {
        }

        public StorageVersionException(string message) : base(message)
        {
        }
    }
}
