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
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Extensions;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Tools;
using AutoMapper;
using Applicability = Welletec.Polynom.Web.Api.Data.Interfaces.Base.Applicability;
using File = Welletec.Polynom.Web.Api.Data.Classification.File;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;

/// <summary>
/// Maps the Polynom API's objects to the web API's models (the members of PolynomApiMapper).
/// </summary>
public interface IPolynomApiMapper
{
    IMapper Mapper { get; }

    TWebApiEntity Map<TWebApiEntity>(object apiEntity);

    TDestination Map<TSource, TDestination>(TSource source, TDestination destination);

    TWebApiEntity Map<TApiEntity, TWebApiEntity>(TApiEntity apiEntity);

    IdentifiableObjectType Map(ObjectType type);

    List<NamedObject> Map(IReadOnlyList<IApiObject> apiPath);

    int MapIconCode(ITreeNode source);

    int MapIconCode(IApiObject source);

    Applicability MapApplicability(IApiObject source);

    int GetIconCodeForViewpoint(IViewpoint? viewpoint);

    PropertyDefinition Map(IPropertyDefinition source, AblePropertyValues values, AblePropertyDefinitions definitions, AbleMeasureEntities? measureEntities = null, AbleMeasureUnits? measureUnits = null);

    PropertyOwnerContainer Map(IReadOnlyList<IPropertyOwner> source);

    PropertyOwnerContainer Map(IPropertyOwner sourcePropertyOwner, ApiObjectIdentifier propertyDefinitionIdentifier);

    PropertyRef Map(IProperty other, PropertyOwnerContainer propertyOwnerContainer);

    PropertyOwnerContainer Map(IQueryable<IConcept> concepts);

    PropertyOwnerContainer Map(IPropertyOwner propertyOwner, IConcept concept);

    PropertyValueData Map(IPropertyValue source, AblePropertyValues values, AbleMeasureEntities measureEntities, AbleMeasureUnits measureUnits);

    Table Map(ITable source, int pageNumber, int pageSize, bool viewApplicableOnly = false);

    List<TableRow> MapTableRows(ITable source, int pageNumber, int pageSize, bool viewApplicableOnly, out int totalCount, out List<Guid> usedIds);

    ContractRef Map(IContract source, AblePropertyValues values, AblePropertyDefinitions definitions, AbleMeasureEntities measureEntities, AbleMeasureUnits measureUnits);

    ContractRef Map(IContract source, AblePropertyValues values, AblePropertyDefinitions definitions, AbleMeasureEntities measureEntities, AbleMeasureUnits measureUnits, ApiObjectIdentifier propertyDefinitionIdentifier);

    ContractPropertyRef Map(IContractPropertySource contractPropertySource, AblePropertyValues values, AblePropertyDefinitions definitions, AbleMeasureEntities measureEntities, AbleMeasureUnits measureUnits);

    File Map(IFile source);

    void SetFilesExtensions(Document document);
}
