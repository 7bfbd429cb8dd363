/*
 * Reads a storage configuration file in the current layout and, failing that, in the older V2
 * layout, converting V2 storages into current ones. Read tries the layouts in that order and ends
 * with an empty configuration when neither yields a storage.
 */
using System.Collections.Generic;
using Welletec.Polynom.Tools.Config.Storage.Migration.V2;
using Welletec.Polynom.Tools.Config.Storage.Mapping.Xml;
using Welletec.Polynom.Tools.Config.Storage.Model;
using Configuration = Welletec.Polynom.Tools.Config.Storage.Model.Configuration;

namespace Welletec.Polynom.Tools.Config.Storage.Migration
{
    internal static class ConfigurationConverter
    {
        private static IConfiguration? FromV3(string path)
        {
            var x = ConfigurationXmlRepository.Read(path);
            // A file with no storages counts as not being in this layout, so Read moves on to the
            // V2 reader.
            if (x.Storages.Count == 0)
            {
                return null;
            }

            return ConfigurationXmlConverter.FromXml(x);
        }

        private static IConfiguration? FromV2(string path)
        {
            var x = ConfigurationV2.Read(path);
            List<StorageConfigurationV2>? storages = x.Service?.Storages;
            if (storages != null && storages.Count > 0)
            {
                var configuration = new Configuration();
                foreach (var storage in storages)
                {
                    // CreateStorage throws if two V2 storages share a name, ignoring case.
                    var v3 = configuration.CreateStorage(storage.Name);
                    // V2 has no port, so Port comes from this setter's provider default; an
                    // unrecognised type gets 1433.
                    v3.ProviderType = storage.DbmsType;
                    v3.DataSource = storage.Server;
                    v3.InitialCatalog = storage.Database;
                    var acc = storage.UserAccount;
                    // V2 keeps no password, so it stays null; the integrated security flag carries
                    // over.
                    var info = AuthorizationInfo.Create(acc.UserName, null, acc.IntegratedSecurity);
                    v3.AuthorizationInfo = info;
                }

                return configuration;
            }

            return null;
        }

        public static IConfiguration Read(string path)
        {
            return FromV3(path) ?? FromV2(path) ?? new Configuration();
        }
    }
}
