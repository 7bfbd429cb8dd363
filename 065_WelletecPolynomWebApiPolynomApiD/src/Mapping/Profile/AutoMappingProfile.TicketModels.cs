using AutoMapper;
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Extensions;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Trees.EventLog;
using OB = Welletec.Polynom.Web.Api.Data.Base;
using OS = Welletec.Polynom.Web.Api.Data.Search;
using NB = Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
using NI = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using NE = Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using NT = Welletec.Polynom.Web.Api.Data.Models.Tickets;
using NL = Welletec.Polynom.Web.Api.Data.Models.EventLog;
using NS = Welletec.Polynom.Web.Api.Data.Models.Search;
using NIS = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;
using NMD = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Metadata;
using NSec = Welletec.Polynom.Web.Api.Data.Models.Security;
using NISec = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using NIR = Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Search;
using OT = Welletec.Polynom.Web.Api.Data.TableViewGroup;
using NTV = Welletec.Polynom.Web.Api.Data.Interfaces.Models.TableView;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Mapping.Profile
{
    /// <summary>
    /// Tickets, event log and property search as the data services return them.
    /// </summary>
    public partial class AutoMappingProfile
    {
        partial void TicketModelMaps()
        {
            // Users inside tickets and event records take the security area's user model.
            CreateMap<IUser, NISec.IUser>().ConvertUsing((s, _, ctx) => ctx.Mapper.Map<NSec.User>(s));
            CreateMap<IUser, NISec.IUserBaseInfo>().ConvertUsing((s, _, ctx) => ctx.Mapper.Map<NSec.UserBaseInfo>(s));

            CreateMap<ITicket, NT.Ticket>(MemberList.None)
                .ForMember(d => d.TypeId, o => o.MapFrom(s => TicketModels.TypeOf(s)))
                .ForMember(d => d.Name, o => o.MapFrom(s => s.Name))
                .ForMember(d => d.Description, o => o.MapFrom(s => TicketModels.DescriptionOf(s) == null ? null : TicketModels.DescriptionOf(s)!.ToPlainText()))
                .ForMember(d => d.Status, o => o.MapFrom(s => (NE.TicketStatus)(int)s.Status))
                .ForMember(d => d.Priority, o => o.MapFrom(s => (NE.TicketPriority)(int)s.Priority))
                .ForMember(d => d.Nature, o => o.MapFrom(s => (NE.TicketNature)(int)s.Nature))
                .ForMember(d => d.TicketObject, o => o.Ignore())
                .ForMember(d => d.StructureItem, o => o.Ignore())
                .ForMember(d => d.DateOfStart, o => o.MapFrom(s => TicketModels.DateOrNull(s.DateOfStart)))
                .ForMember(d => d.DateOfCompletion, o => o.MapFrom(s => TicketModels.DateOrNull(s.DateOfCompletion)))
                .ForMember(d => d.PlannedDateOfCompletion, o => o.MapFrom(s => TicketModels.DateOrNull(s.PlannedDateOfCompletion)));
            CreateMap<ITicketMessage, NT.TicketMessage>(MemberList.None)
                .ForMember(d => d.TypeId, o => o.MapFrom(s => TicketModels.TypeOf(s)))
                .ForMember(d => d.Body, o => o.MapFrom(s => s.Body.ToPlainText()))
                .ForMember(d => d.MessageType, o => o.MapFrom(s => (NE.TicketMessageType)(int)s.MessageType))
                .ForMember(d => d.Owner, o => o.MapFrom(s => TicketModels.IdOf(s.Owner)))
                .ForMember(d => d.Messages, o => o.Ignore());
            CreateMap<IBusinessProcessDisplayItem, NT.BusinessProcessDisplayItem>(MemberList.None)
                .ForMember(d => d.TypeId, o => o.MapFrom(s => TicketModels.TypeOf(s)))
                .ForMember(d => d.DateOfCompletion, o => o.MapFrom(s => TicketModels.DateOrNull(s.DateOfCompletion)));
            CreateMap<IBusinessProcessCommand, NT.BusinessProcessCommand>(MemberList.None)
                .ForMember(d => d.TypeId, o => o.MapFrom(s => TicketModels.TypeOf(s)))
                .ForMember(d => d.IsUserChangeNeeded, o => o.MapFrom(s => false));
            CreateMap<IPropertyOwner, NT.TicketBaseInfo>(MemberList.None)
                .ForMember(d => d.TypeId, o => o.MapFrom(s => TicketModels.TypeOf(s)))
                .ForMember(d => d.Name, o => o.MapFrom(s => s.GetName()))
                .ForMember(d => d.Number, o => o.MapFrom(s => (s as ITicket) == null ? null : (s as ITicket)!.Number))
                .ForMember(d => d.IconCode, o => o.Ignore());

            // Журнал событий: icons, colours and the logged objects are set by the repositories.
            CreateMap<IEventLogRoot, NL.EventLogRoot>(MemberList.None)
                .ForMember(d => d.TypeId, o => o.MapFrom(s => TicketModels.TypeOf(s)));
            CreateMap<IEventLogRoot, NL.EventLogSettings>(MemberList.None)
                .ForMember(d => d.TypeId, o => o.MapFrom(s => TicketModels.TypeOf(s)));
            CreateMap<IAbleToHaveName, NL.LoggedObject>(MemberList.None)
                .ForMember(d => d.TypeId, o => o.MapFrom(s => TicketModels.TypeOf(s)));
            CreateMap<IApiObject, NL.LoggedObject>(MemberList.None)
                .ForMember(d => d.TypeId, o => o.MapFrom(s => TicketModels.TypeOf(s)))
                .ForMember(d => d.Name, o => o.Ignore());
            CreateMap<ISessionRecordsGroup, NL.SessionRecordsGroup>(MemberList.None)
                .ForMember(d => d.TypeId, o => o.MapFrom(s => TicketModels.TypeOf(s)))
                .ForMember(d => d.SessionResult, o => o.MapFrom(s => (NE.SessionRecordsGroupResult)(int)s.SessionResult));
            CreateMap<ITransactionRecordsGroup, NL.TransactionRecordsGroup>(MemberList.None)
                .ForMember(d => d.TypeId, o => o.MapFrom(s => TicketModels.TypeOf(s)))
                .ForMember(d => d.Result, o => o.MapFrom(s => (NE.TransactionRecordsGroupResult)(int)s.Result))
                .ForMember(d => d.TransactionResult, o => o.MapFrom(s => (NE.TransactionRecordsGroupResult)(int)s.TransactionResult));
            CreateMap<IEventRecord, NL.EventRecord>(MemberList.None)
                .ForMember(d => d.TypeId, o => o.MapFrom(s => TicketModels.TypeOf(s)))
                .ForMember(d => d.Type, o => o.MapFrom(s => (NE.EventRecordTypes)(int)s.Type))
                .ForMember(d => d.Result, o => o.MapFrom(s => (NE.TransactionRecordsGroupResult)(int)s.Result))
                .ForMember(d => d.Name, o => o.Ignore())
                .ForMember(d => d.LoggedObject, o => o.Ignore())
                .ForMember(d => d.Reference, o => o.Ignore());
            CreateMap<ITreeNode, EventLogTreeNode>(MemberList.None)
                .ForMember(d => d.TypeId, o => o.MapFrom(s => TicketModels.TypeOf(s)))
                .ForMember(d => d.Name, o => o.MapFrom(s => s.DisplayName))
                .ForMember(d => d.NodeObject, o => o.MapFrom(s => TicketModels.NodeOf(s.NodeObject)))
                .ForMember(d => d.Parent, o => o.Ignore())
                .ForMember(d => d.Reference, o => o.Ignore())
                .ForMember(d => d.DateTime, o => o.Ignore())
                .ForMember(d => d.UserName, o => o.Ignore());
        }
    }

    /// <summary>
    /// Conversions between the property search's request and old models and the response models.
    /// </summary>
    public static class TicketModels
    {
        public static NE.IdentifiableObjectType TypeOf(IApiEntity source) => (NE.IdentifiableObjectType)(int)source.ObjectType;

        public static IRtfString? DescriptionOf(ITicket ticket) => ((IAbleToHaveRtfDescription)ticket).Description;

        public static DateTime? DateOrNull(DateTime value) => value == new DateTime() ? null : value;

        public static NB.IdentifiableObject? IdOf(IApiEntity? source) =>
            source is null ? null : NB.IdentifiableObject.Create(source.ObjectId, TypeOf(source));

        public static NB.AccessControlObject? NodeOf(IApiObject? source) => source is null
            ? null
            : new NB.AccessControlObject { ObjectId = source.ObjectId, TypeId = TypeOf(source), Name = source.GetName() };

        public static NB.IdentifiableObject? ToId(OB.IdentifiableObject? src) =>
            src is null ? null : NB.IdentifiableObject.Create(src.ObjectId, (NE.IdentifiableObjectType)(int)src.TypeId);

        public static OB.IdentifiableObject? ToOldId(NI.IIdentifiableObject? src) =>
            src is null ? null : OB.IdentifiableObject.Create(src.ObjectId, (OB.IdentifiableObjectType)(int)src.TypeId);

        public static NB.NamedObject ToNamed(OB.NamedObject src) =>
            new() { ObjectId = src.ObjectId, TypeId = (NE.IdentifiableObjectType)(int)src.TypeId, Name = src.Name ?? string.Empty };

        #region Запросы поиска -> модели поиска

        public static OS.ComplexCondition ToComplexCondition(NIR.IComplexConditionRequest? src)
        {
            var result = new OS.ComplexCondition { Conditions = new List<OS.Condition>(), IntersectionType = src?.IntersectionType == NE.IntersectionType.And };
            if (src is null)
            {
                return result;
            }

            foreach (var simple in src.SimpleConditions ?? new())
            {
                result.Conditions.Add(new OS.Condition
                {
                    Enabled = simple.Enabled,
                    SimpleCondition = new OS.SimpleCondition
                    {
                        PropertyDefinition = ToOldId(simple.Definition)!,
                        SearchConditionTargetQualifier = ToOldId(simple.SearchConditionTargetQualifier)!,
                        Operation = simple.Operation,
                        Options = simple.Options,
                        Value = ToOldId(simple.Value)!,
                    }
                });
            }

            foreach (var complex in src.ComplexConditions ?? new())
            {
                result.Conditions.Add(new OS.Condition { Enabled = complex.Enabled, ComplexCondition = ToComplexCondition(complex) });
            }

            foreach (var element in src.ElementConditions ?? new())
            {
                result.Conditions.Add(new OS.Condition
                {
                    Enabled = element.Enabled,
                    CompatibilityConditionForElement = new OS.CompatibilityConditionForElement
                    {
                        ElementId = element.Element?.ObjectId ?? 0,
                        LinkDefinitionEnd = ToOldId(element.LinkDefinitionEnd)!,
                        EnabledComparingConditionDefinitions = (element.EnabledComparingConditionDefinitions ?? new()).Select(x => ToOldId(x)!).ToList(),
                    }
                });
            }

            foreach (var propValue in src.PropValueConditions ?? new())
            {
                result.Conditions.Add(new OS.Condition
                {
                    Enabled = propValue.Enabled,
                    CompatibilityConditionForPropValue = new OS.CompatibilityConditionForPropValue
                    {
                        LinkDefinitionEnd = ToOldId(propValue.LinkDefinitionEnd) ?? new OB.IdentifiableObject(),
                        ComparingConditions = (propValue.ComparingConditions ?? new()).Select(x => new OS.ComparingConditionForPropValue
                        {
                            IsEnabled = x.IsEnabled,
                            ComparingConditionDefinition = ToOldId(x.ComparingConditionDefinition) ?? new OB.IdentifiableObject(),
                            PropertyValue = ToOldId(x.PropertyValue) ?? new OB.IdentifiableObject(),
                        }).ToList(),
                    }
                });
            }

            return result;
        }

        public static OS.GroupedPropertyOwnerScope ToGroupedOwnerScope(NIS.IGroupedPropertyOwnerScope src) => new()
        {
            IntersectionType = src.IntersectionType,
            OwnerScopes = (src.OwnerScopes ?? new()).Select(x => ToOldId(x)!).ToList(),
            GroupedOwnerScopes = (src.GroupedOwnerScopes ?? new()).Select(ToGroupedOwnerScope).ToList(),
        };

        #endregion

        #region Модели поиска -> ответы

        public static NIS.ISearchCondition ToSearchCondition(OS.SearchCondition src) => new NS.SearchCondition
        {
            Enabled = src.Enabled,
            ConceptName = src.ConceptName,
            PropertyName = src.PropertyName,
            IsConceptedProperty = src.IsConceptedProperty,
            PropertyDefinition = src.PropertyDefinition is null ? null! : PropertyModels.ToDefinitionWithItems(src.PropertyDefinition),
            DefinitionMetaData = src.DefinitionMetaData is null ? null! : new Data.Models.Metadata.PropertyDefinitionMetadata
            {
                PropertyType = (NE.PropertyType)(int)src.DefinitionMetaData.PropertyType,
                IsComparable = src.DefinitionMetaData.IsComparable,
                DisplayName = src.DefinitionMetaData.DisplayName,
                CompareOperationsMetadata = (src.DefinitionMetaData.CompareOperationsMetadata ?? new()).Select(x => (NMD.ICompareOperationMetadata)new CompareOperationModel
                {
                    Operation = x.Operation,
                    IsNullValue = x.IsNullValue,
                    DisplayName = x.DisplayName,
                    CompareOptionsMetadata = (x.CompareOptionsMetadata ?? new()).Select(o => (NMD.ICompareOptionMetadata)new CompareOptionModel { Option = o.Option, DisplayName = o.DisplayName }).ToList(),
                }).ToList(),
            },
            SearchConditionTargetQualifier = ToId(src.SearchConditionTargetQualifier)!,
        };

        public static NIS.IComparingCondition ToComparingCondition(OS.ComparingCondition src) => new NS.ComparingCondition
        {
            ObjectId = src.ObjectId,
            TypeId = (NE.IdentifiableObjectType)(int)src.TypeId,
            Name = src.Name ?? string.Empty,
            IsEnabled = src.IsEnabled,
            IsMandatory = src.IsMandatory,
            PropertyDefinition = src.PropertyDefinition is null ? null! : PropertyModels.ToDefinitionWithItems(src.PropertyDefinition),
        };

        public static NI.IPaginatedList<NIS.IPropertySearchResultObject> ToSearchResults(OB.PaginatedList<OS.PropertySearchResultObject> src) =>
            new NB.PaginatedList<NIS.IPropertySearchResultObject>(src.Items.Select(ToSearchResult).ToList(), src.TotalCount, src.PageNumber, src.PageSize);

        public static NIS.IPropertySearchResultObject ToSearchResult(Data.Classification.ClassifiableObject src)
        {
            var result = new NS.PropertySearchResultObject
            {
                ObjectId = src.ObjectId,
                TypeId = (NE.IdentifiableObjectType)(int)src.TypeId,
                Name = src.Name ?? string.Empty,
                IconCode = src.IconCode,
                IconColor = src.IconColor,
                Path = (src.Path ?? new()).Select(x => (NI.INamedObject)ToNamed(x)).ToList(),
            };
            if (src is OS.PropertySearchResultObject searchResult)
            {
                result.Applicability = (NE.Applicability)(int)searchResult.Applicability;
                result.InnerObjects = searchResult.InnerObjects?.Select(ToSearchResult).ToList() ?? new();
                result.MultiClassificationPaths = searchResult.MultiClassificationPaths?.Select(p => p.Select(x => (NI.INamedObject)ToNamed(x)).ToList()).ToList() ?? new();
            }

            return result;
        }

        public static NIS.IComplexCondition ToComplexCondition(OS.ComplexCondition src, bool enabled = true)
        {
            var result = new NS.ComplexCondition { Enabled = enabled, IntersectionType = src.IntersectionType ? NE.IntersectionType.And : NE.IntersectionType.Or };
            foreach (var condition in src.Conditions ?? new())
            {
                if (condition.SimpleCondition is { } simple)
                {
                    result.SimpleConditions.Add(new NS.SimpleCondition
                    {
                        Enabled = condition.Enabled,
                        Definition = ToId(simple.PropertyDefinition)!,
                        SearchConditionTargetQualifier = ToId(simple.SearchConditionTargetQualifier)!,
                        Operation = simple.Operation,
                        Options = simple.Options,
                        Value = ToId(simple.Value)!,
                    });
                }
                else if (condition.ComplexCondition is { } complex)
                {
                    result.ComplexConditions.Add(ToComplexCondition(complex, condition.Enabled));
                }
                else if (condition.CompatibilityConditionForElement is { } element)
                {
                    result.ElementConditions.Add(new NS.CompatibilityConditionForElement
                    {
                        Enabled = condition.Enabled,
                        Element = new NB.NamedObject { ObjectId = element.ElementId, TypeId = NE.IdentifiableObjectType.Element },
                        LinkDefinitionEnd = element.LinkDefinitionEnd is null ? null! : new Data.Models.Links.LinkDefinitionEnd { ObjectId = element.LinkDefinitionEnd.ObjectId, TypeId = (NE.IdentifiableObjectType)(int)element.LinkDefinitionEnd.TypeId },
                        EnabledComparingConditionDefinitions = (element.EnabledComparingConditionDefinitions ?? new()).Select(x => (NI.IIdentifiableObject)ToId(x)!).ToList(),
                    });
                }
                else if (condition.CompatibilityConditionForPropValue is { } propValue)
                {
                    result.PropValueConditions.Add(new NS.CompatibilityConditionForPropValue
                    {
                        Enabled = condition.Enabled,
                        LinkDefinitionEnd = propValue.LinkDefinitionEnd is null ? null! : new Data.Models.Links.LinkDefinitionEnd { ObjectId = propValue.LinkDefinitionEnd.ObjectId, TypeId = (NE.IdentifiableObjectType)(int)propValue.LinkDefinitionEnd.TypeId },
                        ComparingConditions = propValue.ComparingConditions.Select(x => (NIS.IComparingConditionForPropValue)new NS.ComparingConditionForPropValue
                        {
                            IsEnabled = x.IsEnabled,
                            IsMandatory = x.IsMandatory,
                            ComparingConditionDefinition = x.ComparingConditionDefinition is null ? null! : new NS.ComparingConditionDefinition { ObjectId = x.ComparingConditionDefinition.ObjectId, TypeId = (NE.IdentifiableObjectType)(int)x.ComparingConditionDefinition.TypeId },
                            PropertyValue = ToId(x.PropertyValue)!,
                        }).ToList(),
                    });
                }
            }

            return result;
        }

        public static NIS.IStoredCondition ToStoredCondition(OS.StoredCondition src) => new NS.StoredCondition
        {
            Condition = src.Condition is null ? null! : ToComplexCondition(src.Condition),
            OwnerScope = ToId(src.OwnerScope)!,
            Values = PropertyModels.ToValues(src.Values),
        };

        #region Таблицы

        public static OT.ColumnFilterData ToFilter(NTV.IColumnFilterData src) => new() { PropertyQualifier = ToOldId(src.PropertyQualifier), Value = ToOldId(src.Value) };

        public static OT.ColumnSortData ToSort(NTV.IColumnOrderData src) => new() { PropertyQualifier = ToOldId(src.PropertyQualifier), OrderType = (OT.OrderType)(int)src.OrderType };

        public static NTV.ITable ToTable(OT.Table src, IMapper mapper) => new Data.Models.TableView.Table
        {
            ObjectId = src.ObjectId,
            TypeId = (NE.IdentifiableObjectType)(int)src.TypeId,
            PageNumber = src.PageNumber,
            PageSize = src.PageSize,
            TotalPages = src.TotalPages,
            TotalCount = src.TotalCount,
            Values = PropertyModels.ToValues(src.Values),
            Definitions = PropertyModels.ToDefinitions(src.Definitions),
            MeasureEntities = PropertyModels.ToMeasureEntities(src.MeasureEntities),
            Columns = src.Columns.Select(c => (NTV.ITableColumn)new Data.Models.TableView.TableColumn
            {
                ObjectId = c.ObjectId,
                TypeId = (NE.IdentifiableObjectType)(int)c.TypeId,
                Name = c.DisplayName ?? string.Empty,
                DisplayName = c.DisplayName ?? string.Empty,
                Definition = c.Definition is null ? null! : PropertyModels.ToDefinition(c.Definition),
                Contract = c.Contract is null ? null! : ToNamed(c.Contract),
                MeasureUnit = c.MeasureUnit is null ? null! : PropertyModels.ToMeasureUnit(c.MeasureUnit),
                PropertyQualifier = ToId(c.PropertyQualifier)!,
                CanFilter = c.Definition is not null && c.CanFilter,
            }).ToList(),
            Rows = src.Rows.Select(r => (NTV.ITableRow)new Data.Models.TableView.TableRow
            {
                ObjectId = r.ObjectId,
                TypeId = (NE.IdentifiableObjectType)(int)r.TypeId,
                Owner = r.Owner is null ? null! : mapper.Map<Data.Models.Classification.ClassificationObject>(r.Owner),
                Cells = (r.Cells ?? new()).Select(c => (NTV.ITableCell)new Data.Models.TableView.TableCell
                {
                    ObjectId = c.ObjectId,
                    TypeId = (NE.IdentifiableObjectType)(int)c.TypeId,
                    Column = ToId(c.Column)!,
                    PropertyValue = ToId(c.PropertyValue)!,
                }).ToList(),
            }).ToList(),
        };

        public static NTV.IHierarchicalTableSettings ToSettings(OT.HierarchicalTableSettings src) => new Data.Models.TableView.HierarchicalTableSettings
        {
            ObjectId = src.ObjectId,
            TypeId = (NE.IdentifiableObjectType)(int)src.TypeId,
            IsOverridden = src.IsOverridden,
            Inherit = src.Inherit,
            InheritedFrom = src.InheritedFrom is null ? null! : new Data.Models.Classification.ClassifiableObject { ObjectId = src.InheritedFrom.ObjectId, TypeId = (NE.IdentifiableObjectType)(int)src.InheritedFrom.TypeId, Name = src.InheritedFrom.Name ?? string.Empty },
            MeasureEntities = PropertyModels.ToMeasureEntities(src.MeasureEntities),
            TableColumnDefinitions = (src.TableColumnDefinitions ?? new()).Select(d => (NTV.ITableColumnDefinition)new Data.Models.TableView.TableColumnDefinition
            {
                ObjectId = d.ObjectId,
                TypeId = (NE.IdentifiableObjectType)(int)d.TypeId,
                PropertyQualifier = d.PropertyQualifier is null ? null! : new Data.Models.Properties.PropertyQualifier
                {
                    ObjectId = d.PropertyQualifier.ObjectId,
                    TypeId = (NE.IdentifiableObjectType)(int)d.PropertyQualifier.TypeId,
                    Name = d.PropertyQualifier.PropertyDefinition?.Name ?? d.PropertyQualifier.ConceptPropertySource?.PropertySource?.Definition?.Name ?? string.Empty,
                },
                MeasureUnit = d.MeasureUnit is null ? null! : PropertyModels.ToMeasureUnit(d.MeasureUnit),
            }).ToList(),
        };

        public static NTV.ITableContract ToContract(OT.TableContract src) => new Data.Models.TableView.TableContract
        {
            ObjectId = src.ObjectId,
            TypeId = (NE.IdentifiableObjectType)(int)src.TypeId,
            Name = src.Name ?? string.Empty,
            Properties = src.Properties.Select(p => (NTV.ITableContractProperty)new Data.Models.TableView.TableContractProperty
            {
                ObjectId = p.ObjectId,
                TypeId = (NE.IdentifiableObjectType)(int)p.TypeId,
                Name = p.Name ?? string.Empty,
                IsSelected = p.IsSelected,
            }).ToList(),
        };

        #endregion

        /// <summary>030 declares the compare metadata as interfaces only; the link definitions' metadata uses these too.</summary>
        internal sealed class CompareOperationModel : NMD.ICompareOperationMetadata
        {
            public int Operation { get; set; }
            public bool IsNullValue { get; set; }
            public string DisplayName { get; set; } = string.Empty;
            public List<NMD.ICompareOptionMetadata> CompareOptionsMetadata { get; set; } = new();
        }

        internal sealed class CompareOptionModel : NMD.ICompareOptionMetadata
        {
            public int Option { get; set; }
            public string DisplayName { get; set; } = string.Empty;
        }

        #endregion
    }
}
