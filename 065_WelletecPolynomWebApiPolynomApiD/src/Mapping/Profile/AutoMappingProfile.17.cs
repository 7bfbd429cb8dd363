/*
 * Registers, in the profile constructor, the AutoMapper maps that turn domain interfaces into the
 * web API data, view-model and measurement classes. A mapper built from this profile applies them
 * when Map is called. Most maps copy members with matching names. The ForMember entries add
 * computed counts, leave members for other code to fill, or build display names from the global
 * web settings. IElement, IObject, IProperty and several other sources have more than one map, so
 * the destination type given to Map picks which one runs.
 */
using AutoMapper;

using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Calculation;
using Welletec.Polynom.Web.Api.Data.Classification;
using Welletec.Polynom.Web.Api.Data.Definition;
using Welletec.Polynom.Web.Api.Data.Files;
using Welletec.Polynom.Web.Api.Data.Measurement.DataDisplay;
using Welletec.Polynom.Web.Api.Data.Request;
using Welletec.Polynom.Web.Api.Data.Response;
using Welletec.Polynom.Web.Api.Data.Tickets;
using Welletec.Polynom.Web.Api.Data.Tree;
using Welletec.Polynom.Web.Api.Models.Measurement.MeasurementSession;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.DataTransformer;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.DataTransformer.Base;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Mapping.TypeConverter;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Model.Tickets;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Model.Tickets.ValueModel;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Visitor.Calculation;
using AutoMapper.Mappers;
using System;
using System.Linq;
using System.Web;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Mapping.Profile {
    /// <summary>Профиль отображения типов.</summary>
    public partial class AutoMappingProfile : AutoMapper.Profile {
        /// <summary>Конструктор.</summary>
        public AutoMappingProfile() {
            // The target types DoubleValue<double> and DoubleValue<double?> are built with
            // MakeGenericType, so the untyped CreateMap overload is used. These four lines cover
            // every pairing of nullable and non-nullable source and target, and each pairing goes
            // through its own new DoubleValueConverter.
            CreateMap(typeof(double), typeof(DoubleValue<>).MakeGenericType(typeof(double))).ConvertUsing(new DoubleValueConverter());
            CreateMap(typeof(double), typeof(DoubleValue<>).MakeGenericType(typeof(double?))).ConvertUsing(new DoubleValueConverter());
            CreateMap(typeof(double?), typeof(DoubleValue<>).MakeGenericType(typeof(double))).ConvertUsing(new DoubleValueConverter());
            CreateMap(typeof(double?), typeof(DoubleValue<>).MakeGenericType(typeof(double?))).ConvertUsing(new DoubleValueConverter());

            // Id is not copied by name but taken from GetIdForApi().
            _ = CreateMap<IApiEntity, ApiEntity>()
                .ForMember(apiEntity => apiEntity.Id, opt => opt.MapFrom(src => src.GetIdForApi()));
            _ = CreateMap<IAbleToHaveName, AbleToHaveName>();

            // DocsCount is the number of document groups in the catalog, so an empty
            // DocumentGroups gives 0.
            _ = CreateMap<IDocumentCatalog, DocumentCatalog>()
                .ForMember(doc => doc.DocsCount, opt => opt.MapFrom(src => src.DocumentGroups.Count));
            _ = CreateMap<IDocumentGroup, Document>();
            _ = CreateMap<IFile, Welletec.Polynom.Web.Api.Data.Files.File>();
            _ = CreateMap<ICatalog, ElementCatalog>()
                .ForMember(group => group.GroupsCount, opt => opt.MapFrom(src => src.Groups.Count));
            // The flag is true only when the properties gathered with ReadonlyIncludeDefaults and
            // Groups contain one whose definition code equals partLibCode and whose value is not
            // null. For example, two such properties with values null and "X" give true, and no
            // such property gives false.
            _ = CreateMap<IGroup, ElementGroup>()
                .ForMember(group => group.IsElementClassGroup, opt => opt.MapFrom(src => src.GetProperties(PropertyCollectionOptions.ReadonlyIncludeDefaults | PropertyCollectionOptions.Groups)
                    .Where(property => property.Definition.Code == partLibCode).Any(property => property.Value != null)));
            _ = CreateMap<IElement, Element>();
            // The same IElement and IObject sources also map to the lighter ElementInfo and
            // ObjectInfo classes.
            _ = CreateMap<IElement, DataSource.DataTransformer.ManyToMany.ElementInfo>();
            _ = CreateMap<IObject, DataSource.DataTransformer.ManyToMany.ObjectInfo>();

            _ = CreateMap<IFavoritesCatalog, FavoritesCatalog>()
                .ForMember(doc => doc.Count, opt => opt.MapFrom(src => src.FavoritesGroups.Count));
            _ = CreateMap<IFavoritesGroup, Group>();
            // GroupCount counts the children that are themselves favorites groups, and
            // ElementsCount counts the rest. For example, 5 children of which 2 are
            // IFavoritesGroup give GroupCount 2 and ElementsCount 3.
            _ = CreateMap<IFavoritesGroup, GroupCatalog>()
                .ForMember(
                dst => dst.GroupCount,
                opt => opt.MapFrom(src => src.Groups.OfType<IFavoritesGroup>().Count()))
                .ForMember(
                dst => dst.ElementsCount,
                opt => opt.MapFrom(src => src.Groups.Count() - src.Groups.OfType<IFavoritesGroup>().Count()));

            _ = CreateMap<IElement, TreeNode>();
            // DimensionOptions is left unmapped. Object is built with IdentifiableObject.Create
            // from ObjectId and ObjectType cast numerically to IdentifiableObjectType, so the
            // source's numeric type codes must match that enum's values.
            _ = CreateMap<IElement, LinkTreeNode>().ForMember(dst => dst.DimensionOptions, opt => opt.Ignore())
                .ForMember(dst => dst.Object, opt => opt.MapFrom(src => IdentifiableObject.Create(src.ObjectId, (IdentifiableObjectType)src.ObjectType)));
            _ = CreateMap<IElement, PropTreeNode>();

            _ = CreateMap<IObjectType, ObjectType>();

            _ = CreateMap<IPropertyDefinition, Welletec.Polynom.Web.Api.Data.Classification.PropertyDefinition>();
            _ = CreateMap<IPropDefGroup, PropertyDefinitionGroup>();
            // PropDefsCount is the number of property definition groups in the catalog.
            _ = CreateMap<IPropDefCatalog, PropertyDefinitionCatalog>()
                .ForMember(dst => dst.PropDefsCount, opt => opt.MapFrom(src => src.PropDefGroups.Count));

            _ = CreateMap<ILinkDef, Welletec.Polynom.Web.Api.Data.Definition.LinkDefinition>();
            _ = CreateMap<ILinkDef, Welletec.Polynom.Web.Api.Data.Definition.LinkDefinitionViewModel>();
            // The two no-contract members are read through resolver functions taking the source
            // and the destination. JsonSchemaType is left for other code.
            _ = CreateMap<IPropertyDefinition, Welletec.Polynom.Web.Api.Data.Definition.PropertyDefinition>()
                .ForMember(def => def.ShowNoContractValue, opt => opt.MapFrom((src, dest) => src.ShowNoContractValue))
                .ForMember(def => def.NoContractValue, opt => opt.MapFrom((src, dest) => src.NoContractValue))
                .ForMember(d => d.JsonSchemaType, o => o.Ignore());

            _ = CreateMap<ILinkType, LinkType>();
            _ = CreateMap<ILinkDirection, LinkDirection>();

            // LinkedItemsCount is the size of the link's LinkedItems.
            _ = CreateMap<ILink, Welletec.Polynom.Web.Api.Data.Classification.Link>()
                .ForMember(dst => dst.LinkedItemsCount, opt => opt.MapFrom(src => src.LinkedItems.Count));

            _ = CreateMap<IObject, DataObject>();
            _ = CreateMap<IObject, ObjectCompareViewModel>();

            _ = CreateMap<IResult, Welletec.Polynom.Web.Api.Data.Calculation.Result>();

            _ = CreateMap<IEvaluation, Evaluation>();
            _ = CreateMap<IProperty, EvaluationProperty>();

            // Object is not mapped on either contract destination and keeps whatever value the
            // destination already has.
            _ = CreateMap<IContract, ConceptContract>()
                .ForMember(dst => dst.Object, opt => opt.Ignore());
            _ = CreateMap<IContract, Contract>()
                .ForMember(dst => dst.Object, opt => opt.Ignore());
            // Contract, Values and NoContractValue are not mapped for either property source kind
            // and are left for the caller to fill.
            _ = CreateMap<IContractPropertySource, PropertySource>()
                .ForMember(dst => dst.Contract, opt => opt.Ignore())
                .ForMember(dst => dst.Values, opt => opt.Ignore())
                .ForMember(dst => dst.NoContractValue, opt => opt.Ignore());
            _ = CreateMap<IConceptPropertySource, ConceptPropertySource>()
                .ForMember(dst => dst.Contract, opt => opt.Ignore())
                .ForMember(dst => dst.Values, opt => opt.Ignore())
                .ForMember(dst => dst.NoContractValue, opt => opt.Ignore());

            // The untyped map leaves Value and SourceType unset. Each typed IPropertyValue<T>
            // below has its own map, with Unit ignored.
            _ = CreateMap<IPropertyValue, PropertyValue>()
                .ForMember(src => src.Value, opt => opt.Ignore())
                .ForMember(src => src.SourceType, opt => opt.Ignore());
            _ = CreateMap<IPropertyValue<double>, PropertyValue>()
                .ForMember(dst => dst.Unit, opt => opt.Ignore());
            _ = CreateMap<IPropertyValue<double?>, PropertyValue>()
                .ForMember(dst => dst.Unit, opt => opt.Ignore());
            // RawValue and UiValue of a calculation value are not mapped here.
            CreateMap<ICalculationPropertyValue, CalculationPropertyValue>()
                .ForMember(dst => dst.RawValue, opt => opt.Ignore())
                .ForMember(dst => dst.UiValue, opt => opt.Ignore());
            _ = CreateMap<IPropertyValue<bool>, PropertyValue>()
                .ForMember(dst => dst.Unit, opt => opt.Ignore());
            _ = CreateMap<IPropertyValue<bool?>, PropertyValue>()
                .ForMember(dst => dst.Unit, opt => opt.Ignore());
            _ = CreateMap<IPropertyValue<string>, PropertyValue>()
                .ForMember(dst => dst.Unit, opt => opt.Ignore());
            _ = CreateMap<IPropertyValue<int>, PropertyValue>()
                .ForMember(dst => dst.Unit, opt => opt.Ignore());
            _ = CreateMap<IPropertyValue<int?>, PropertyValue>()
                .ForMember(dst => dst.Unit, opt => opt.Ignore());
            _ = CreateMap<IPropertyValue<DateTime?>, PropertyValue>()
                .ForMember(dst => dst.Unit, opt => opt.Ignore());
            _ = CreateMap<IPropertyValue<byte[]>, PropertyValue>()
                .ForMember(dst => dst.Unit, opt => opt.Ignore());
            // Link property values use the same pattern, with ILinkItem as the item type.
            _ = CreateMap<ILinkPropertyValue<ILinkItem>, LinkPropertyValue>()
                .ForMember(dst => dst.Unit, opt => opt.Ignore());

            // All three Property destinations skip DimensionOptions, and only the first also skips
            // BlobViewMode.
            _ = CreateMap<IProperty, Property>().ForMember(dst => dst.DimensionOptions, opt => opt.Ignore()).ForMember(dst => dst.BlobViewMode, opt => opt.Ignore());
            _ = CreateMap<IProperty, NoContractProperty>().ForMember(dst => dst.DimensionOptions, opt => opt.Ignore());
            _ = CreateMap<IProperty, Welletec.Polynom.Web.Api.Data.Classification.Property>().ForMember(dst => dst.DimensionOptions, opt => opt.Ignore());

            // Objects is mapped from the whole source result set rather than from one of its
            // members.
            _ = CreateMap<IResultSet<IObject>, Welletec.Polynom.Web.Api.Models.DataCatalog.ResultSet>()
                .ForMember(rs => rs.Objects, opt => opt.MapFrom(src => src));
            // The data type is read through the qualifier viewed as IConceptPropertySource, from
            // its property source definition.
            _ = CreateMap<IFormulaTargetQualifier, FormulaTargetQualifier>()
                .ForMember(r => r.PropertyDataType, opt => opt.MapFrom(src => (src as IConceptPropertySource).PropertySource.Definition.Type));
            // The variable's type is reached with hard casts, so its FormulaConcept must be an
            // IFormulaConcept whose Target is an IConceptPropertySource, or the cast throws
            // InvalidCastException.
            _ = CreateMap<IFormulaVariable, Variable>()
                .ForMember(r => r.Type, opt => opt.MapFrom(src => ((IConceptPropertySource)((IFormulaConcept)src.FormulaConcept).Target).PropertySource.Definition.Type));
            _ = CreateMap<IScalarVariable, ScalarVariable>();
            _ = CreateMap<IPrimitiveVariable, PrimitiveVariable>();
            _ = CreateMap<IFormulaVariable, Welletec.Polynom.Web.Api.Data.Internal.FormulaVariable>()
                .ForMember(dst => dst.DimensionOptions, opt => opt.Ignore());

            _ = CreateMap<IElement, ElementDisplayItem>().ForMember(dest => dest.Name,
                opt => opt.MapFrom((src, dest, s, context) =>
                {
                    // SettingsManager.WebSettings is read on every mapping, so a change of schema
                    // affects later maps. Under NdClassifier the element shows Identity, and
                    // otherwise it shows Name.
                    string rv = Welletec.Polynom.Web.Api.PolynomApiDataSource.Settings.SettingsManager.WebSettings.DataClassificationSchema == Welletec.Polynom.Web.Api.Data.Enums.DataClassificationSchema.NdClassifier
                        ? src.Identity
                        : src.Name;

                    return rv;
                }));
            _ = CreateMap<IObject, ObjectDisplayItem>().ForMember(dest => dest.Name,
                opt => opt.MapFrom((src, dest, s, context) =>
                {
                    // The same schema choice applies to objects, and a null result becomes an
                    // empty string so the formatting below always has a string.
                    string rv = (Welletec.Polynom.Web.Api.PolynomApiDataSource.Settings.SettingsManager.WebSettings.DataClassificationSchema == Welletec.Polynom.Web.Api.Data.Enums.DataClassificationSchema.NdClassifier
                        ? src.Identity
                        : src.Name) ?? string.Empty;
                    // Only objects whose kind has the Room flag get a prefix. Objects of any other
                    // kind keep the plain name.
                    if ((src.ObjectType.Kind & ObjectKind.Room) > 0)
                    {
                        string type = string.Empty;
                        // Structure is tested first, then Building, then Standard, so a kind
                        // carrying several of these flags takes the first matching label. With
                        // none of them, the label stays empty.
                        if ((src.ObjectType.Kind & ObjectKind.Structure) > 0)
                        {
                            type = "[Квартира] ";
                        }
                        else if ((src.ObjectType.Kind & ObjectKind.Building) > 0)
                        {
                            type = "[Строение] ";
                        }
                        else if ((src.ObjectType.Kind & ObjectKind.Standard) > 0)
                        {
                            type = "[Помещение] ";
                        }

                        // An empty name drops the label, so the result is empty. Otherwise the
                        // label comes before the name: kind Room|Building with name "A1" gives
                        // "[Строение] A1".
                        return string.Format((string.IsNullOrEmpty(rv) ? "{0}" : "{1}{0}"), rv, type);
                    }
                    else
                    {
                        return rv;
                    }
                }));

            _ = CreateMap<IChecker, Welletec.Polynom.Web.Api.Data.Checking.Checker>();
            _ = CreateMap<ICheckerBlock, Welletec.Polynom.Web.Api.Data.Checking.CheckerBlock>();
            _ = CreateMap<ICheckerGroup, Welletec.Polynom.Web.Api.Data.Checking.CheckerGroup>();
            // Link items and section items put their Name into OriginalName.
            _ = CreateMap<ILinkItem, Welletec.Polynom.Web.Api.Data.Checking.CheckItemElement>()
                .ForMember(dst => dst.OriginalName, opt => opt.MapFrom(src => src.Name));
            _ = CreateMap<ISectionItem, Welletec.Polynom.Web.Api.Data.Checking.CheckItemSection>()
                .ForMember(dst => dst.OriginalName, opt => opt.MapFrom(src => src.Name));
            _ = CreateMap<IObject, Welletec.Polynom.Web.Api.Data.Checking.CheckItemObject>();
            _ = CreateMap<IWorkByTemplateResult, Welletec.Polynom.Web.Api.Data.Checking.CheckResult>();

            _ = CreateMap<IContractSource, ContractSource>();

            // Position is Depth minus one, so an item at depth 1 gets position 0. Creator is left
            // unmapped, and OriginalCreator comes from the concept's
            // CreatorElementNameAssumingNoContract.
            _ = CreateMap<IDependencyItem, ContractSource>()
                .ForMember(dst => dst.Contract, opt => opt.Ignore())
                .ForMember(dst => dst.Position, opt => opt.MapFrom(src => src.Depth - 1))
                .ForMember(dst => dst.Creator, opt => opt.Ignore())
                .ForMember(dst => dst.OriginalCreator, opt => opt.MapFrom(src => src.Concept.CreatorElementNameAssumingNoContract));

            // A creation date equal to the minimum value maps to null, and a null source stays
            // null. Any other date is converted with ToUniversalTime, which treats an Unspecified
            // kind as local time.
            _ = CreateMap<IConceptInfo, ConceptInfo>()
                .ForMember(
                dst => dst.CreationDate,
                opt => opt.MapFrom(src => src.CreationDate != DateTimeOffset.MinValue
                                            ? src.CreationDate?.ToUniversalTime()
                                            : (DateTime?)null));

            _ = CreateMap<IAppPropDef, ApplicationKeyType>();
            // Type and ValueOptimalValue are named explicitly although the member names match.
            _ = CreateMap<IAppPropDef, ApplicationKey>()
                .ForMember(dst=>dst.Type, opt => opt.MapFrom(src=>src.Type))
                .ForMember(
                    dst=>dst.ValueOptimalValue,
                    opt=>opt.MapFrom(src=>src.ValueOptimalValue));

            // When Data is an IToken, RawCode is its Code. Otherwise, with p not null, Data is
            // mapped through p.Context.Mapper using p's SourceType and DestinationType, and a null
            // p gives null. The reverse map puts RawCode back into Data.
            CreateMap<IVariantOption, VariantsOption>()
                .ForMember(dst => dst.RawCode, opt => opt.MapFrom((src, p) =>
                {
                    if (src.Data is IToken token)
                    {
                        return token.Code;
                    }

                    return p == null ? null : p.Context.Mapper.Map(src.Data, p.SourceType, p.DestinationType);
                }))
                .ReverseMap()
                .ForMember(dst => dst.Data, opt => opt.MapFrom(src => src.RawCode));

            // The three dates are transformed so that the default DateTime value becomes null.
            // Priority comes from ImportanceNumber. Type is a TicketType reference built from
            // TemplateType.Id, or from -1 when the ticket has no template type.
            CreateMap<ITicket, Ticket>()
                .ForMember(dest => dest.DueDate, opt => opt.AddTransform(src => src == new DateTime() ? null : src))
                .ForMember(dest => dest.CompletionDate, opt => opt.AddTransform(src => src == new DateTime() ? null : src))
                .ForMember(dest => dest.RegistrationDate, opt => opt.AddTransform(src => src == new DateTime() ? null : src))
                .ForMember(dest => dest.Priority, opt => opt.MapFrom((src, context) => src.ImportanceNumber))
                .ForMember(
                    dest => dest.Type,
                    opt => opt.MapFrom(src => new IdentifiableObject(src.TemplateType != null ? src.TemplateType.Id : -1, IdentifiableObjectType.TicketType)));
            // Name and Number are read through the source viewed as IAbleToHaveName and as
            // ITicket.
            CreateMap<IPropertyOwner, TicketBaseInfo>()
                .ForMember(dest => dest.Name, opt => opt.MapFrom(src => (src as IAbleToHaveName).Name))
                .ForMember(dest => dest.Number, opt => opt.MapFrom(src => (src as ITicket).Number));
            // A start date equal to the default DateTime becomes null, as with tickets.
            CreateMap<IBusinessProcessDisplayItem, BusinessProcessDisplayItem>()
                .ForMember(
                    dest => dest.DateOfStart,
                    opt => opt.AddTransform(src => src == new DateTime() ? null : src));

            // ContractId is the contract's Id as a string. RecipientId and SenderId are the Id, as
            // a string, of the recipient's or sender's Owner viewed as an IElement.
            CreateMap<IMessage, MessageShort>()
                .ForMember(dst => dst.ContractId,
                    opt => opt.MapFrom(src => src.Contract.Id.ToString()))
                .ForMember(dst => dst.RecipientId,
                    opt => opt.MapFrom((src, dest, a, context) => (src.Recipient.Owner as IElement).Id.ToString()))
                .ForMember(dst => dst.SenderId,
                    opt => opt.MapFrom((src, dest, a, context) => (src.Sender.Owner as IElement).Id.ToString()));

            _ = CreateMap<IMeasurement, Measurement>();
            _ = CreateMap<IMeasurementParameter, MeasurementParameter>();
            _ = CreateMap<IMeasurementSession, MeasurementSession>();
            // The session header leaves MeasurementObjectName and CompletionDate unset for other
            // code to fill.
            _ = CreateMap<IMeasurementSession, MeasurementSessionHeader>()
                .ForMember(dst => dst.MeasurementObjectName, opt => opt.Ignore())
                .ForMember(dst => dst.CompletionDate, opt => opt.Ignore());

            // Properties get a separate map into the MeasurementSessions.Property class.
            _ = CreateMap<IProperty, MeasurementSessions.Property>();

            // Contract property sources over a single measurement and over a result set of
            // measurements map to separate destination classes.
            _ = CreateMap<IContractPropertySource<IMeasurement>, MeasurementContractPropertySource>();
            _ = CreateMap<IContractPropertySource<IResultSet<IMeasurement>>, ResultSetMeasurementContractPropertySource>();
        }
    }
}
