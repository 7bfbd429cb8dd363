/*
 * Turns a storage's ProviderType string into DbmsTypes, ignoring case.
 */
using Welletec.Polynom.Common;
using System;

namespace Welletec.Polynom.Tools.Config
{
    public static class StorageConfigurationExtensions
    {
        public static DbmsTypes GetDbmsType(this IStorageConfiguration owner)
        {
            if (!Enum.TryParse<DbmsTypes>(owner.ProviderType, true, out var p))
            {
                // The StorageConfiguration setter treats unknown strings as MsSql, but an
                // unparsable value throws here.
                throw new ArgumentException(nameof(owner.ProviderType));
            }

            return p;
        }
    }
}
