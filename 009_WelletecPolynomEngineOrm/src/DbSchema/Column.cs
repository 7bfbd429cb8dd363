using System;
using System.Data;

using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema
{
    /// <summary>
    /// Описывает колонку таблицы
    /// </summary>
    internal abstract class Column : RelationalElement, IColumn
    {
        public bool Nullable { get; set; } = true;

        protected Column(string name, IColumnOwnership table)
            : base(name)
        {
            // Every column needs an owner, because Driver and IsBlob reach the dialect through
            // Table.
            Table = table ?? throw new ArgumentNullException(nameof(table));
        }

        /// <summary>
        /// Возвращает таблицу
        /// </summary>
        public IColumnOwnership Table { get; }

        public override IDriver Driver => Table.Driver;

        /// <summary>
        /// Возвращает или задает значение по умолчанию
        /// </summary>
        public object DefaultValue { get; set; }

        /// <summary>
        /// Возвращает или задает генерируемое отношением (свойством) значение
        /// </summary>
        public bool IsIdentity
        {
            get => _isIdentity;
            set
            {
                // An identity column can never be nullable, so setting true forces Nullable to
                // false. Setting false leaves Nullable unchanged.
                _isIdentity = value;
                if (_isIdentity)
                    Nullable = false;
            }
        }

        private bool _isIdentity;

        /// <summary>
        /// Возвращает или задает длину колонки
        /// </summary>
        public int Length { get; set; }

        /// <summary>
        /// Возвращает или задает точность колонки
        /// </summary>
        public int Precision { get; set; }

        /// <summary>
        /// Возвращает или задает количество знаков после паятой (если тип колонки Number)
        /// </summary>
        public int Scale { get; set; }

        /// <summary>
        /// Возвращает или задает тип поля
        /// </summary>
        public DbType Type { get; set; }

        /// <summary>
        /// Возвращает или задает уникальность значения в колонке
        /// </summary>
        public bool Unique { get; set; }

        /// <summary>
        /// Требуется ли смарт-блоб
        /// </summary>
        public bool IsBlob
        {
            // A string counts as a blob only when its Length is strictly above the dialect limit.
            // Every binary column is a blob whatever its length.
            get => (Type == DbType.String && Length > Driver.Dialect.MaxSizeForLengthLimitedString) || Type == DbType.Binary;
        }

        public bool IsString
        {
            get => Type == DbType.String;
        }
    }
}
