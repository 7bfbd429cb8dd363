/*
 * Supplies deployment steps that add property sources to concepts and create enum property
 * definitions in the property definitions registry. Each enum builder looks up its catalog group
 * and creates the definition with a fixed id, display name and code. It then adds two items, each
 * with a fixed id. The concept helpers attach a property source for a standard property definition
 * and set flags on its contract view. The remaining helpers create a sequence and mark the
 * security-related data permanent.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Deployment;

using System;
using System.Collections.Generic;
using System.Linq;
using Concepts;
using Concepts.Customizing;
using Common.Extensions.Model;
using Contracts;
using PropertyDefinitions;
using BaseProperties.RowProperties.SimpleRow.Enum;

/// <summary>
/// Развертывание модели properties в пространстве знаний.
/// </summary>
public static partial class PropertiesModelDeployer
{
    private static IConceptPropertySource CreateConceptPropertySource(IConcept concept, IPropertyDefinition propertyDefinition, IList<IModelObject> registryOfCreatedObjects = null)
    {
        // The created source goes into the optional list so callers can track what was created.
        // The method returns the concept-level view obtained for that source, not the created
        // source itself.
        var concPropSrc = concept.CreatePropertySource(propertyDefinition);
        registryOfCreatedObjects?.Add(concPropSrc);
        return concept.GetConceptPropertySource(concPropSrc);
    }


    /// <summary>
    /// Создает определение свойства вида перечисление "Режим формирования объекта спецификации".
    /// </summary>
    /// <param name="propDefRegistry">Контракт регистра определений свойств.</param>
    /// <returns>Созданный объект определения перечисления.</returns>
    public static IEnumPropertyDefinition CreatePartLibSpcObjectCreationModeEnumPropertyDefinition(IPropertyDefinitionsPackageRegistry propDefRegistry)
    {
        // The group is looked up by id and must already exist; the new definition is placed under
        // it.
        var propDefGroup = propDefRegistry.GetPropertyDefinitionCatalogNode(PartLibSpecificationPropertiesId);
        var result = propDefRegistry.CreateEnumPropertyDefinition(
            Definitions.PartLibSpcObjectCreationModeId, propDefGroup,
            "Режим формирования объекта спецификации", "@spcObjectCreationMode"
            );

        // Items are added in this order: the assembly-unit choice first, then the component-parts
        // choice.
        result.AddItem(Guid.Parse("F0755694-95E3-4271-B04E-5CCA820F5D6B"), "Сборочная единица");
        result.AddItem(Guid.Parse("7413AD39-FC8A-4FA0-A5F7-AD4CEC9734E5"), "Составные части");

        return result;
    }

    /// <summary>
    /// Создает определение свойства вида перечисление "Отображать внешние переменные модели-источника".
    /// </summary>
    /// <param name="propDefRegistry">Контракт регистра определений свойств.</param>
    /// <returns>Созданный объект определения перечисления.</returns>
    public static IEnumPropertyDefinition CreatePartLibTransferMSourceExternalVariablesEnumPropertyDefinition(IPropertyDefinitionsPackageRegistry propDefRegistry)
    {
        var propDefGroup = propDefRegistry.GetPropertyDefinitionCatalogNode(PartLibViewpointPropertiesId);
        var result = propDefRegistry.CreateEnumPropertyDefinition(
            Definitions.PartLibTransferMSourceExternalVariablesId, propDefGroup,
            "Отображать внешние переменные модели-источника", "@TransferMSourceExternalVariables"
        );

        // The yes item takes its id from a constant declared elsewhere in the class, and the no
        // item from an inline literal. Guid.Parse throws FormatException if either text is not a
        // valid GUID.
        result.AddItem(Guid.Parse(GuidYesTransferMSourceExternalVariables), "Да");
        result.AddItem(Guid.Parse("AF815F30-C997-43D0-9177-818AB4556D77"), "Нет");

        return result;
    }

    /// <summary>
    /// Создает определение свойства вида перечисление "Отображать состав модели-источника".
    /// </summary>
    /// <param name="propDefRegistry">Контракт регистра определений свойств.</param>
    /// <returns>Созданный объект определения перечисления.</returns>
    public static IEnumPropertyDefinition CreatePartLibTransferMSourceContentEnumPropertyDefinition(IPropertyDefinitionsPackageRegistry propDefRegistry)
    {
        var propDefGroup = propDefRegistry.GetPropertyDefinitionCatalogNode(PartLibViewpointPropertiesId);
        var result = propDefRegistry.CreateEnumPropertyDefinition(
            Definitions.PartLibTransferMSourceContentId, propDefGroup,
            "Отображать состав модели-источника", "@TransferMSourceContent"
        );

        // Same pattern as the external variables enum: the yes id comes from a class constant, the
        // no id is inline.
        result.AddItem(Guid.Parse(GuidYesTransferMSourceContent), "Да");
        result.AddItem(Guid.Parse("E941CE67-BCAA-49B1-9F11-B7F191A4811A"), "Нет");

        return result;
    }

    private static void CreateUniqueStorageNumbers(IPropertiesModelRegistry registry)
    {
        var modelRegistry = registry.CommonModelRegistry;
        var registry2 = registry.SerialNumbersPackageRegistry;
        // Creates, in the common model registry, the sequence whose id comes from the serial
        // numbers package registry.
        modelRegistry.CreateSequence(registry2.VaultSequenceId);
    }

    private static void AddUniqueIdConceptPropertySource(IConcept concept, IPropertyDefinitionsPackageRegistry registry,
        bool setIsUsedInModelFamiliesDefault = false)
    {
        // The cast requires the concept-level source to implement IContractPropertySource;
        // otherwise it throws InvalidCastException.
        var source = concept.CreatePropertySource(registry.UniqueIdPropDef);
        var contract = (IContractPropertySource)concept.GetConceptPropertySource(source);
        // The unique-id source is always unique, mandatory, hidden and read-only. Only its use in
        // model family defaults is left to the caller, and it is false unless requested.
        contract.IsUnique = true;
        contract.IsMandatory = true;
        contract.IsHidden = true;
        contract.IsReadOnly = true;
        contract.IsUsedInModelFamiliesDefault = setIsUsedInModelFamiliesDefault;
    }

    private static void AddCreatorConceptPropertySource(IConcept concept, IPropertyDefinitionsPackageRegistry registry)
    {
        // The creator, editor and both date sources are only hidden; their other contract flags
        // keep whatever the concept assigns.
        var source = concept.CreatePropertySource(registry.Creator);
        var contract = (IContractPropertySource)concept.GetConceptPropertySource(source);
        contract.IsHidden = true;
    }

    private static void AddEditorConceptPropertySource(IConcept concept, IPropertyDefinitionsPackageRegistry registry)
    {
        var source = concept.CreatePropertySource(registry.Editor);
        var contract = (IContractPropertySource)concept.GetConceptPropertySource(source);
        contract.IsHidden = true;
    }

    private static void AddDateOfCreationConceptPropertySource(IConcept concept, IPropertyDefinitionsPackageRegistry registry)
    {
        var source = concept.CreatePropertySource(registry.DateOfCreationPropDef);
        var contract = (IContractPropertySource)concept.GetConceptPropertySource(source);
        contract.IsHidden = true;
    }

    private static void AddDateOfLastConceptPropertySource(IConcept concept, IPropertyDefinitionsPackageRegistry registry)
    {
        var source = concept.CreatePropertySource(registry.DateOfLastChangePropDef);
        var contract = (IContractPropertySource)concept.GetConceptPropertySource(source);
        contract.IsHidden = true;
    }

    /// <summary>
    /// Marks the first source found for the description definition as dynamic. First throws
    /// InvalidOperationException if the concept has no such source, so the description source must
    /// be added before this is called.
    /// </summary>
    private static void SetDescriptionDynamic(IConcept concept, IPropertyDefinitionsPackageRegistry registry)
    {
            ((IContractPropertySource)concept.GetConceptPropertySources(registry.DescriptionPropDef).First()).IsDynamic = true;
    }

    private static void CreateSecurityPart(IPropertiesModelRegistry registry)
    {
        // Both the references manager data and the definitions security data are set permanent;
        // the latter is the same data that DefinitionCatalog reads its right from.
        registry.StandardReferencesPackageRegistry.ReferencesManager.Data.SetPermanent();
        registry.DefinitionsSecurity.Data.SetPermanent();
    }
}
