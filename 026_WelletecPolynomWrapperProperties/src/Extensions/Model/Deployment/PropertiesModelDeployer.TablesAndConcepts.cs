/*
 * Builds parts of a property model: catalog nodes that group definitions, string and table
 * property definitions registered through a definitions registry, and concepts that expose those
 * definitions through persistent property sources. Each public method returns what it creates so
 * the caller can pass it on. A catalog node becomes the owner group for the string definitions,
 * and those definitions are then handed to the concept builders. Definitions must therefore exist
 * before any concept or table column that refers to them. A private helper picks an enumeration
 * item by identifier and makes it the default for one table column.
 */
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Enum;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TextBasedProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;
using System;
using System.Linq;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Deployment
{
    public static partial class PropertiesModelDeployer
    {
        #region ParameterDefinition

        public static IPropDefGroup CreateDynamicValueElementFactoryTableRowPropertyDefinitionCatalog(IPropDefGroup partLibProperties)
        {
            // The node always gets the fixed catalog identifier, so each parent group passed in
            // receives a node with the same identifier.
            return partLibProperties.CreatePropertyDefinitionCatalogNode(DynamicValueElementFactoryTableRowId, "Вычисляемые значения");
        }

        public static IStringPropertyDefinition CreateDynamicValueDimensionTypeStringPropertyDefinition(IPropertyDefinitionsPackageRegistry propDefRegistry, IPropDefGroup dynamicValueElementFactoryTableRowProperties)
        {
            return propDefRegistry.CreateStringPropertyDefinition(Definitions.DynamicValueDimensionTypeId, dynamicValueElementFactoryTableRowProperties,
                "Вычисляемое значение типоразмера", "@DynamicValueDimensionTypeProp");
        }

        public static IConcept CreateDynamicValueElementFactoryTableRowConcept(IConcept partlibRootConcept,
            IStringPropertyDefinition dynamicValueDimensionType, IStringPropertyDefinition dynamicValueDesignationK3d)
        {
            // Both definitions are only referenced here, so the caller has to create them first
            // with the two string-definition methods in this class.
            var DynamicValueElementFactoryTableRow = partlibRootConcept.CreateSubConcept(Concepts.DynamicValueElementFactoryTableRowId, "Вычисляемые значения", "@DynamicValueElementFactoryTableRow");
            // Both sources use Persistent storage, and they are attached in the order given:
            // dimension type first, then designation.
            DynamicValueElementFactoryTableRow.CreatePropertySource(dynamicValueDimensionType, CoreObjectStorageType.Persistent);
            DynamicValueElementFactoryTableRow.CreatePropertySource(dynamicValueDesignationK3d, CoreObjectStorageType.Persistent);

            return DynamicValueElementFactoryTableRow;
        }

        public static IStringPropertyDefinition CreateDynamicValueDesignationK3dStringPropertyDefinition(IPropertyDefinitionsPackageRegistry propDefRegistry, IPropDefGroup dynamicValueElementFactoryTableRowProperties)
        {
            return propDefRegistry.CreateStringPropertyDefinition(Definitions.DynamicValueDesignationK3dId, dynamicValueElementFactoryTableRowProperties,
                "Вычисляемое значение обозначения в КОМПАС-3D", "@DynamicValueDesignationK3dProp");
        }

        public static ITablePropertyDefinition CreateElementFactoryCodePropDefTable(IPropertyDefinitionsPackageRegistry propDefRegistry, IPropDefGroup partLibElementProperties)
        {
            return propDefRegistry.CreatePropDefTable(Definitions.ElementFactoryCodeId, partLibElementProperties,
                "Код в конструкторе компонентов", "@ElementFactoryCode");
        }
        #endregion
        #region LoodsmanConcepts

        public static IConcept CreateLoodsmanDocsConcept(IConcept externalObjectsConcept, ITablePropertyDefinition loodsmanSrcDocsTable)
        {
            // Delegates to the generic concept builder and adds a description, giving the new
            // concept exactly one persistent source bound to the given table definition.
            return CreateConcept(externalObjectsConcept, loodsmanSrcDocsTable,
                Concepts.LoodsmanDocsId, "Документы ЛОЦМАН:PLM", "@LoodsmanDocs",
                "Понятие описывает существующие ассоциации объекта ПОЛИНОМ:MDM с документами ЛОЦМАН:PLM, " +
                "файлы которых могут выступать источниками при интеграции с КОМПАС-3D");
        }
        #endregion
        #region PartLibConcepts

        public static ITablePropertyDefinition CreatePropertyLoodsmanScrPropDefTable(IPropertyDefinitionsPackageRegistry propDefRegistry, IPropDefGroup loodsmanProperties)
        {
            return CreateTablePropertyDefinition(propDefRegistry, loodsmanProperties, Definitions.LoodsmanSrcDocsTableId,
                "Документы-источники файлов ЛОЦМАН:PLM", "@LoodsmanSrcDocsTable");
        }

        public static ITablePropertyDefinition CreateTablePropertyDefinition(IPropertyDefinitionsPackageRegistry propDefRegistry, 
            IPropDefGroup ownerNode, Guid id, string name, string code)
        {
            // Passes its arguments through unchanged, so callers choose the identifier, unlike the
            // fixed-identifier creators in this class.
            return propDefRegistry.CreatePropDefTable(id, ownerNode, name, code);
        }

        public static IPropertySource CreatePropertySourceInTablePropertyDefinition(ITablePropertyDefinition tablePropertyDefinition, IPropertyDefinition propertyDefinition)
        {
            return tablePropertyDefinition.CreatePropertySource(propertyDefinition, CoreObjectStorageType.Persistent);
        }

        public static IConcept CreateConcept(IConcept rootConcept, IPropertyDefinition propertyDefinition, Guid id, string name, string code, string? description = null)
        {
            // The new concept gets exactly one property source, always with Persistent storage.
            var newConcept = rootConcept.CreateSubConcept(id, name, code);
            newConcept.CreatePropertySource(propertyDefinition, CoreObjectStorageType.Persistent);

            // A null description leaves Description as the sub-concept was created, while an empty
            // string is still assigned.
            if (description is not null)
                newConcept.Description = description;

            return newConcept;
        }
        #endregion

        private static void SetDefaultValueForTablePropDefColumn(ITablePropertyDefinition loodsmanSrcDocsTable, IPropertySource propertySource,
            IEnumPropertyDefinition propertyDefinition, IPropertiesModelRegistry registry, string guidProperty)
        {
            // The column is found through the property source, so that source must belong to this
            // table definition.
            var column = loodsmanSrcDocsTable.GetTablePropertyDefinitionColumn(propertySource);
            // guidProperty must be valid Guid text, or Guid.Parse throws FormatException. The
            // parse runs inside the lambda once for each item checked, and First throws
            // InvalidOperationException when no item has that identifier.
            var item = propertyDefinition.Items.First(item => item.Id == Guid.Parse(guidProperty));
            SetDefaultEnumItem(column, item, registry);
        }

        public static IPropertySource CreateElementFactoryCodePropertySourceInPartLibComponentLibConcept(IConcept partLibComponentLibConcept, ITablePropertyDefinition elementFactoryCode)
        {
            var propertySource = partLibComponentLibConcept.CreatePropertySource(elementFactoryCode, CoreObjectStorageType.Persistent);
            // The cast throws InvalidCastException if the concept returns a source that is not a
            // contract source.
            var contractSource = (IContractPropertySource)partLibComponentLibConcept.GetConceptPropertySource(propertySource);
            // The hidden and dynamic flags are set on the concept-level contract source, while the
            // method returns the source created on the line above.
            contractSource.IsHidden = true;
            contractSource.IsDynamic = true;

            return propertySource;
        }
    }
}
