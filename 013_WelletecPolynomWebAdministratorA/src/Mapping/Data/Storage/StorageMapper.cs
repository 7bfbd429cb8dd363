/*
 * Converts a stored `IStorageConfiguration` into the API's `IStorage` model. A null source leaves
 * the destination unchanged.
 */
using Welletec.Polynom.Tools.Config;
using Welletec.Polynom.Web.Administrator.Api.Enums;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Data.Storage;
using System;

namespace Welletec.Polynom.Web.Administrator.Api.Mapping.Data.Storage
{
    public static class StorageMapper
    {
        public static void Map(this IStorage dest, IStorageConfiguration? source)
        {
            if (source == null)
            {
                return;
            }

            dest.DataSource = source.DataSource;
            dest.InitialCatalog = source.InitialCatalog;
            // `Enum.Parse` throws `ArgumentException` when the provider string names no
            // `DbmsTypes` member; for example, "PostgreSql" maps to `DbmsTypes.PostgreSql`.
            dest.ProviderType = Enum.Parse<DbmsTypes>(source.ProviderType);
            dest.Name = source.Name;
            dest.Id = source.Id.ToString();
            dest.Port = source.Port;
            // Only the user name is taken from the authorization info; the password is not placed
            // in the model.
            dest.UserName = source.AuthorizationInfo.UserName;
        }

        public static IStorage ToStorage(this IStorageConfiguration source)
        {
            var target = new Models.Responses.Storage.Storage();
            target.Map(source);
            return target;
        }
    }
}
