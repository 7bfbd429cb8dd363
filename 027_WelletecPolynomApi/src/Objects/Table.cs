/*
 * Models a table with columns, rows, a row count, default column qualifiers and one writable
 * property, ConstraintScope. Getters pass a metadata descriptor and a ref to their backing field
 * to RequestData or EnsureManagedCollection. The ConstraintScope setter goes through SendData
 * instead. GetValue answers the ConstraintScope index by applying GetStrongApiEntity to that
 * field. SetValue accepts only ConstraintScope and RowsCount, the two fields that are not
 * collections. ApplySorting, ResetFilters, ApplyFilters and UpdateAsync each pass this table and a
 * single descriptor to ProxyClient.Execute, with no further arguments.
 */
namespace Welletec.Polynom.Api.Objects
{
    #region Usings

    using Welletec.Polynom.Api.Collections;
    using Welletec.Polynom.Api.Metadata;
    using Welletec.Polynom.Api.Metadata.Metas;
    using Welletec.Polynom.Api.Metadata.Meta;

    #endregion

    /// <summary>
    /// Таблица.
    /// </summary>
    internal class Table : ApiObject, ITable
    {
        #region Constructor

        public Table(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId) { }

        #endregion

        #region Fields

        private ManagedApiCollection _columns;
        private IPropertyOwnerScope _constraintScope;
        private ManagedApiCollection _rows;
        /// <summary>
        /// The count is stored apart from _rows, so RowsCount is read through RequestData rather
        /// than counted from the Rows collection.
        /// </summary>
        private int _rowsCount;
        private ManagedApiCollection _defaultColumnsPropertyQualifiers;

        #endregion

        #region Properties

        /// <summary>
        /// Настройка колонок.
        /// </summary>
        public IApiReadOnlyCollection<ITableColumn> Columns => EnsureManagedCollection<ITableColumn>(Metadata.Meta.Meta.Table.Columns, ref _columns);

        /// <summary>
        /// Область объекта.
        /// </summary>
        public IPropertyOwnerScope ConstraintScope
        {
            get
            {
                return RequestData(Metadata.Meta.Meta.Table.ConstraintScope, ref _constraintScope);
            }
            set
            {
                // The field is passed by reference together with the new value, so SendData can
                // update it. The setter makes no assignment of its own.
                SendData(Metadata.Meta.Meta.Table.ConstraintScope, ref _constraintScope, value);
            }
        }
        /// <summary>
        /// Строки таблицы.
        /// </summary>
        public IApiReadOnlyCollection<ITableRow> Rows => EnsureManagedCollection<ITableRow>(Metadata.Meta.Meta.Table.Rows, ref _rows);

        /// <summary>
        /// Количество строк таблицы.
        /// </summary>
        public int RowsCount => RequestData(Metadata.Meta.Meta.Table.RowsCount, ref _rowsCount);

        /// <summary>
        /// Квалификаторы по умолчанию для столбцов таблицы.
        /// </summary>
        public IApiReadOnlyCollection<IPropertyQualifier> DefaultColumnsPropertyQualifiers => EnsureManagedCollection<IPropertyQualifier>(Metadata.Meta.Meta.Table.DefaultColumnsPropertyQualifiers, ref _defaultColumnsPropertyQualifiers);

        #endregion

        #region Methods

        /// <summary>
        /// Применить сортировку к объекту на сервере.
        /// </summary>
        public void ApplySorting()
        {
            // Nothing in this class enforces an order between ApplySorting, ApplyFilters and
            // ResetFilters. Each call passes only this table and its descriptor.
            ProxyClient.Execute(this, Metadata.Meta.Meta.Table.ApplySorting);
        }

        /// <summary>
        /// Сброс всех примененных фильтров таблицы.
        /// </summary>
        public void ResetFilters()
        {
            ProxyClient.Execute(this, Metadata.Meta.Meta.Table.ResetFilters);
        }

        /// <summary>
        /// Обновить кеш таблицы
        /// </summary>
        public IAsyncOperation UpdateAsync()
        {
            // This is the only command here that returns a value. The IAsyncOperation from
            // ProxyClient.Execute goes to the caller as is.
            return ProxyClient.Execute<IAsyncOperation, ITable>(this, Metadata.Meta.Meta.Table.UpdateAsync);
        }

        /// <summary>
        /// Применить фильтры к объекту на сервере.
        /// </summary>
        public void ApplyFilters()
        {
            ProxyClient.Execute(this, Metadata.Meta.Meta.Table.ApplyFilters);
        }

        #endregion

        #region ApiObject members

        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;
            if (Metadata.Meta.Meta.Table.ConstraintScope.Match(index))
            {
                _constraintScope = (IPropertyOwnerScope)value;
                return true;
            }
            if (Metadata.Meta.Meta.Table.RowsCount.Match(index))
            {
                // This is unboxing to int, so a boxed long such as 5L throws InvalidCastException,
                // and null throws NullReferenceException.
                _rowsCount = (int)value;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Mirrors SetValue for reads, with the base first and then only ConstraintScope, the one
        /// settable property. For any other index, value keeps whatever the base call assigned, and
        /// false is returned.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;

            if (Metadata.Meta.Meta.Table.ConstraintScope.Match(index))
            {
                // The stored field goes through GetStrongApiEntity rather than being returned
                // directly.
                value = GetStrongApiEntity(_constraintScope);
                return true;
            }
            return false;
        }

        #endregion
    }
}
