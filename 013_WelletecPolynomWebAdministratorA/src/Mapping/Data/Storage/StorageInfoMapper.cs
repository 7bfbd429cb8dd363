/*
 * Copies an engine `StorageInfo` into a new API `IStorageInfo` response model.
 */
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Data.Storage;

namespace Welletec.Polynom.Web.Administrator.Api.Mapping.Data.Storage
{
    public static class StorageInfoMapper
    {
        /// <summary>
        /// Unlike the other mappers, the source is not checked for null; a null source throws on
        /// the first read.
        /// </summary>
        public static void Map(this IStorageInfo dest, StorageInfo source)
        {
            dest.ProviderType = source.ProviderType;
            dest.DataSource = source.DataSource;
            dest.Port = source.Port;
            dest.InitialCatalog = source.InitialCatalog;
            dest.DateOfCreation = source.DateOfCreation;
            // The version is carried over as its string form.
            dest.Version = source.Version.ToString();
        }

        public static IStorageInfo ToStorageInfo(this StorageInfo source)
        {
            var target = new Models.Responses.Storage.StorageInfo();
            target.Map(source);
            return target;
        }
    }
}
