/*
 * Registers the AutoMapper maps that turn the API's property owners, properties and typed property
 * values into the web data objects. PropertyOwnerRefMapping handles owners and properties.
 * PropertyPropertyValueDataMapping adds one map per value kind through CreatePropertyValueDataMap,
 * which fills the identity and type fields and returns the map so callers can chain extra member
 * rules. The using aliases fix the enum item names to the API interfaces as sources and the
 * Definition classes as targets, since several imported namespaces offer similar names.
 */
using System;
using AutoMapper;
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.PropertyContainer;
using Welletec.Polynom.Web.Api.Data.ValueData;
using Welletec.Polynom.Common.Values.EnumWithDescription.Bool;
using Welletec.Polynom.Common.Values.EnumWithDescription.Double;
using Welletec.Polynom.Common.Values.EnumWithDescription.Int;
using Welletec.Polynom.Common.Values.EnumWithDescription.String;
using Welletec.Polynom.Web.Api.Data.Definition;
using Welletec.Polynom.Web.Api.Data.Classification;
using Welletec.Polynom.Web.Api.Data.ValueData.Table;
using IEnumBoolItem = Welletec.Polynom.Api.IEnumBoolItem;
using IEnumDoubleItem = Welletec.Polynom.Api.IEnumDoubleItem;
using IEnumIntItem = Welletec.Polynom.Api.IEnumIntItem;
using IEnumStringItem = Welletec.Polynom.Api.IEnumStringItem;
using EnumBoolItem = Welletec.Polynom.Web.Api.Data.Definition.EnumBoolItem;
using EnumDoubleItem = Welletec.Polynom.Web.Api.Data.Definition.EnumDoubleItem;
using EnumIntItem = Welletec.Polynom.Web.Api.Data.Definition.EnumIntItem;
using EnumStringItem = Welletec.Polynom.Web.Api.Data.Definition.EnumStringItem;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Mapping.Profile
{
    public partial class AutoMappingProfile : AutoMapper.Profile
    {
        /// <summary>
        /// Owner maps leave Properties and SelfContracts unset. Property maps read ContractProperty
        /// from ContractPropertySource and DataType from the nested Definition.Type. ValueData,
        /// EvaluationMode and IsLinked are not filled by this map.
        /// </summary>
        private void PropertyOwnerRefMapping()
        {
            this.CreateDefaultMap<IPropertyOwner, PropertyOwnerRef>()
                .ForMember(dest => dest.Properties, opt => opt.Ignore())
                .ForMember(dest => dest.SelfContracts, opt => opt.Ignore());

            this.CreateDefaultMap<IProperty, PropertyRef>()
                .ForMember(dest => dest.ContractProperty, opt => opt.MapFrom(src => src.ContractPropertySource))
                .ForMember(dest => dest.DataType, opt => opt.MapFrom(src => src.Definition.Type))
                .ForMember(dest => dest.ValueData, opt => opt.Ignore())
                .ForMember(dest => dest.EvaluationMode, opt => opt.Ignore())
                .ForMember(dest => dest.IsLinked, opt => opt.Ignore());
        }

        /// <summary>
        /// The generic constraints allow this helper only for IPropertyValue sources and
        /// PropertyValueData targets. ObjectType and Type are cast straight to the destination
        /// enums, so their numeric values must match member for member. A source type code of 3,
        /// for example, becomes whichever PropertyDataType member has the value 3.
        /// </summary>
        private IMappingExpression<TSource, TDestination> CreatePropertyValueDataMap<TSource, TDestination>()
            where TSource : IPropertyValue
            where TDestination : PropertyValueData
        {
            // Every value map stamps ObjectId, TypeId and DataType from the value itself (its
            // object and its kind).
            return base.CreateMap<TSource, TDestination>()
               .ForMember(dest => dest.ObjectId, opt => opt.MapFrom(src => src.ObjectId))
               .ForMember(dest => dest.TypeId, opt => opt.MapFrom(src => (IdentifiableObjectType)src.ObjectType))
               .ForMember(dest => dest.DataType, opt => opt.MapFrom(src => (PropertyDataType)src.Type));
        }

        /// <summary>
        /// Each call registers a separate source-to-target pair. A value kind without a line here
        /// has no map in this method.
        /// </summary>
        private void PropertyPropertyValueDataMapping()
        {
            this.CreatePropertyValueDataMap<IBooleanPropertyValue, BooleanPropertyValueData>();

            this.CreatePropertyValueDataMap<IDoublePropertyValue, DoublePropertyValueData>();

            this.CreatePropertyValueDataMap<IIntegerPropertyValue, IntegerPropertyValueData>();

            this.CreatePropertyValueDataMap<IStringPropertyValue, StringPropertyValueData>();

            this.CreatePropertyValueDataMap<IDateTimePropertyValue, DateTimePropertyValueData>();

            this.CreatePropertyValueDataMap<IGuidPropertyValue, GuidPropertyValueData>();

            // The single Color source is split into four channel members, so the target holds R,
            // G, B and A as separate values.
            this.CreatePropertyValueDataMap<IColorPropertyValue, ColorPropertyValueData>()
                .ForMember(dest => dest.R, opt => opt.MapFrom(src => src.Color.R))
                .ForMember(dest => dest.G, opt => opt.MapFrom(src => src.Color.G))
                .ForMember(dest => dest.B, opt => opt.MapFrom(src => src.Color.B))
                .ForMember(dest => dest.A, opt => opt.MapFrom(src => src.Color.A));

            this.CreatePropertyValueDataMap<IOpticPropertyValue, OpticPropertyValueData>();

            // For image, RTF and binary values, the helper still fills the identity fields, but
            // Value is not copied by this map.
            this.CreatePropertyValueDataMap<IImagePropertyValue, ImagePropertyValueData>()
                .ForMember(dest => dest.Value, opt => opt.Ignore());

            this.CreatePropertyValueDataMap<IRtfPropertyValue, RtfPropertyValueData>()
                .ForMember(dest => dest.Value, opt => opt.Ignore());

            this.CreatePropertyValueDataMap<IBinaryPropertyValue, BinaryPropertyValueData>()
                .ForMember(dest => dest.Value, opt => opt.Ignore());

            this.CreatePropertyValueDataMap<ISetPropertyValue, SetPropertyValueData>();

            this.CreatePropertyValueDataMap<IEnumPropertyValue, EnumPropertyValueData>();

            this.CreatePropertyValueDataMap<IEnumBoolPropertyValue, EnumBoolPropertyValueData>();
            // Item maps use CreateMap directly, not the helper, so they get no ObjectId, TypeId or
            // DataType stamping. Position is never taken from the source. The same pattern repeats
            // for the double, int and string items below.
            this.CreateMap<IEnumBoolItem, EnumBoolItem>()
                .ForMember(dest => dest.Position, opt => opt.Ignore());

            this.CreatePropertyValueDataMap<IEnumDoublePropertyValue, EnumDoublePropertyValueData>();
            this.CreateMap<IEnumDoubleItem, EnumDoubleItem>()
                .ForMember(dest => dest.Position, opt => opt.Ignore());

            this.CreatePropertyValueDataMap<IEnumIntPropertyValue, EnumIntPropertyValueData>();
            this.CreateMap<IEnumIntItem, EnumIntItem>()
                .ForMember(dest => dest.Position, opt => opt.Ignore());

            this.CreatePropertyValueDataMap<IEnumStringPropertyValue, EnumStringPropertyValueData>();
            this.CreateMap<IEnumStringItem, EnumStringItem>()
                .ForMember(dest => dest.Position, opt => opt.Ignore());

            // Table values keep their identity and type fields, but Columns and Rows are not
            // mapped here.
            this.CreatePropertyValueDataMap<ITablePropertyValue, TablePropertyValueData>()
                .ForMember(dest => dest.Columns, opt => opt.Ignore())
                .ForMember(dest => dest.Rows, opt => opt.Ignore());
        }
    }
}
