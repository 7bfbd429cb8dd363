/*
 * Creates the storage-info database schema for a driver and runs the base ConfigureDatabase from
 * the constructor. Its CreateSchema adds one table, SYS_STORAGEINFO, with an Int32 ID primary key,
 * a string VERSION column and a DateTime2 DATEOFCREATION column. The table and column names are
 * public static fields, read at the moment the table is created.
 */
using System;
using System.Data;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Tools;
using Environment = Welletec.Polynom.Common.Environment;

namespace Welletec.Polynom.Engine.Storage
{
    public class StorageInfoStorageBuilder : StorageBuilder
    {
        public StorageInfoStorageBuilder(IDriver driver) : base(driver)
        {
            ConfigureDatabase();
        }

        protected override void CreateSchema()
        {
            CreateStorageInfoTable(Schema);
        }

        public static string SysStorageInfo = "SYS_STORAGEINFO";
        public static string SysDateOfCreation = "DATEOFCREATION";
        public static string SysVersion = "VERSION";

        private static void CreateStorageInfoTable(ISchema schema)
        {
            var table = schema.CreateTable(SysStorageInfo);
            var column = table.CreateColumn("ID");
            column.Type = DbType.Int32;
            table.CreatePrimaryKey(column);

            column = table.CreateColumn(SysVersion);
            column.Type = DbType.String;

            column = table.CreateColumn(SysDateOfCreation);
            column.Type = DbType.DateTime2;
        }
    }
}
