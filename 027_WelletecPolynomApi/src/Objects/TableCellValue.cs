/*
 * Pairs a property definition with its property value for one table cell. Both getters hand a
 * metadata descriptor and a ref to the backing field to RequestData. SetValue fills those same two
 * fields when the base class does not claim the index.
 */
namespace Welletec.Polynom.Api.Objects
{
    #region Usings

    using Welletec.Polynom.Api.Metadata;
    using Welletec.Polynom.Api.Metadata.Metas;
    using Welletec.Polynom.Api.Metadata.Meta;

    #endregion

    /// <summary>
    /// Значение ячейки таблицы.
    /// </summary>
    internal class TableCellValue : ApiObject, ITableCellValue
    {
        #region Constructor

        public TableCellValue(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId) { }

        #endregion

        #region Fields

        private IPropertyDefinition _propertyDefinition;
        private IPropertyValue _propertyValue;

        #endregion

        #region Properties

        /// <summary>
        /// Определение свойства.
        /// </summary>
        public IPropertyDefinition PropertyDefinition => RequestData(Metadata.Meta.Meta.TableCellValue.PropertyDefinition, ref _propertyDefinition);

        /// <summary>
        /// Значение свойства.
        /// </summary>
        public IPropertyValue PropertyValue => RequestData(Metadata.Meta.Meta.TableCellValue.PropertyValue, ref _propertyValue);

        #endregion

        #region ApiObject members

        /// <summary>
        /// Клиентско-серверный код.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            // The base is tried first, so an index the base handles never reaches the two branches
            // below.
            if (base.SetValue(index, value))
                return true;
            if (Metadata.Meta.Meta.TableCellValue.PropertyDefinition.Match(index))
            {
                _propertyDefinition = (IPropertyDefinition)value;
                return true;
            }
            if (Metadata.Meta.Meta.TableCellValue.PropertyValue.Match(index))
            {
                // A reference cast, so null is stored as null while a mismatched type throws
                // InvalidCastException.
                _propertyValue = (IPropertyValue)value;
                return true;
            }
            // False signals that the index matched neither the base nor either descriptor.
            return false;
        }

        #endregion
    }
}
