/*
 * Declares the generators table schema: an integer CID column as its clustered primary key and a
 * non-null integer OID column. The table and column names are public statics that the mapper also
 * uses for queries and parameter names.
 */
using System;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Interfaces;
using System.Data;

namespace Welletec.Polynom.Engine.Concurrency.Generators
{

    public class GeneratorsStorageBuilder : StorageBuilder
    {
        public GeneratorsStorageBuilder(IDriver driver) : base(driver)
        {
        }

        /// <summary>
        /// These statics are not readonly, so changing one alters both the schema built here and
        /// the commands the mapper generates.
        /// </summary>
        public static string GeneratorsTable = "SYS_GENERATORS";
        public static string ClassIdColumn = "CID";
        public static string ObjectIdColumn = "OID";

        protected override void CreateSchema()
        {
            var table = Schema.CreateTable(GeneratorsTable);
            var column = table.CreateColumn(ClassIdColumn);
            column.Type = DbType.Int32;
            var objectIdColumn = table.CreateColumn(ObjectIdColumn);
            objectIdColumn.Type = DbType.Int32;
            objectIdColumn.Nullable = false;
            table.CreatePrimaryKey(column).IsClustered = true;
        }


    }
}
