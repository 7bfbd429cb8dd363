using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using System;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.BinaryProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.BooleanProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.ColorProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.DateTimeProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.GuidProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.ImageProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.NumericProperties.DoubleProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.NumericProperties.IntegerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.OpticalProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Enum;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Set;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Bool;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Double;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Int;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.String;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TextBasedProperties;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions
{
    /// <summary>
    /// Фабрика для создания объектов дескторов пакета свойств определений
    /// </summary>
    public interface IPropertyDefinitionsPackageFactory : IModelObjectsFactory, IDisposable
    {
        /// <summary>
        /// Создать каталог свойств определений
        /// </summary>
        /// <param name="data">Данные</param>
        /// <returns></returns>
        IPropDefCatalog CreatePropertyDefinitionCatalog(IPropDefCatalogData data);

        /// <summary>
        /// Создать группу свойств определений
        /// </summary>
        /// <param name="data">Данные</param>
        /// <returns></returns>
        IPropDefGroup CreatePropertyDefinitionCatalogNode(IPropDefGroupData data);

        /// <summary>
        /// Создать определение свойства
        /// </summary>
        /// <param name="data">Данные</param>
        /// <returns></returns>
        IPropertyDefinition CreatePropertyDefinition(IPropertyDefinitionData data);

        /// <summary>
        /// Создать определение свойства типа Enum
        /// </summary>
        /// <param name="data">Данные</param>
        /// <returns></returns>
        IEnumPropertyDefinition CreateEnumPropertyDefinition(IEnumPropertyDefinitionData data);

        /// <summary>
        /// Создать элемент определения свойства типа Enum
        /// </summary>
        /// <param name="data">Данные</param>
        /// <returns></returns>
        IEnumPropertyDefinitionItem CreateEnumPropertyDefinitionItem(IEnumPropertyDefinitionItemData data);

        /// <summary>
        /// Создать определение свойства типа Enum с описанием (Bool)
        /// </summary>
        /// <param name="data">Данные</param>
        /// <returns></returns>
        IEnumBoolPropertyDefinition CreateEnumBoolPropertyDefinition(IEnumBoolPropertyDefinitionData data);

        /// <summary>
        /// Создать определение свойства типа Enum с описанием (Double)
        /// </summary>
        /// <param name="data">Данные</param>
        /// <returns></returns>
        IEnumDoublePropertyDefinition CreateEnumDoublePropertyDefinition(IEnumDoublePropertyDefinitionData data);

        /// <summary>
        /// Создать определение свойства типа Enum с описанием (Int)
        /// </summary>
        /// <param name="data">Данные</param>
        /// <returns></returns>
        IEnumIntPropertyDefinition CreateEnumIntPropertyDefinition(IEnumIntPropertyDefinitionData data);

        /// <summary>
        /// Создать определение свойства типа Enum с описанием (String)
        /// </summary>
        /// <param name="data">Данные</param>
        /// <returns></returns>
        IEnumStringPropertyDefinition CreateEnumStringPropertyDefinition(IEnumStringPropertyDefinitionData data);

        /// <summary>
        /// Создать элемент определения свойства типа "Строка списка"
        /// </summary>
        /// <param name="data">Данные</param>
        /// <returns></returns>
        IRowPropertyDefinitionItem CreateRowPropertyDefinitionItem(IRowPropertyDefinitionItemData data);

        /// <summary>
        /// Создать элемент определения свойства типа Enum с описанием
        /// </summary>
        /// <param name="data">Данные</param>
        /// <returns></returns>
        IEnumWithDescriptionItem CreateEnumWithDescriptionItem(IEnumWithDescriptionItemData data);

        /// <summary>
        /// Создать элемент определения свойства типа "Простой список"
        /// </summary>
        /// <param name="data">Данные</param>
        /// <returns></returns>
        ISimpleRowPropertyDefinitionItem CreateSimpleRowPropertyDefinitionItem(ISimpleRowPropertyDefinitionItemData data);

        /// <summary>
        /// Создать элемент определения свойства типа Enum с описанием (Bool)
        /// </summary>
        /// <param name="data">Данные</param>
        /// <returns></returns>
        IEnumBoolItem CreateEnumBoolItem(IEnumBoolItemData data);

        /// <summary>
        /// Создать элемент определения свойства типа Enum с описанием (Double)
        /// </summary>
        /// <param name="data">Данные</param>
        /// <returns></returns>
        IEnumDoubleItem CreateEnumDoubleItem(IEnumDoubleItemData data);

        /// <summary>
        /// Создать элемент определения свойства типа Enum с описанием (Int)
        /// </summary>
        /// <param name="data">Данные</param>
        /// <returns></returns>
        IEnumIntItem CreateEnumIntItem(IEnumIntItemData data);

        /// <summary>
        /// Создать элемент определения свойства типа Enum с описанием (String)
        /// </summary>
        /// <param name="data">Данные</param>
        /// <returns></returns>
        IEnumStringItem CreateEnumStringItem(IEnumStringItemData data);

        /// <summary>
        /// Создать определение свойства типа String
        /// </summary>
        /// <param name="data">Данные</param>
        /// <returns></returns>
        IStringPropertyDefinition CreateStringPropertyDefinition(IStringPropertyDefinitionData data);

        /// <summary>
        /// Создать определение свойства типа Hypertext
        /// </summary>
        /// <param name="data">Данные</param>
        /// <returns></returns>
        IRtfPropertyDefinition CreateRtfPropertyDefinition(IRtfPropertyDefinitionData data);

        /// <summary>
        /// Создать определение свойства типа DateTime
        /// </summary>
        /// <param name="data">Данные</param>
        /// <returns></returns>
        IDateTimePropertyDefinition CreateDateTimePropertyDefinition(IDateTimePropertyDefinitionData data);

        /// <summary>
        /// Создать определение свойства типа Image
        /// </summary>
        /// <param name="data">Данные</param>
        /// <returns></returns>
        IImagePropertyDefinition CreateImagePropertyDefinition(IImagePropertyDefinitionData data);

        /// <summary>
        /// Создать определение свойства типа DoubleProperty
        /// </summary>
        /// <param name="data">Данные</param>
        /// <returns></returns>
        IDoublePropertyDefinition CreateDoublePropertyDefinition(IDoublePropertyDefinitionData data);

        /// <summary>
        /// Создать определение свойства типа IntegerProperty
        /// </summary>
        /// <param name="data">Данные</param>
        /// <returns></returns>
        IIntegerPropertyDefinition CreateIntegerPropertyDefinition(IIntegerPropertyDefinitionData data);

        /// <summary>
        /// Создать определение свойства типа Boolean
        /// </summary>
        /// <param name="data">Данные</param>
        /// <returns></returns>
        IBooleanPropertyDefinition CreateBooleanPropertyDefinition(IBooleanPropertyDefinitionData data);

        /// <summary>
        /// Создать определение свойства типа Color
        /// </summary>
        /// <param name="data">Данные</param>
        /// <returns></returns>
        IColorPropertyDefinition CreateColorPropertyDefinition(IColorPropertyDefinitionData data);

        /// <summary>
        /// Создать определение свойства типа Binary
        /// </summary>
        /// <param name="data">Данные</param>
        /// <returns></returns>
        IBinaryPropertyDefinition CreateBinaryPropertyDefinition(IBinaryPropertyDefinitionData data);

        /// <summary>
        /// Creates a definition of type Set. Its items are created separately with
        /// CreateSetPropertyDefinitionItem.
        /// </summary>
        ISetPropertyDefinition CreateSetPropertyDefinition(ISetPropertyDefinitionData data);
        
        /// <summary>
        /// Создать определение свойства типа Guid
        /// </summary>
        /// <param name="data">Данные</param>
        /// <returns></returns>
        IGuidPropertyDefinition CreateGuidPropertyDefinition(IGuidPropertyDefinitionData data);

        /// <summary>
        /// Создать определение свойства типа Optics
        /// </summary>
        /// <param name="data">Данные</param>
        /// <returns></returns>
        IOpticPropertyDefinition CreateOpticPropertyDefinition(IOpticPropertyDefinitionData data);

        /// <summary>
        /// Создать колонку определения значения свойства типа "Таблица"
        /// </summary>
        /// <param name="data">Данные</param>
        /// <returns></returns>
        ITablePropertyDefinitionColumn CreateTablePropertyDefinitionColumn(ITablePropertyDefinitionColumnData data);
        /// <summary>
        /// Создать строку значения свойства типа "Таблица"
        /// </summary>
        /// <param name="data">Данные</param>
        /// <returns></returns>
        ITablePropertyRow CreateTablePropertyRow(ITablePropertyRowData data);
        /// <summary>
        /// Создать значение свойства типа "Таблица"
        /// </summary>
        /// <param name="data">Данные</param>
        /// <returns></returns>
        ITablePropertyValue CreateTablePropertyValue(ITablePropertyValueData data);
        /// <summary>
        /// Создать определение свойства типа "Таблица"
        /// </summary>
        /// <param name="data">Данные</param>
        /// <returns></returns>
        ITablePropertyDefinition CreateTablePropertyDefinition(ITablePropertyDefinitionData data);
        /// <summary>
        /// Создать колонку значения свойства типа "Таблица"
        /// </summary>
        /// <param name="data">Данные</param>
        /// <returns></returns>
        ITablePropertyValueColumnStored CreateTablePropertyValueColumnStored(ITablePropertyValueColumnData data);

        /// <summary>
        /// Creates an item of a Set definition. It pairs with CreateSetPropertyDefinition.
        /// </summary>
        ISetPropertyDefinitionItem CreateSetPropertyDefinitionItem(ISetPropertyDefinitionItemData data);

        /// <summary>
        /// Unlike the other factory methods, this one takes an existing table value and a
        /// definition column instead of a data object. The resulting column is therefore bound to
        /// both of them. Compare CreateTablePropertyValueColumnStored, which builds a column from
        /// column data alone.
        /// </summary>
        ITablePropertyValueColumn CreateTablePropertyValueColumn(ITablePropertyValue ownerValue, ITablePropertyDefinitionColumn column);
    }
}
