using OB = Welletec.Polynom.Web.Api.Data.Base;
using OC = Welletec.Polynom.Web.Api.Data.PropertyContainer;
using OV = Welletec.Polynom.Web.Api.Data.ValueData;
using OD = Welletec.Polynom.Web.Api.Data.Definition;
using OM = Welletec.Polynom.Web.Api.Data.Measurement;
using OF = Welletec.Polynom.Web.Api.Data.Calculation;
using OS = Welletec.Polynom.Web.Api.Data.Security;
using OCl = Welletec.Polynom.Web.Api.Data.Classification;
using NB = Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
using NI = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using NE = Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using NPO = Welletec.Polynom.Web.Api.Data.Models.PropertyOwners;
using NPOC = Welletec.Polynom.Web.Api.Data.Models.PropertyOwners.Container;
using NIPO = Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using NV = Welletec.Polynom.Web.Api.Data.Models.Properties.Values;
using NVT = Welletec.Polynom.Web.Api.Data.Models.Properties.Values.Table;
using NIV = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;
using NIVT = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values.Table;
using ND = Welletec.Polynom.Web.Api.Data.Models.Properties.Definition;
using NDE = Welletec.Polynom.Web.Api.Data.Models.Properties.Definition.Enums;
using NDT = Welletec.Polynom.Web.Api.Data.Models.Properties.Definition.Table;
using NID = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition;
using NIDE = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.Enums;
using NIDT = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.Table;
using NM = Welletec.Polynom.Web.Api.Data.Models.Measurements;
using NIM = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Measurements;
using NF = Welletec.Polynom.Web.Api.Data.Models.Formulas;
using NIF = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Formulas;
using NS = Welletec.Polynom.Web.Api.Data.Models.Security;
using NIS = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using NIR = Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using NP = Welletec.Polynom.Web.Api.Data.Models.Properties;
using Welletec.Polynom.Web.Api.Data;
using Welletec.Polynom.Web.Api.Data.Responses;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Mapping.Profile
{
    /// <summary>
    /// Property area: the older property models (PropertyContainer, ValueData, Definition, Calculation, Security)
    /// to the response models of Data.Models, and request values back to the older value lists the assignment reads.
    /// </summary>
    public partial class AutoMappingProfile
    {
        partial void PropertyModelMaps()
        {
            CreateMap<OC.PropertyOwnerContainer, PropertyOwnerResponse>().ConvertUsing(src => PropertyModels.ToResponse(src));
            CreateMap<OC.PropertyOwnerContainer, NIPO.IPropertyOwnerResponse>().ConvertUsing(src => PropertyModels.ToResponse(src));
            CreateMap<OD.PropertyDefinition, NID.IPropertyDefinition>().ConvertUsing(src => PropertyModels.ToDefinition(src));
        }
    }

    /// <summary>
    /// Conversions of the property area's older models to the response models (and of request values to the older lists).
    /// </summary>
    public static class PropertyModels
    {
        public static TEnum ToEnum<TEnum>(Enum value) where TEnum : struct, Enum
            => Enum.TryParse<TEnum>(value.ToString(), out var result) ? result : (TEnum)Enum.ToObject(typeof(TEnum), Convert.ToInt32(value));

        public static NE.IdentifiableObjectType ToType(OB.IdentifiableObjectType type) => ToEnum<NE.IdentifiableObjectType>(type);

        public static OB.IdentifiableObjectType ToOldType(NE.IdentifiableObjectType type) => ToEnum<OB.IdentifiableObjectType>(type);

        public static NE.PropertyType ToPropertyType(OD.PropertyDataType type) => (NE.PropertyType)(ushort)(int)type;

        public static NB.IdentifiableObject? ToId(OB.IdentifiableObject? src)
            => src is null ? null : new NB.IdentifiableObject { ObjectId = src.ObjectId, TypeId = ToType(src.TypeId) };

        public static OB.IdentifiableObject? ToOldId(NI.IIdentifiableObject? src)
            => src is null ? null : OB.IdentifiableObject.Create(src.ObjectId, ToOldType(src.TypeId));

        public static NB.NamedObject? ToNamed(OB.NamedObject? src)
            => src is null ? null : new NB.NamedObject { ObjectId = src.ObjectId, TypeId = ToType(src.TypeId), Name = src.Name };

        public static T Fill<T>(T dst, OB.IdentifiableObject src) where T : NB.IdentifiableObject
        {
            dst.ObjectId = src.ObjectId;
            dst.TypeId = ToType(src.TypeId);
            if (dst is NB.NamedObject named && src is OB.NamedObject srcNamed)
                named.Name = srcNamed.Name;
            return dst;
        }

        #region Containers

        public static PropertyOwnerResponse ToResponse(OC.PropertyOwnerContainer src) => Fill(new PropertyOwnerResponse(), src);

        public static T Fill<T>(T dst, OC.PropertyOwnerContainer src) where T : NPOC.PropertyOwnerContainer
        {
            // A value has no definition of its own in the older model: the property refs that point at it give it.
            var definitions = new Dictionary<OB.ObjectIdentifier, OB.IdentifiableObject>();
            foreach (var property in src.Items.SelectMany(i => i.Properties))
            {
                if (property.ValueData != null)
                    definitions[property.ValueData.Identifier] = property.Definition;
            }

            if (dst is PropertyOwnerResponse response && src.Items.Count > 0)
                response.PropertyOwner = ToOwnerRef(src.Items[0]);

            dst.AllContracts = src.Contracts.Concat(src.Items.SelectMany(i => i.SelfContracts))
                .Select(ToContractRef).ToList();
            dst.Values = ToValues(src.Values, definitions);
            dst.Definitions = ToDefinitions(src.Definitions);
            dst.MeasureEntities = ToMeasureEntities(src.MeasureEntities);
            dst.MeasureUnits = ToMeasureUnits(src.MeasureUnits);
            return dst;
        }

        public static NPO.PropertyOwnerRef ToOwnerRef(OC.PropertyOwnerRef src)
        {
            var result = Fill(new NPO.PropertyOwnerRef(), src);
            result.Id = src.Id;
            result.Properties = src.Properties.Select(ToPropertyRef).ToList();
            return result;
        }

        public static NIPO.IPropertyRef ToPropertyRef(OC.PropertyRef src)
        {
            var result = Fill(new NPO.PropertyRef(), src);
            result.Type = ToPropertyType(src.DataType);
            result.Contract = ToId(src.Contract);
            result.ContractPropertySource = ToId(src.ContractProperty);
            result.Definition = ToId(src.Definition);
            result.Value = ToId(src.ValueData);
            result.IsLinked = src.IsLinked;
            result.EvaluationPropertyInfo = new NPO.EvaluationPropertyInfoRef
            {
                EvaluationMode = ToEnum<NE.EvaluationMode>(src.EvaluationMode),
                UsePropertyValue = src.EvaluationMode == OCl.EvaluationMode.None
            };
            return result;
        }

        public static NIPO.IContractRef ToContractRef(OC.ContractRef src)
        {
            var result = Fill(new NPO.ContractRef(), src);
            result.Code = src.Code;
            result.AbsoluteCode = src.AbsoluteCode;
            result.Description = src.Description;
            result.Properties = src.Properties.Select(p =>
            {
                var source = Fill(new NPO.ContractPropertySourceRef(), p);
                source.AbsoluteCode = p.AbsoluteCode;
                source.IsMandatory = p.IsMandatory;
                source.IsHidden = p.IsHidden;
                source.IsSpecial = p.IsSpecial;
                source.IsUnique = p.IsUnique;
                source.IsIndexable = p.IsIndexable;
                source.IsDynamic = p.IsDynamic;
                source.IsDisplayedForSelection = p.IsDisplayedForSelection;
                source.IsSetBeforeApplying = p.IsSetBeforeApplying;
                source.IsReadOnly = p.IsReadOnly;
                source.IsDefaultIfEmpty = p.IsDefaultIfEmpty;
                source.IsNameManuallySet = p.IsNameManuallySet;
                source.Position = p.Position;
                source.DefaultPropertyValue = ToId(p.DefaultValue);
                source.PropertySource = new NPO.PropertySourceRef { Definition = ToId(p.Definition), AbsoluteCode = p.AbsoluteCode };
                return (NIPO.IContractPropertySourceRef)source;
            }).ToList();
            return result;
        }

        public static NIPO.IAbleMeasureEntities ToMeasureEntities(OC.AbleMeasureEntities src)
        {
            var result = new NPO.AbleMeasureEntities();
            result.Entities = src.Entities.Select(e =>
            {
                var entity = Fill(new NM.MeasureEntity(), e);
                entity.Code = e.Code;
                entity.Uid = e.Uid;
                entity.BasicUnit = ToId(e.BasicUnit)!;
                return (NIM.IMeasureEntity)entity;
            }).ToList();
            return result;
        }

        public static NIPO.IAbleMeasureUnits ToMeasureUnits(OC.AbleMeasureUnits src)
        {
            var result = new NPO.AbleMeasureUnits();
            result.Units = src.Units.Select(ToMeasureUnit).ToList();
            return result;
        }

        public static NIM.IMeasureUnit ToMeasureUnit(OM.MeasureUnit u)
        {
            var unit = Fill(new NM.MeasureUnit(), u);
            unit.Uid = u.Uid;
            unit.Code = u.Code;
            unit.IsBasic = u.IsBasic;
            unit.Designation = u.Designation;
            unit.FromBasicFactor = u.FromBasicFactor;
            unit.FromBasicOffset = u.FromBasicOffset;
            unit.MeasureEntity = ToId(u.MeasureEntity)!;
            unit.CodeOkei = u.CodeOkei;
            unit.InternationalDesignationOkei = u.InternationalDesignationOkei;
            unit.InternationalLiteralDesignation = u.InternationalLiteralDesignation;
            unit.LiteralDesignation = u.LiteralDesignation;
            return unit;
        }

        #endregion

        #region Values

        private static List<TI>? List<TO, TI>(List<TO>? src, Func<TO, TI> convert) => src?.Select(convert).ToList();

        private static Optional<List<TI>> Opt<TI>(List<TI>? list) => list is null || list.Count == 0 ? default : new Optional<List<TI>>(list);

        public static NIPO.IAblePropertyValues ToValues(OC.AblePropertyValues src, IReadOnlyDictionary<OB.ObjectIdentifier, OB.IdentifiableObject>? definitions = null)
        {
            T V<T>(T dst, OV.PropertyValueData value) where T : NV.PropertyValue
            {
                Fill(dst, value);
                dst.Type = ToPropertyType(value.DataType);
                if (definitions != null && definitions.TryGetValue(value.Identifier, out var definition))
                    dst.Definition = ToId(definition)!;
                return dst;
            }

            return new NPO.AblePropertyValues
            {
                DoubleProperties = Opt(List(src.DoubleProperties, x => (NIV.IDoublePropertyValue)V(new NV.DoublePropertyValue
                {
                    Value = new NV.DoubleValue
                    {
                        Mode = ToEnum<NE.DoublePropertyMode>(x.Mode), Value = x.Value, MinValue = x.MinValue, MaxValue = x.MaxValue,
                        LowerTolerance = x.LowerTolerance, UpperTolerance = x.UpperTolerance, MeasureUnit = ToId(x.MeasureUnit)
                    }
                }, x))),
                StringProperties = Opt(List(src.StringProperties, x => (NIV.IStringPropertyValue)V(new NV.StringPropertyValue { Value = x.Value }, x))),
                BooleanProperties = Opt(List(src.BooleanProperties, x => (NIV.IBooleanPropertyValue)V(new NV.BooleanPropertyValue { Value = x.Value }, x))),
                ColorProperties = Opt(List(src.ColorProperties, x => (NIV.IColorPropertyValue)V(new NV.ColorPropertyValue { Value = new NV.ColorValue { R = x.R, G = x.G, B = x.B, A = x.A } }, x))),
                OpticProperties = Opt(List(src.OpticProperties, x => (NIV.IOpticPropertyValue)V(new NV.OpticPropertyValue
                {
                    Value = new NV.OpticValue { Ambient = x.Ambient, Diffuse = x.Diffuse, Emission = x.Emission, Shininess = x.Shininess, Specularity = x.Specularity, Transparency = x.Transparency }
                }, x))),
                DateTimeProperties = Opt(List(src.DateTimeProperties, x => (NIV.IDateTimePropertyValue)V(new NV.DateTimePropertyValue { Value = new NV.DateTimeValue { Value = x.Value, UseTime = x.UseTime } }, x))),
                ImageProperties = Opt(List(src.ImageProperties, x => (NIV.IImagePropertyValue)V(new NV.ImagePropertyValue { Value = x.Value, IsNull = x.IsEmpty }, x))),
                RtfProperties = Opt(List(src.RtfProperties, x => (NIV.IRtfPropertyValue)V(new NV.RtfPropertyValue { Value = x.Value }, x))),
                EnumProperties = Opt(List(src.EnumProperties, x => (NIV.IEnumPropertyValue)V(new NV.EnumPropertyValue { Value = x.Value }, x))),
                SetProperties = Opt(List(src.SetProperties, x => (NIV.ISetPropertyValue)V(new NV.SetPropertyValue { Value = x.Values }, x))),
                IntegerProperties = Opt(List(src.IntegerProperties, x => (NIV.IIntegerPropertyValue)V(new NV.IntegerPropertyValue { Value = x.Value }, x))),
                BinaryProperties = Opt(List(src.BinaryProperties, x => (NIV.IBinaryPropertyValue)V(new NV.BinaryPropertyValue { Value = x.Value, IsNull = x.IsEmpty }, x))),
                GuidProperties = Opt(List(src.GuidProperties, x => (NIV.IGuidPropertyValue)V(new NV.GuidPropertyValue { Value = x.Value?.ToString() }, x))),
                EnumBoolProperties = Opt(List(src.EnumBoolProperties, x => (NIV.IEnumBoolPropertyValue)V(new NV.EnumBoolPropertyValue
                {
                    Value = x.Value is null ? null : new NDE.EnumBoolItem { Value = x.Value.Value, Description = x.Value.Description, Position = x.Value.Position }
                }, x))),
                EnumDoubleProperties = Opt(List(src.EnumDoubleProperties, x => (NIV.IEnumDoublePropertyValue)V(new NV.EnumDoublePropertyValue
                {
                    Value = x.Value is null ? null : new NDE.EnumDoubleItem { Value = x.Value.Value, Description = x.Value.Description, Position = x.Value.Position }
                }, x))),
                EnumIntProperties = Opt(List(src.EnumIntProperties, x => (NIV.IEnumIntPropertyValue)V(new NV.EnumIntPropertyValue
                {
                    Value = x.Value is null ? null : new NDE.EnumIntItem { Value = x.Value.Value, Description = x.Value.Description, Position = x.Value.Position }
                }, x))),
                EnumStringProperties = Opt(List(src.EnumStringProperties, x => (NIV.IEnumStringPropertyValue)V(new NV.EnumStringPropertyValue
                {
                    Value = x.Value is null ? null : new NDE.EnumStringItem { Value = x.Value.Value, Description = x.Value.Description, Position = x.Value.Position }
                }, x))),
                TableProperties = Opt(List(src.TableProperties, x => (NIVT.ITablePropertyValue)V(new NVT.TablePropertyValue
                {
                    Value = new NV.TableValue
                    {
                        Columns = x.Columns.Select(c => (NI.IIdentifiableObject)ToId(c.TablePropertyDefinitionColumn ?? c)!).ToList(),
                        Rows = x.Rows.Select((r, i) => (NIVT.ITablePropertyRow)new NVT.TablePropertyRow
                        {
                            Position = i, CellValues = r.CellValues.Select(v => (NI.IIdentifiableObject)ToId(v)!).ToList()
                        }).ToList()
                    }
                }, x)))
            };
        }

        /// <summary>
        /// The request's value lists as the older lists that the value assignment (AblePropertyHelper) reads.
        /// </summary>
        public static OC.AblePropertyValues ToOldValues(NIR.IAblePropertyValuesRequest? src)
        {
            var result = new OC.AblePropertyValues();
            if (src is null)
                return result;

            T V<T>(T dst, NI.IIdentifiableObject value) where T : OV.PropertyValueData
            {
                dst.ObjectId = value.ObjectId;
                dst.TypeId = ToOldType(value.TypeId);
                return dst;
            }

            List<TO> L<TI, TO>(Optional<List<TI>> list, Func<TI, TO> convert) => list.HasValue && list.Value != null ? list.Value.Select(convert).ToList() : [];

            result.DoubleProperties = L(src.DoubleProperties, x => V(new OV.DoublePropertyValueData
            {
                Mode = x.Value is null ? OV.DoubleValueMode.Simple : ToEnum<OV.DoubleValueMode>(x.Value.Mode), Value = x.Value?.Value,
                MinValue = x.Value?.MinValue, MaxValue = x.Value?.MaxValue, LowerTolerance = x.Value?.LowerTolerance, UpperTolerance = x.Value?.UpperTolerance,
                MeasureUnit = ToOldId(x.Value?.MeasureUnit)
            }, x));
            result.StringProperties = L(src.StringProperties, x => V(new OV.StringPropertyValueData { Value = x.Value }, x));
            result.BooleanProperties = L(src.BooleanProperties, x => V(new OV.BooleanPropertyValueData { Value = x.Value ?? false }, x));
            result.ColorProperties = L(src.ColorProperties, x => V(new OV.ColorPropertyValueData { R = x.Value?.R ?? 0, G = x.Value?.G ?? 0, B = x.Value?.B ?? 0, A = x.Value?.A ?? 0 }, x));
            result.OpticProperties = L(src.OpticProperties, x => V(new OV.OpticPropertyValueData
            {
                Ambient = x.Value?.Ambient ?? 0, Diffuse = x.Value?.Diffuse ?? 0, Emission = x.Value?.Emission ?? 0,
                Shininess = x.Value?.Shininess ?? 0, Specularity = x.Value?.Specularity ?? 0, Transparency = x.Value?.Transparency ?? 0
            }, x));
            result.DateTimeProperties = L(src.DateTimeProperties, x => V(new OV.DateTimePropertyValueData { Value = x.Value?.Value ?? default, UseTime = x.Value?.UseTime ?? false }, x));
            result.ImageProperties = L(src.ImageProperties, x => V(new OV.ImagePropertyValueData { Value = x.Value }, x));
            result.RtfProperties = L(src.RtfProperties, x => V(new OV.RtfPropertyValueData { Value = x.Value }, x));
            result.EnumProperties = L(src.EnumProperties, x => V(new OV.EnumPropertyValueData { Value = x.Value }, x));
            result.SetProperties = L(src.SetProperties, x => V(new OV.SetPropertyValueData { Values = x.Value ?? [] }, x));
            result.IntegerProperties = L(src.IntegerProperties, x => V(new OV.IntegerPropertyValueData { Value = x.Value }, x));
            result.BinaryProperties = L(src.BinaryProperties, x => V(new OV.BinaryPropertyValueData { Value = x.Value }, x));
            result.GuidProperties = L(src.GuidProperties, x => V(new OV.GuidPropertyValueData { Value = Guid.TryParse(x.Value, out var g) ? g : null }, x));
            result.EnumBoolProperties = L(src.EnumBoolProperties, x => V(new OV.EnumBoolPropertyValueData { Value = x.Value is null ? null! : new OD.EnumBoolItem { Value = x.Value.Value } }, x));
            result.EnumDoubleProperties = L(src.EnumDoubleProperties, x => V(new OV.EnumDoublePropertyValueData { Value = x.Value is null ? null! : new OD.EnumDoubleItem { Value = x.Value.Value } }, x));
            result.EnumIntProperties = L(src.EnumIntProperties, x => V(new OV.EnumIntPropertyValueData { Value = x.Value is null ? null! : new OD.EnumIntItem { Value = x.Value.Value } }, x));
            result.EnumStringProperties = L(src.EnumStringProperties, x => V(new OV.EnumStringPropertyValueData { Value = x.Value is null ? null! : new OD.EnumStringItem { Value = x.Value } }, x));
            result.TableProperties = L(src.TableProperties, x => V(new OV.TablePropertyValueData
            {
                Columns = x.Value?.Columns.Select(c => new OV.Table.TablePropertyColumn { TablePropertyDefinitionColumn = ToOldId(c)! }).ToList() ?? [],
                Rows = x.Value?.Rows.Select(r => new OV.Table.TablePropertyRow { CellValues = r.CellValues.Select(c => ToOldId(c)!).ToList() }).ToList() ?? []
            }, x));
            return result;
        }

        /// <summary>
        /// Response-shaped values (as a table column's default value comes) as the older lists.
        /// </summary>
        public static OC.AblePropertyValues ToOldValues(NIPO.IAblePropertyValues? src)
        {
            var result = new OC.AblePropertyValues();
            if (src is null)
                return result;

            T V<T>(T dst, NI.IIdentifiableObject value) where T : OV.PropertyValueData
            {
                dst.ObjectId = value.ObjectId;
                dst.TypeId = ToOldType(value.TypeId);
                return dst;
            }

            List<TO> L<TI, TO>(Optional<List<TI>> list, Func<TI, TO> convert) => list.HasValue && list.Value != null ? list.Value.Select(convert).ToList() : [];

            result.DoubleProperties = L(src.DoubleProperties, x => V(new OV.DoublePropertyValueData
            {
                Mode = x.Value is null ? OV.DoubleValueMode.Simple : ToEnum<OV.DoubleValueMode>(x.Value.Mode), Value = x.Value?.Value,
                MinValue = x.Value?.MinValue, MaxValue = x.Value?.MaxValue, LowerTolerance = x.Value?.LowerTolerance, UpperTolerance = x.Value?.UpperTolerance,
                MeasureUnit = ToOldId(x.Value?.MeasureUnit)
            }, x));
            result.StringProperties = L(src.StringProperties, x => V(new OV.StringPropertyValueData { Value = x.Value ?? string.Empty }, x));
            result.BooleanProperties = L(src.BooleanProperties, x => V(new OV.BooleanPropertyValueData { Value = x.Value ?? false }, x));
            result.ColorProperties = L(src.ColorProperties, x => V(new OV.ColorPropertyValueData { R = x.Value?.R ?? 0, G = x.Value?.G ?? 0, B = x.Value?.B ?? 0, A = x.Value?.A ?? 0 }, x));
            result.OpticProperties = L(src.OpticProperties, x => V(new OV.OpticPropertyValueData
            {
                Ambient = x.Value?.Ambient ?? 0, Diffuse = x.Value?.Diffuse ?? 0, Emission = x.Value?.Emission ?? 0,
                Shininess = x.Value?.Shininess ?? 0, Specularity = x.Value?.Specularity ?? 0, Transparency = x.Value?.Transparency ?? 0
            }, x));
            result.DateTimeProperties = L(src.DateTimeProperties, x => V(new OV.DateTimePropertyValueData { Value = x.Value?.Value ?? default, UseTime = x.Value?.UseTime ?? false }, x));
            result.ImageProperties = L(src.ImageProperties, x => V(new OV.ImagePropertyValueData { Value = x.Value ?? string.Empty }, x));
            result.RtfProperties = L(src.RtfProperties, x => V(new OV.RtfPropertyValueData { Value = x.Value }, x));
            result.EnumProperties = L(src.EnumProperties, x => V(new OV.EnumPropertyValueData { Value = x.Value }, x));
            result.SetProperties = L(src.SetProperties, x => V(new OV.SetPropertyValueData { Values = x.Value ?? [] }, x));
            result.IntegerProperties = L(src.IntegerProperties, x => V(new OV.IntegerPropertyValueData { Value = x.Value }, x));
            result.BinaryProperties = L(src.BinaryProperties, x => V(new OV.BinaryPropertyValueData { Value = x.Value }, x));
            result.GuidProperties = L(src.GuidProperties, x => V(new OV.GuidPropertyValueData { Value = Guid.TryParse(x.Value, out var g) ? g : null }, x));
            result.EnumBoolProperties = L(src.EnumBoolProperties, x => V(new OV.EnumBoolPropertyValueData
                { Value = x.Value is null ? null! : new OD.EnumBoolItem { Value = x.Value.Value, Description = x.Value.Description!, Position = x.Value.Position } }, x));
            result.EnumDoubleProperties = L(src.EnumDoubleProperties, x => V(new OV.EnumDoublePropertyValueData
                { Value = x.Value is null ? null! : new OD.EnumDoubleItem { Value = x.Value.Value, Description = x.Value.Description!, Position = x.Value.Position } }, x));
            result.EnumIntProperties = L(src.EnumIntProperties, x => V(new OV.EnumIntPropertyValueData
                { Value = x.Value is null ? null! : new OD.EnumIntItem { Value = x.Value.Value, Description = x.Value.Description!, Position = x.Value.Position } }, x));
            result.EnumStringProperties = L(src.EnumStringProperties, x => V(new OV.EnumStringPropertyValueData
                { Value = x.Value is null ? null! : new OD.EnumStringItem { Value = x.Value.Value, Description = x.Value.Description!, Position = x.Value.Position } }, x));
            result.TableProperties = L(src.TableProperties, x => V(new OV.TablePropertyValueData
            {
                Columns = x.Value?.Columns.Select(c => new OV.Table.TablePropertyColumn { TablePropertyDefinitionColumn = ToOldId(c)! }).ToList() ?? [],
                Rows = x.Value?.Rows.Select(r => new OV.Table.TablePropertyRow { CellValues = (r.CellValues ?? []).Select(c => ToOldId(c)!).ToList() }).ToList() ?? []
            }, x));
            return result;
        }

        #endregion

        #region Definitions

        public static NIPO.IAblePropertyDefinitions ToDefinitions(OC.AblePropertyDefinitions src)
        {
            var result = new NPO.AblePropertyDefinitions();
            IEnumerable<OD.PropertyDefinition>[] lists =
            [
                src.DoubleProperties, src.StringProperties, src.BooleanProperties, src.ColorProperties, src.OpticProperties,
                src.DateTimeProperties, src.ImageProperties, src.RtfProperties, src.EnumProperties, src.SetProperties,
                src.IntegerProperties, src.BinaryProperties, src.GuidProperties, src.EnumBoolProperties, src.EnumDoubleProperties,
                src.EnumIntProperties, src.EnumStringProperties, src.TableProperties
            ];
            foreach (var definition in lists.Where(l => l != null).SelectMany(l => l))
            {
                var converted = ToDefinition(definition);
                // The kinds without a model of their own (string, integer, ...) have no typed list to go to.
                if (converted.GetType() != typeof(ND.PropertyDefinition))
                    result.Add(converted);
            }
            return result;
        }

        public static NID.IPropertyDefinition ToDefinition(OD.PropertyDefinition src)
        {
            ND.PropertyDefinition result = src switch
            {
                OD.DoublePropertyDefinition d => new ND.DoublePropertyDefinition { MeasureEntity = ToId(d.MeasureEntity) },
                OD.BinaryPropertyDefinition => new ND.BinaryPropertyDefinition(),
                OD.BooleanPropertyDefinition => new ND.BooleanPropertyDefinition(),
                OD.ColorPropertyDefinition => new ND.ColorPropertyDefinition(),
                OD.DateTimePropertyDefinition => new ND.DateTimePropertyDefinition(),
                OD.SetPropertyDefinition s => new ND.SetPropertyDefinition
                {
                    Items = (s.Items ?? []).Select(i => (NID.ISetPropertyDefinitionItem)new SetPropertyDefinitionItemModel { Value = i.Value, Description = i.Description, Position = i.Position }).ToList()
                },
                OD.EnumPropertyDefinition e => new NDE.EnumPropertyDefinition
                {
                    Items = (e.Items ?? []).Select(i => (NIDE.IEnumPropertyDefinitionItem)new EnumPropertyDefinitionItemModel { Value = i.Value, Description = i.Description, Position = i.Position }).ToList()
                },
                OD.EnumBoolPropertyDefinition e => new NDE.EnumBoolPropertyDefinition
                {
                    Items = (e.Items ?? []).Select(i => (NIDE.IEnumBoolItem)new NDE.EnumBoolItem { Value = i.Value, Description = i.Description, Position = i.Position }).ToList()
                },
                OD.EnumDoublePropertyDefinition e => new NDE.EnumDoublePropertyDefinition
                {
                    Items = (e.Items ?? []).Select(i => (NIDE.IEnumDoubleItem)new NDE.EnumDoubleItem { Value = i.Value, Description = i.Description, Position = i.Position }).ToList()
                },
                OD.EnumIntPropertyDefinition e => new NDE.EnumIntPropertyDefinition
                {
                    Items = (e.Items ?? []).Select(i => (NIDE.IEnumIntItem)new NDE.EnumIntItem { Value = i.Value, Description = i.Description, Position = i.Position }).ToList()
                },
                OD.EnumStringPropertyDefinition e => new NDE.EnumStringPropertyDefinition
                {
                    Items = (e.Items ?? []).Select(i => (NIDE.IEnumStringItem)new NDE.EnumStringItem { Value = i.Value, Description = i.Description, Position = i.Position }).ToList()
                },
                OD.TablePropertyDefinition t => new NDT.TablePropertyDefinition
                {
                    Code = t.Code, AbsoluteCode = t.AbsoluteCode,
                    Columns = t.Columns.Select(c =>
                    {
                        var column = Fill(new NDT.TablePropertyDefinitionColumn(), c);
                        column.Type = ToPropertyType(c.DataType);
                        column.IsUniqueInTable = c.IsUniqueInTable;
                        column.TablePropertyDefinition = ToId(t);
                        return (NIDT.ITablePropertyDefinitionColumn)column;
                    }).ToList()
                },
                _ => new ND.PropertyDefinition()
            };
            return FillDefinition(result, src);
        }

        public static T FillDefinition<T>(T dst, OD.PropertyDefinition src) where T : ND.PropertyDefinition
        {
            Fill(dst, src);
            dst.Name = src.Name;
            dst.Id = src.Id;
            dst.Type = ToPropertyType(src.DataType);
            dst.IsSystemObject = src.IsSystemObject ?? false;
            return dst;
        }

        /// <summary>
        /// A definition with the items of its kind (enumerations, set items, units, table columns).
        /// </summary>
        public static Welletec.Polynom.Web.Api.Data.Models.Search.PropertyDefinitionWithItems ToDefinitionWithItems(OD.PropertyDefinitionWithItems src)
        {
            var result = FillDefinition(new Welletec.Polynom.Web.Api.Data.Models.Search.PropertyDefinitionWithItems(), src);
            result.EnumItems = src.EnumItems?.Select(i => (NIDE.IEnumPropertyDefinitionItem)new EnumPropertyDefinitionItemModel { Value = i.Value, Description = i.Description, Position = i.Position }).ToList();
            result.EnumStringItems = src.EnumStringItems?.Select(i => (NIDE.IEnumStringItem)new NDE.EnumStringItem { Value = i.Value, Description = i.Description, Position = i.Position }).ToList();
            result.EnumBoolItems = src.EnumBoolItems?.Select(i => (NIDE.IEnumBoolItem)new NDE.EnumBoolItem { Value = i.Value, Description = i.Description, Position = i.Position }).ToList();
            result.EnumIntItems = src.EnumIntItems?.Select(i => (NIDE.IEnumIntItem)new NDE.EnumIntItem { Value = i.Value, Description = i.Description, Position = i.Position }).ToList();
            result.EnumDoubleItems = src.EnumDoubleItems?.Select(i => (NIDE.IEnumDoubleItem)new NDE.EnumDoubleItem { Value = i.Value, Description = i.Description, Position = i.Position }).ToList();
            result.SetItems = src.SetItems?.Select(i => (NID.ISetPropertyDefinitionItem)new SetPropertyDefinitionItemModel { Value = i.Value, Description = i.Description, Position = i.Position }).ToList();
            result.MeasureUnits = src.MeasureUnits?.Select(ToMeasureUnit).ToList();
            return result;
        }

        #endregion

        #region Formulas, permissions, groups

        public static NIF.IFormula ToFormula(OF.Formula src)
        {
            var result = Fill(new NF.Formula(), src);
            result.Id = src.Id;
            result.Code = src.Code;
            result.Body = src.Body;
            return result;
        }

        public static NIF.IContractAppointedFormula ToContractAppointedFormula(OF.ContractAppointedFormulas src)
        {
            var result = Fill(new NF.ContractAppointedFormula(), src);
            result.IsSystemObject = src.IsSystemObject ?? false;
            result.AppointedFormulas = src.AppointedFormulas.Select(ToAppointedFormula).ToList();
            result.NestedItems = (src.NestedItems ?? []).Select(n =>
            {
                var item = Fill(new NF.NestedItem(), n);
                item.Type = ToPropertyType(n.Type);
                item.Position = n.Position;
                item.AppointedFormulas = n.AppointedFormulas.Select(ToAppointedFormula).ToList();
                return (NIF.INestedItem)item;
            }).ToList();
            return result;
        }

        public static NIF.IAppointedFormula ToAppointedFormula(OF.AppointedFormula src)
        {
            var result = Fill(new NF.AppointedFormula(), src);
            result.Position = src.Position;
            result.Formula = ToFormula(src.Formula);
            if (src.FormulaAppointer != null)
            {
                var appointer = Fill(new Welletec.Polynom.Web.Api.Data.Models.Classification.ClassifiableObject(), src.FormulaAppointer);
                appointer.IconCode = src.FormulaAppointer.IconCode;
                result.FormulaAppointer = appointer;
            }
            if (src.FormulaTargetQualifier != null)
            {
                var qualifier = Fill(new NF.FormulaTargetQualifier(), src.FormulaTargetQualifier);
                qualifier.Type = ToPropertyType(src.FormulaTargetQualifier.Type);
                qualifier.Contract = ToNamed(src.FormulaTargetQualifier.OwnerContract)!;
                result.FormulaTargetQualifier = qualifier;
            }
            return result;
        }

        public static NIS.IPermission ToPermission(OS.Permission src)
        {
            var result = Fill(new NS.Permission(), src);
            result.Id = src.Id?.ToString()!;
            result.Code = src.Code!;
            result.Description = src.Description!;
            result.CurrentUserHasPermission = src.CurrentUserHasPermission;
            return result;
        }

        public static NIS.IPermissionItem ToPermissionItem(OS.PermissionItem src, NI.IIdentifiableObject permission)
        {
            var result = Fill(new NS.PermissionItem(), src);
            result.Value = src.Value;
            result.Permission = permission;
            if (src.Role != null)
            {
                var role = Fill(new NS.Role(), src.Role);
                result.Role = role;
            }
            return result;
        }

        public static T ToClassifiable<T>(T dst, OCl.ClassifiableObject src) where T : Welletec.Polynom.Web.Api.Data.Models.Classification.ClassifiableObject
        {
            Fill(dst, src);
            dst.IconCode = src.IconCode;
            dst.IconColor = src.IconColor;
            dst.Path = src.Path.Select(p => (NI.INamedObject)ToNamed(p)!).ToList();
            return dst;
        }

        public static PropertyDefinitionGroupModel ToGroup(OCl.PropertyDefinitionGroup src)
        {
            var result = ToClassifiable(new PropertyDefinitionGroupModel(), src);
            result.Id = src.Id;
            result.Description = src.Description;
            result.HasObjects = src.HasObjects;
            result.Count = src.Count;
            result.ParentCatalog = ToId(src.ParentCatalog);
            result.ParentGroup = ToId(src.ParentGroup);
            return result;
        }

        public static PropertyDefinitionCatalogModel ToCatalog(OCl.PropertyDefinitionCatalog src)
        {
            var result = ToClassifiable(new PropertyDefinitionCatalogModel(), src);
            result.Id = src.Id;
            result.Count = src.Count;
            return result;
        }

        #endregion
    }
}
