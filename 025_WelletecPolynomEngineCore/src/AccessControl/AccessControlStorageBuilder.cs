/*
 * Describes the storage schema for access control through the ORM schema interfaces. There are
 * seven tables: subject rights on objects, on object members and on source links, plus default
 * rights keyed by object or by class, each with and without a member name. The public static
 * fields hold the table and column names. Each private Create method takes the schema and adds
 * columns with their types and nullability, then a clustered primary key and, in every table
 * except SC_DEFAULTCLSRGT, one nonclustered index. CreateSchema overrides the base builder and
 * calls these methods in turn on the inherited Schema, while the constructor hands the driver to
 * the base and then calls ConfigureDatabase.
 */
using Welletec.Polynom.Engine.Core.AccessControl;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Core.AccessControl
{
    /// <summary>
    /// Several tables share the same column names, so one set of column-name fields serves all
    /// seven tables.
    /// </summary>
    public class AccessControlStorageBuilder : StorageBuilder
    {
        /// <summary>
        /// Table names, each passed to schema.CreateTable by exactly one of the Create methods
        /// below.
        /// </summary>
        public static string ScRight = "SC_RIGHT";
        public static string ScSourceLinkRight = "SC_SOURCELINKRGT";

        /// <summary>
        /// Default-right tables have no subject columns, so they hold one value per target rather
        /// than one per subject and target.
        /// </summary>
        public static string ScDefaultRight = "SC_DEFAULTRIGHT";
        public static string ScDefaultClassRight = "SC_DEFAULTCLSRGT";
        
        /// <summary>
        /// MEMBERNAME is declared the same way in all three member tables: a non-null String of
        /// length 64 that is always part of the primary key.
        /// </summary>
        public static string ScMemberRight = "SC_MEMBERRGT";
        public static string ScMemberName = "MEMBERNAME";
        
        public static string ScDefaultMemberRight = "SC_DEFAULTMBRRGT";
        public static string ScDefaultClassMemberRight = "SC_DEFAULTCLSMBRRGT";
        /// <summary>
        /// TAG appears only in SC_SOURCELINKRGT, where it is a non-null Guid and the last primary
        /// key column.
        /// </summary>
        public static string ScTag = "TAG";


        /// <summary>
        /// In every table CLASSID is Int16 and OBJECTID is Int32.
        /// </summary>
        public static string ScClassId = "CLASSID";
        public static string ScObjectId = "OBJECTID";
        
        /// <summary>
        /// The subject columns use the same types as the target (Int32 object id, Int16 class id),
        /// so a subject is identified the same way as any object.
        /// </summary>
        public static string ScSubjectOid = "SUBJECTOID";
        public static string ScSubjectCid = "SUBJECTCID";
        /// <summary>
        /// VALUE is always Int32. It is declared non-null in the member and source-link tables, but
        /// Nullable is never set for it in SC_RIGHT, SC_DEFAULTRIGHT or SC_DEFAULTCLSRGT.
        /// </summary>
        public static string ScValue = "VALUE";


        /// <summary>
        /// The driver goes to the base builder first, and only then is ConfigureDatabase called.
        /// </summary>
        public AccessControlStorageBuilder(IDriver driver) : base(driver)
        {
            ConfigureDatabase();
        }


        // Реализация команды создания объектных прав на объекты
        private void CreateRightTable(ISchema schema)
        {
            // One VALUE per subject (SUBJECTOID, SUBJECTCID) and target object (CLASSID,
            // OBJECTID).
            var tableScRight = schema.CreateTable(ScRight);

            IColumn columnSubjectId = tableScRight.CreateColumn(ScSubjectOid);
            columnSubjectId.Type = System.Data.DbType.Int32;
            columnSubjectId.Nullable = false;

            var columnSubjectClassId = tableScRight.CreateColumn(ScSubjectCid);
            columnSubjectClassId.Type = System.Data.DbType.Int16;
            columnSubjectClassId.Nullable = false;

            IColumn columnClassId = tableScRight.CreateColumn(ScClassId);
            columnClassId.Type = System.Data.DbType.Int16;
            columnClassId.Nullable = false;

            IColumn columnObjectId = tableScRight.CreateColumn(ScObjectId);
            columnObjectId.Type = System.Data.DbType.Int32;
            columnObjectId.Nullable = false;

            IColumn columnValue = tableScRight.CreateColumn(ScValue);
            // Nullable is left unset here, unlike the VALUE column of the member and source-link
            // tables.
            columnValue.Type = System.Data.DbType.Int32;

            // 		PRIMARY KEY CLUSTERED (SUBJECTOID ASC, SUBJECTCID ASC, CLASSID ASC, OBJECTID ASC)
            IPrimaryKey pkScRight = tableScRight.CreatePrimaryKey(columnSubjectId);
            // CreatePrimaryKey takes the first key column and AddColumn appends the rest in key
            // order, so the key runs subject first, then target, as in the SQL comment above.
            pkScRight.AddColumn(columnSubjectClassId);
            pkScRight.AddColumn(columnClassId);
            pkScRight.AddColumn(columnObjectId);
            pkScRight.IsClustered = true;


            // Индекс
            // INDEX [SCRIGHT_OBJECTID_INDEX] NONCLUSTERED (CLASSID, OBJECTID) INCLUDE(SUBJECTOID, SUBJECTCID, VALUE),	
            IIndex scRightIndex = tableScRight.CreateIndex();
            // The index leads with the target object, unlike the subject-first key, and carries
            // the other columns as included columns. A query for all rights on one object can
            // therefore be served from this index alone.
            scRightIndex.AddColumn(columnClassId);
            scRightIndex.AddColumn(columnObjectId);
            scRightIndex.AddIncludeColumn(columnSubjectId);
            scRightIndex.AddIncludeColumn(columnSubjectClassId);
            scRightIndex.AddIncludeColumn(columnValue);
        }

        // Реализация команды создания прав по умолчанию на объекты
        private void CreateDefaultRightTable(ISchema schema)
        {
            // One default VALUE per target object, with no subject.
            var tableDefaultRight = schema.CreateTable(ScDefaultRight);

            IColumn columnClassId = tableDefaultRight.CreateColumn(ScClassId);
            columnClassId.Type = System.Data.DbType.Int16;
            columnClassId.Nullable = false;

            IColumn columnObjectId = tableDefaultRight.CreateColumn(ScObjectId);
            columnObjectId.Type = System.Data.DbType.Int32;
            columnObjectId.Nullable = false;

            IColumn columnValue = tableDefaultRight.CreateColumn(ScValue);
            columnValue.Type = System.Data.DbType.Int32;

            // 		PRIMARY KEY CLUSTERED (CLASSID ASC, OBJECTID ASC)
            IPrimaryKey pkDefaultRight = tableDefaultRight.CreatePrimaryKey(columnClassId);
            // The key is (CLASSID, OBJECTID), so each object has at most one default row.
            pkDefaultRight.AddColumn(columnObjectId);
            pkDefaultRight.IsClustered = true;

            // Индекс
            // 		INDEX [DEFAULTRGT_OBJECTID_INDEX] NONCLUSTERED (CLASSID, OBJECTID) INCLUDE(VALUE),	
            IIndex defaultRightIndex = tableDefaultRight.CreateIndex();
            // This index has the same key columns, in the same order, as the primary key, with
            // VALUE included.
            defaultRightIndex.AddColumn(columnClassId);
            defaultRightIndex.AddColumn(columnObjectId);
            defaultRightIndex.AddIncludeColumn(columnValue);
        }

        // Реализация команды создания прав по умолчанию по классу для объектов
        private void CreateDefaultClassRightTable(ISchema schema)
        {
            // A single default value per class; CLASSID alone is the key, so there is at most one
            // row per class.
            var table = schema.CreateTable(ScDefaultClassRight);

            var columnClassId = table.CreateColumn(ScClassId);
            columnClassId.Type = System.Data.DbType.Int16;
            columnClassId.Nullable = false;

            // The key is set right after its only column. This table gets no nonclustered index.
            table.CreatePrimaryKey(columnClassId).IsClustered = true;

            // VALUE is added after the key in one expression that sets only its type.
            table.CreateColumn(ScValue).Type = System.Data.DbType.Int32;
        }

        // Реализация команды создания объектных прав на свойства
        private void CreateMemberRightTable(ISchema schema)
        {
            // Same layout as SC_RIGHT, plus MEMBERNAME as a fifth key column. One subject can thus
            // hold a separate value for each member of the same object.
            var tableScRight = schema.CreateTable(ScMemberRight);

            IColumn columnSubjectId = tableScRight.CreateColumn(ScSubjectOid);
            columnSubjectId.Type = System.Data.DbType.Int32;
            columnSubjectId.Nullable = false;

            var columnSubjectClassId = tableScRight.CreateColumn(ScSubjectCid);
            columnSubjectClassId.Type = System.Data.DbType.Int16;
            columnSubjectClassId.Nullable = false;

            IColumn columnClassId = tableScRight.CreateColumn(ScClassId);
            columnClassId.Type = System.Data.DbType.Int16;
            columnClassId.Nullable = false;
            
            IColumn columnObjectId = tableScRight.CreateColumn(ScObjectId);
            columnObjectId.Type = System.Data.DbType.Int32;
            columnObjectId.Nullable = false;

            IColumn columnMemberName = tableScRight.CreateColumn(ScMemberName);
            columnMemberName.Type = System.Data.DbType.String;
            columnMemberName.Length = 64;
            columnMemberName.Nullable = false;

            IColumn columnValue = tableScRight.CreateColumn(ScValue);
            columnValue.Type = System.Data.DbType.Int32;
            // Unlike in SC_RIGHT, VALUE here is explicitly non-null.
            columnValue.Nullable = false;

            // 		PRIMARY KEY CLUSTERED (SUBJECTOID ASC, SUBJECTCID ASC, CLASSID ASC, OBJECTID ASC, MEMBERNAME ASC)
            IPrimaryKey pkScRight = tableScRight.CreatePrimaryKey(columnSubjectId);
            // Key order is subject, class, object, then member name.
            pkScRight.AddColumn(columnSubjectClassId);
            pkScRight.AddColumn(columnClassId);
            pkScRight.AddColumn(columnObjectId);
            pkScRight.AddColumn(columnMemberName);
            pkScRight.IsClustered = true;

            // Индекс
            // INDEX [SCRIGHT_MEMBER_INDEX] NONCLUSTERED (CLASSID, OBJECTID) INCLUDE(SUBJECTOID, SUBJECTCID, MEMBERNAME, VALUE),	
            IIndex scRightIndex = tableScRight.CreateIndex();
            // The index keys on the target object only and includes MEMBERNAME. Looking up one
            // object returns the rows for all its members and subjects.
            scRightIndex.AddColumn(columnClassId);
            scRightIndex.AddColumn(columnObjectId);

            scRightIndex.AddIncludeColumn(columnSubjectId);
            scRightIndex.AddIncludeColumn(columnSubjectClassId);
            scRightIndex.AddIncludeColumn(columnMemberName);
            scRightIndex.AddIncludeColumn(columnValue);
        }

        // Реализация команды создания прав по умолчанию на свойства
        private void CreateDefaultMemberRightTable(ISchema schema)
        {
            // One default value per object and member, with no subject.
            var tableDefaultRight = schema.CreateTable(ScDefaultMemberRight);

            IColumn columnClassId = tableDefaultRight.CreateColumn(ScClassId);
            columnClassId.Type = System.Data.DbType.Int16;
            columnClassId.Nullable = false;

            IColumn columnObjectId = tableDefaultRight.CreateColumn(ScObjectId);
            columnObjectId.Type = System.Data.DbType.Int32;
            columnObjectId.Nullable = false;

            IColumn memberName = tableDefaultRight.CreateColumn(ScMemberName);
            memberName.Type = System.Data.DbType.String;
            memberName.Length = 64;
            memberName.Nullable = false;

            IColumn columnValue = tableDefaultRight.CreateColumn(ScValue);
            columnValue.Type = System.Data.DbType.Int32;
            columnValue.Nullable = false;

            // 		PRIMARY KEY CLUSTERED (CLASSID ASC, OBJECTID ASC, MEMBERNAME ASC)
            IPrimaryKey pkDefaultRight = tableDefaultRight.CreatePrimaryKey(columnClassId);
            // The key is (CLASSID, OBJECTID, MEMBERNAME), so each member of an object has at most
            // one default.
            pkDefaultRight.AddColumn(columnObjectId);
            pkDefaultRight.AddColumn(memberName);
            pkDefaultRight.IsClustered = true;

            // Индекс
            // 		INDEX [DEFAULTRGT_MEMBER_INDEX] NONCLUSTERED (CLASSID, OBJECTID, MEMBERNAME) INCLUDE(VALUE),	
            IIndex defaultRightIndex = tableDefaultRight.CreateIndex();
            // The index columns repeat the primary key columns in the same order, with VALUE
            // included.
            defaultRightIndex.AddColumn(columnClassId);
            defaultRightIndex.AddColumn(columnObjectId);
            defaultRightIndex.AddColumn(memberName);
            defaultRightIndex.AddIncludeColumn(columnValue);
        }

        // Реализация команды создания прав по умолчанию по классу для свойств
        private void CreateDefaultClassMemberRightTable(ISchema schema)
        {
            // One default value per class and member name, applying to the class rather than to
            // one object.
            var table = schema.CreateTable(ScDefaultClassMemberRight);

            var columnClassId = table.CreateColumn(ScClassId);
            columnClassId.Type = System.Data.DbType.Int16;
            columnClassId.Nullable = false;

            var memberName = table.CreateColumn(ScMemberName);
            memberName.Type = System.Data.DbType.String;
            memberName.Length = 64;
            memberName.Nullable = false;

            var value = table.CreateColumn(ScValue);
            value.Type = System.Data.DbType.Int32;
            value.Nullable = false;

            // 		PRIMARY KEY CLUSTERED (CLASSID ASC, MEMBERNAME ASC)
            IPrimaryKey pkDefaultRight = table.CreatePrimaryKey(columnClassId);
            // The key is (CLASSID, MEMBERNAME), at most one row per member of a class.
            pkDefaultRight.AddColumn(memberName);
            pkDefaultRight.IsClustered = true;

            // Индекс
            // 		INDEX [DEFAULTCLSRGT_MEMBER_INDEX] NONCLUSTERED (CLASSID, MEMBERNAME) INCLUDE(VALUE),	
            IIndex defaultRightIndex = table.CreateIndex();
            // The index keys on the same two columns as the primary key and includes VALUE.
            defaultRightIndex.AddColumn(columnClassId);
            defaultRightIndex.AddColumn(memberName);
            defaultRightIndex.AddIncludeColumn(value);
        }

        // Реализация команды создания прав для связи
        private void CreateSourceLinkRightTable(ISchema schema)
        {
            // Rights of a subject on an object through a link, separated by a Guid TAG. The same
            // subject can hold different values on the same object for different tags.
            var tableScRight = schema.CreateTable(ScSourceLinkRight);

            IColumn columnSubjectId = tableScRight.CreateColumn(ScSubjectOid);
            columnSubjectId.Type = System.Data.DbType.Int32;
            columnSubjectId.Nullable = false;

            var columnSubjectClassId = tableScRight.CreateColumn(ScSubjectCid);
            columnSubjectClassId.Type = System.Data.DbType.Int16;
            columnSubjectClassId.Nullable = false;

            IColumn columnClassId = tableScRight.CreateColumn(ScClassId);
            columnClassId.Type = System.Data.DbType.Int16;
            columnClassId.Nullable = false;

            // TAG is created before OBJECTID, but the key below puts OBJECTID before TAG. Column
            // order in the table and key order differ here.
            IColumn columnTag = tableScRight.CreateColumn(ScTag);
            columnTag.Type = System.Data.DbType.Guid;
            columnTag.Nullable = false;

            IColumn columnObjectId = tableScRight.CreateColumn(ScObjectId);
            columnObjectId.Type = System.Data.DbType.Int32;
            columnObjectId.Nullable = false;

            IColumn columnValue = tableScRight.CreateColumn(ScValue);
            columnValue.Type = System.Data.DbType.Int32;
            columnValue.Nullable = false;

            // 		PRIMARY KEY CLUSTERED (SUBJECTOID ASC, SUBJECTCID ASC, CLASSID ASC, OBJECTID ASC, TAG ASC)
            IPrimaryKey pkScRight = tableScRight.CreatePrimaryKey(columnSubjectId);
            // Key order is subject, class, object, then tag, following the SQL comment above.
            pkScRight.AddColumn(columnSubjectClassId);
            pkScRight.AddColumn(columnClassId);
            pkScRight.AddColumn(columnObjectId);
            pkScRight.AddColumn(columnTag);
            pkScRight.IsClustered = true;


            // Индекс
            // INDEX [SCLNKRGT_IDX] NONCLUSTERED (CLASSID, OBJECTID) INCLUDE(SUBJECTOID, SUBJECTCID, TAG, VALUE),	
            IIndex scRightIndex = tableScRight.CreateIndex();
            // The index leads with the target object and includes TAG, so all link rights on one
            // object can be read without the clustered key.
            scRightIndex.AddColumn(columnClassId);
            scRightIndex.AddColumn(columnObjectId);
            scRightIndex.AddIncludeColumn(columnSubjectId);
            scRightIndex.AddIncludeColumn(columnSubjectClassId);
            scRightIndex.AddIncludeColumn(columnTag);
            scRightIndex.AddIncludeColumn(columnValue);
        }


        /// <summary>
        /// Builds all seven tables in a fixed order on the inherited Schema. None of the methods
        /// declares a foreign key between the tables.
        /// </summary>
        protected override void CreateSchema()
        {
            CreateRightTable(Schema);
            CreateMemberRightTable(Schema);
            CreateDefaultRightTable(Schema);
            CreateDefaultClassRightTable(Schema);
            CreateDefaultMemberRightTable(Schema);
            CreateDefaultClassMemberRightTable(Schema);
            CreateSourceLinkRightTable(Schema);
        }
    }
}
