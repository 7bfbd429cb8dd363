/*
 * Defines the storage schema for sequences: one table with a clustered Guid primary key and a
 * 64-bit integer value column. The constructor runs the base ConfigureDatabase step as soon as the
 * builder is created.
 */
using System.Data;
using Welletec.Polynom.Engine.Orm;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Sequences
{
    public class SequencesStorageBuilder : StorageBuilder
    {
        #region Constructors

        /// <summary>Конструктор.</summary>
        /// <param name="driver">Драйвер.</param>
        public SequencesStorageBuilder(IDriver driver) : base(driver)
        {
            ConfigureDatabase();
        }

        #endregion

        #region Methods

        protected override void CreateSchema()
        {
            var sequencesTable = Schema.CreateTable(SqSequences);

            var objectIdColumn = sequencesTable.CreateColumn(SqObjectId);
            objectIdColumn.Type = DbType.Guid;

            sequencesTable.CreatePrimaryKey(objectIdColumn).IsClustered = true;

            var valueColumn = sequencesTable.CreateColumn(SqValue);
            // The value is stored as a signed Int64 while ISequence exposes ulong, so values pass
            // through casts in SequencesRepository.Create and ToUpdatePackage.
            valueColumn.Type = DbType.Int64;
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        #endregion

        #region Fields

        /// <summary>
        /// These are the table and column names CreateSchema uses. They are public static fields
        /// rather than constants, so reassigning one changes it for every builder that reads it
        /// afterwards.
        /// </summary>
        public static string SqSequences = "SQ_SEQUENCES";
        public static string SqObjectId = "OBJECTID";
        public static string SqValue = "VALUE";

        #endregion
    }
}
