/*
 * Reads and writes the storage-info record through a StorageInfoMapper and checks the connected
 * storage against Environment.StorageVersion. The constructor builds the storage builder first
 * because the mapper is created from it. Check throws StorageVersionException for an unreadable
 * record or a differing version, while TryCheck reports those same outcomes as false.
 */
using System;
using Welletec.Polynom.Common;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Exceptions;
using Welletec.Polynom.Engine.Extensions;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Exceptions;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Resource;
using Welletec.Polynom.Tools;
using Environment = Welletec.Polynom.Common.Environment;

namespace Welletec.Polynom.Engine.Storage
{
    public class StorageInfoRepository : Repository
    {
        internal StorageInfoRepository(IDriver driver)
        {
            StorageBuilder = new StorageInfoStorageBuilder(driver);
            base.Mapper = new StorageInfoMapper(StorageBuilder);
        }

        internal new StorageInfoMapper Mapper => (StorageInfoMapper)base.Mapper;

        public StorageInfo Get()
        {
            // Loads the record with key 0, then overwrites its connection fields with the driver's
            // current values.
            var info = Mapper.Get(0);
            info.ProviderType = Mapper.Driver.ProviderType.ToString();
            info.DataSource = Mapper.Driver.DataSource;
            info.Port = Mapper.Driver.Port;
            info.InitialCatalog = Mapper.Driver.InitialCatalog;
            return info;
        }

        public void Insert(StorageInfo info)
        {
            Mapper.Insert(info);
        }

        public void Update(StorageInfo info)
        {
            Mapper.Update(info);
        }

        public void Check()
        {
            // The connection test sits outside the try, so whatever it throws reaches the caller
            // unchanged instead of becoming a version error.
            StorageBuilder.DatabaseTools.TestConnection();
            StorageInfo storageInfo;
            try
            {
                storageInfo = Get();
            }
            catch (InvalidStorageException)
            {
                // An unreadable record has no version to report, so the message names only the
                // library's supported version.
                throw new StorageVersionException(
                    string.Format(ErrorStrings.PlatformVersion, Environment.StorageVersion));
            }

            if (storageInfo.Version != Environment.StorageVersion)
            {
                throw new StorageVersionException(storageInfo.Version);
            }
        }

        public bool TryCheck()
        {
            // Connection failures still throw here; only an unreadable record or a version
            // mismatch gives false.
            StorageBuilder.DatabaseTools.TestConnection();
            StorageInfo storageInfo;
            try
            {
                storageInfo = Get();
            }
            catch (InvalidStorageException)
            {
                return false;
            }

            if (storageInfo.Version != Environment.StorageVersion)
            {
                return false;
            }

            return true;
        }
    }
}
