/*
 * Builds contract reference objects from contracts and fills the shared value, definition and
 * measure collections that callers pass in, adding property definitions and default values as each
 * contract property is mapped. The contract overloads delegate each property source to the
 * per-property mapper, which picks how to map the definition from the property type. File mapping
 * works out the extension from the file name, either for one mapped file or for all files of a
 * document.
 */
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Extensions;
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Classification;
using Welletec.Polynom.Web.Api.Data.Definition;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;
using Welletec.Polynom.Web.Api.Data.Measurement;
using Welletec.Polynom.Web.Api.Data.PropertyContainer;
using Welletec.Polynom.Web.Api.Data.TableViewGroup;
using Welletec.Polynom.Web.Api.Data.ValueData;
using Welletec.Polynom.Web.Api.Data.ValueData.Table;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Mapping.Profile;


using AutoMapper;

using Welletec.Polynom.Tools;

using File = Welletec.Polynom.Web.Api.Data.Classification.File;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Mapping.Mapper;

partial class PolynomApiMapper
{
    /// <inheritdoc />
    public ContractRef Map(IContract source, AblePropertyValues values, AblePropertyDefinitions definitions,
                           AbleMeasureEntities measureEntities, AbleMeasureUnits measureUnits)
    {
        // The AutoMapper result carries only the contract's own fields; each property is added
        // below, and each addition also fills the shared collections.
        var result = Mapper.Map<IContract, ContractRef>(source);

        foreach (var contractPropertySource in source.ContractPropertySources)
        {
            result.Add(Map(contractPropertySource, values, definitions, measureEntities, measureUnits));
        }

        // The description comes as plain text (the client's contracts carry it on their classes).
        result.Description = source.GetDescription();

        return result;
    }

    /// <inheritdoc />
    public ContractRef Map(IContract source, AblePropertyValues values, AblePropertyDefinitions definitions,
                           AbleMeasureEntities measureEntities, AbleMeasureUnits measureUnits, ApiObjectIdentifier propertyDefinitionIdentifier)
    {
        var result = Mapper.Map<IContract, ContractRef>(source);

        // Only the first property whose definition identifier matches is mapped. For example, a
        // contract with three properties yields a reference holding one of them.
        var contractPropertySource = source.ContractPropertySources
            .FirstOrDefault(x => x.GetPropertyDefinition().Identifier.Equals(propertyDefinitionIdentifier));

        if (contractPropertySource == null)
        {
            // When nothing matches, the reference is returned with no properties and no
            // description.
            return result;
        }

        result.Add(Map(contractPropertySource, values, definitions, measureEntities, measureUnits));
        result.Description = source.GetDescription();

        return result;
    }

    /// <inheritdoc />
    public ContractPropertyRef Map(IContractPropertySource contractPropertySource, AblePropertyValues values, AblePropertyDefinitions definitions,
                                   AbleMeasureEntities measureEntities, AbleMeasureUnits measureUnits)
    {
        var result = Map<IContractPropertySource, ContractPropertyRef>(contractPropertySource);

        var definition = contractPropertySource.GetPropertyDefinition();

        // Table and Double definitions are mapped with the measure entity collection, so Double
        // definitions can register their entity. Tables get no default value here. Measure units
        // are never passed to the definition mapper from this method.
        switch (definition.Type)
        {
            case PropertyType.Table:
                result.Definition = Map(definition, values, definitions, measureEntities);
                break;
            case PropertyType.Double:
                result.Definition = Map(definition, values, definitions, measureEntities);

                var valueDataDouble = Map(contractPropertySource.DefaultPropertyValue, values, measureEntities, measureUnits);
                result.DefaultValue = valueDataDouble;
                values.Add(valueDataDouble);
                break;
            default:
                result.Definition = Map(definition, values, definitions);

                var valueData = Map(contractPropertySource.DefaultPropertyValue, values, measureEntities, measureUnits);
                result.DefaultValue = valueData;
                values.Add(valueData);
                break;
        }

        return result;
    }

    /// <inheritdoc />
    public File Map(IFile source)
    {
        var result = Mapper.Map<IFile, File>(source);

        // Path.GetExtension("report.pdf") gives ".pdf", so the stored extension is "pdf". A name
        // without a dot gives an empty string, and a null name leaves the extension null.
        result.Extension = Path.GetExtension(result.Name)?.Replace(".", "");

        return result;
    }

    /// <summary>
    /// A null document is ignored. Files whose name has no dot keep the extension they already
    /// have.
    /// </summary>
    public void SetFilesExtensions(Document document)
    {
        if (document == null)
        {
            return;
        }

        foreach (var file in document.Files)
        {
            if ((file.Name ?? string.Empty).Contains('.'))
            {
                // Only the text after the last dot is kept: "a.b.txt" gives "txt".
                file.Extension = (file.Name ?? string.Empty).Split('.').Last();
            }
        }
    }
}
