using AutoMapper;
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data;
using Contracts = Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
using IContractsId = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.IIdentifiableObject;
using IContractsNamed = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.INamedObject;
using New = Welletec.Polynom.Web.Api.Data.Models;
using IModelLinkable = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Links.ILinkable;
using NewEnums = Welletec.Polynom.Web.Api.Data.Interfaces.Enums;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Mapping.Profile
{
    /// <summary>
    /// The concept, concept property source and link repositories' models, mapped from the API objects.
    /// </summary>
    public partial class AutoMappingProfile
    {
        partial void ConceptModelMaps()
        {
            CreateMap<IConcept, New.Properties.Concept>().ConvertUsing((s, _) => ToConcept(s));
            CreateMap<IPropertySource, New.Properties.PropertySource>().ConvertUsing((s, _) => ToPropertySource(s));
            CreateMap<IConceptPropertySource, New.Properties.ConceptPropertySource>().ConvertUsing((s, _) => ToConceptPropertySource(s));
            CreateMap<IAppointedConcept, New.Properties.AppointedConcept>().ConvertUsing((s, _) => new New.Properties.AppointedConcept
            {
                ObjectId = s.ObjectId, TypeId = TypeOf(s), Position = s.Position, IsMandatory = s.IsMandatory,
                IsInheritable = s.IsInheritable, IsDisabled = s.IsDisabled, IsPredefined = s.IsPredefined,
                Concept = Named(s.Concept), ConceptAppointer = Named(s.ConceptAppointer)
            });
            CreateMap<ILinkDefinitionEnd, New.Links.LinkDefinitionEnd>().ConvertUsing((s, _) => ToLinkDefinitionEnd(s));
            CreateMap<ILinkDefinition, New.Links.LinkDefinition>().ConvertUsing((s, _) => ToLinkDefinition(s));
            CreateMap<ILinkDefGroup, New.Classification.ClassifiableObject>().ConvertUsing((s, _) => new New.Classification.ClassifiableObject
            {
                ObjectId = s.ObjectId, TypeId = TypeOf(s), Name = NameOf(s)
            });
            CreateMap<ILink, New.Links.Link>().ConvertUsing((s, _) => ToLink(s));
            CreateMap<ILinkInstance, New.Links.LinkInstance>().ConvertUsing((s, _) => new New.Links.LinkInstance
            {
                ObjectId = s.ObjectId, TypeId = TypeOf(s), Id = s.Id.ToString(),
                SourceLink = ToLink(s.SourceLink),
                DestinationLink = ToLink(s.DestinationLink),
                SourceLinkableItem = Identifier(s.SourceLinkableItem),
                DestinationLinkableItem = Identifier(s.DestinationLinkableItem)
            });
            CreateMap<IElement, New.Links.LinkedElement>().ConvertUsing((s, _) => new New.Links.LinkedElement
            {
                ObjectId = s.ObjectId, TypeId = TypeOf(s), Name = NameOf(s),
                Path = (s.OwnerGroup as IBaseGroup)?.GetPath().Select(p => Named(p)!).ToList() ?? new List<IContractsNamed>(),
                MultiCatalogedItems = new()
            });
            CreateMap<IComparingConditionDefinition, New.Search.ComparingConditionDefinition>().ConvertUsing((s, _) => new New.Search.ComparingConditionDefinition
            {
                ObjectId = s.ObjectId, TypeId = TypeOf(s), Name = s.Name, Code = s.Code, Operation = s.Operation, Options = s.Options,
                IsMandatory = s.IsMandatory, LinkDefinition = Identifier(s.LinkDefinition),
                Source = ToConditionEnd(s.Source), Destination = ToConditionEnd(s.Destination),
                CurrentType = (NewEnums.PropertyMixedComparisonType)(int)s.CurrentType
            });
        }

        private static NewEnums.IdentifiableObjectType TypeOf(IApiEntity source) => (NewEnums.IdentifiableObjectType)(int)source.ObjectType;

        private static string NameOf(IApiObject? source) => (source as IAbleToHaveName)?.Name ?? string.Empty;

        private static IContractsId? Identifier(IApiEntity? source) =>
            source is null ? null : Contracts.IdentifiableObject.Create(source.ObjectId, TypeOf(source));

        private static IContractsNamed? Named(IApiObject? source) => source is null
            ? null
            : new Contracts.NamedObject { ObjectId = source.ObjectId, TypeId = TypeOf(source), Name = NameOf(source) };

        /// <summary>A property definition as a qualifier or a property source names it.</summary>
        internal static New.Properties.Definition.PropertyDefinition ToPropertyDefinition(IPropertyDefinition s) => new()
        {
            ObjectId = s.ObjectId, TypeId = TypeOf(s), Name = s.Name, Id = s.Id.ToString(), Type = (NewEnums.PropertyType)(int)s.Type
        };

        private static New.Properties.Concept ToConcept(IConcept s) => new()
        {
            ObjectId = s.ObjectId, TypeId = TypeOf(s), Name = NameOf(s), Id = ((IAbleToHaveId)s).Id.ToString(),
            Code = s.Code, AbsoluteCode = s.AbsoluteCode,
            Description = ((IAbleToHaveRtfDescription)s).Description?.ToPlainText(),
            IsSystemObject = s.StorageType == ObjectStorageType.Permanent,
            SuperConcept = Identifier(s.SuperConcept)
        };

        private static New.Properties.PropertySource ToPropertySource(IPropertySource s) => new()
        {
            ObjectId = s.ObjectId, TypeId = TypeOf(s), Id = s.Id.ToString(), AbsoluteCode = s.AbsoluteCode, IsLinked = s.IsLinked,
            Name = NameOf(s.Definition),
            Definition = new New.Search.PropertyDefinitionWithItems
            {
                ObjectId = s.Definition.ObjectId, TypeId = TypeOf(s.Definition), Name = NameOf(s.Definition),
                Id = s.Definition.Id.ToString(), Type = (NewEnums.PropertyType)(int)s.Definition.Type
            },
            OwnerContract = Named(s.OwnerContract)!,
            LinkDefinitionEnd = s.IsLinked ? Named(s.LinkDefinitionEnd) : null,
            LinkedConceptPropertySource = s.IsLinked ? Identifier(s.LinkedConceptPropertySource) : null
        };

        private static New.Properties.ConceptPropertySource ToConceptPropertySource(IConceptPropertySource s) => new()
        {
            ObjectId = s.ObjectId, TypeId = TypeOf(s), Id = ((IAbleToHaveId)s).Id.ToString(), AbsoluteCode = s.AbsoluteCode,
            Name = s.DisplayName, IsInherited = s.IsInherited, Concept = Named(s.Concept), Contract = Named(s.Contract),
            IsMandatory = s.IsMandatory, IsMandatoryEnabled = s.IsMandatoryEnabled, IsHidden = s.IsHidden, IsHiddenEnabled = s.IsHiddenEnabled,
            IsSpecial = s.IsSpecial, IsSpecialEnabled = s.IsSpecialEnabled, IsUnique = s.IsUnique, IsUniqueEnabled = s.IsUniqueEnabled,
            IsIndexable = s.IsIndexable, IsIndexableEnabled = s.IsIndexableEnabled, IsDynamic = s.IsDynamic, IsDynamicEnabled = s.IsDynamicEnabled,
            IsDisplayedForSelection = s.IsDisplayedForSelection, IsDisplayedForSelectionEnabled = s.IsDisplayedForSelectionEnabled,
            IsSetBeforeApplying = s.IsSetBeforeApplying, IsSetBeforeApplyingEnabled = s.IsSetBeforeApplyingEnabled,
            IsUsedInModelFamiliesDefault = s.IsUsedInModelFamiliesDefault, IsUsedInModelFamiliesDefaultEnabled = s.IsUsedInModelFamiliesDefaultEnabled,
            IsReadOnly = s.IsReadOnly, IsReadOnlyEnabled = s.IsReadOnlyEnabled, Position = s.Position,
            IsDefaultIfEmpty = s.IsDefaultIfEmpty, IsDefaultIfEmptyEnabled = s.IsDefaultIfEmptyEnabled, IsDefaultEnabled = s.IsDefaultEnabled,
            IsNameManuallySet = s.IsNameManuallySet, IsLinked = s.PropertySource.IsLinked,
            PropertySource = ToPropertySource(s.PropertySource), Type = (NewEnums.PropertyType)(int)s.PropertySource.Definition.Type,
            DefaultMeasureUnit = Identifier(s.DefaultMeasureUnit), DefaultPropertyValue = Identifier(s.DefaultPropertyValue)
        };

        private static New.Links.LinkDefinitionEnd ToLinkDefinitionEnd(ILinkDefinitionEnd s) => new()
        {
            ObjectId = s.ObjectId, TypeId = TypeOf(s), Code = s.Code, AbsoluteCode = s.AbsoluteCode, FullName = s.FullName,
            ShortName = s.ShortName, RefersAs = s.RefersAs, Multiplicity = (NewEnums.LinkEndMultiplicity)(int)s.Multiplicity,
            IsMultiple = s.IsMultiple, Aggregate = s.Aggregate, Definition = Identifier(s.Definition), OtherEnd = Identifier(s.OtherEnd)
        };

        private static New.Links.LinkDefinition ToLinkDefinition(ILinkDefinition s)
        {
            var source = s.Source;
            var destination = s.Destination;
            return new New.Links.LinkDefinition
            {
                ObjectId = s.ObjectId, TypeId = TypeOf(s), Name = s.Name, Id = s.Id.ToString(), Code = s.Code, AbsoluteCode = s.AbsoluteCode,
                Source = ToLinkDefinitionEnd(source), Destination = ToLinkDefinitionEnd(destination),
                Multiplicity = Multiplicity(source.IsMultiple, destination.IsMultiple),
                Direction = (NewEnums.LinkDefinitionDirection)(int)s.Direction,
                UseForFiltering = s.UseForFiltering,
                OwnerGroup = Identifier(s.OwnerBaseGroup)
            };
        }

        /// <summary>"Many" on an end means many items of that end link to one item of the other.</summary>
        private static NewEnums.LinkDefinitionMultiplicity Multiplicity(bool sourceIsMultiple, bool destinationIsMultiple) =>
            (sourceIsMultiple, destinationIsMultiple) switch
            {
                (false, false) => NewEnums.LinkDefinitionMultiplicity.OneToOne,
                (false, true) => NewEnums.LinkDefinitionMultiplicity.OneToMany,
                (true, false) => NewEnums.LinkDefinitionMultiplicity.ManyToOne,
                _ => NewEnums.LinkDefinitionMultiplicity.ManyToMany
            };

        private static New.Links.Link ToLink(ILink s)
        {
            var end = s.LinkDefinitionEnd;
            return new New.Links.Link
            {
                ObjectId = s.ObjectId, TypeId = TypeOf(s), Name = s.Name,
                SourceLinkedItem = Identifier(s.SourceLinkedItem),
                LinkDefinitionEnd = Identifier(end), LinkDefinitionOtherEnd = Identifier(end.OtherEnd),
                LinkedItems = s.LinkedItems.AsEnumerable().Select(item => (IModelLinkable)new New.Links.Linkable
                {
                    ObjectId = item.ObjectId, TypeId = TypeOf(item),
                    LinkedElement = Identifier(item.LinkedElement), OwnerGroup = Identifier(item.LinkedElement?.OwnerGroup)
                }).ToList()
            };
        }

        private static New.Search.ComparingConditionDefinitionEnd ToConditionEnd(IComparingConditionDefinitionEnd s) => new()
        {
            ObjectId = s.ObjectId, TypeId = TypeOf(s), ComparingConditionDefinition = Identifier(s.ComparingConditionDefinition),
            LinkDefinitionEnd = Identifier(s.LinkDefinitionEnd),
            PropertyQualifiers = s.PropertyQualifiers.Select(q => (Web.Api.Data.Interfaces.Models.Search.ISearchPropertyQualifier)new New.Search.SearchPropertyQualifier
            {
                ObjectId = q.ObjectId, TypeId = TypeOf(q)
            }).ToList()
        };
    }
}
