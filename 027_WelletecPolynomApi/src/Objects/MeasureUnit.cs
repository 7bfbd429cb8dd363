/*
 * Wraps a unit-of-measure record behind the IMeasureUnit interface and converts values between
 * units by way of their basic unit. Each property reads through RequestData or writes through
 * SendData, passing a metadata descriptor and a reference to a private backing field. The
 * Statistic list is fetched from ProxyClient instead. SetValue and GetValue reach the same backing
 * fields by index: each first lets the base class try the index, then tests the descriptors one by
 * one and reports whether any matched. Conversion is linear, using the FromBasicFactor and
 * FromBasicOffset pair.
 */
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Metadata.Meta;
using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Api.Objects
{
    internal class MeasureUnit : ApiObject,
        IMeasureUnit
    {
        #region fields

        /// <summary>
        /// Backing fields for the properties below. The property accessors, SetValue and GetValue
        /// all read and write these same fields, the accessors by reference.
        /// </summary>
        private string _name;
        /// <summary>
        /// Created once in the constructor and never replaced, so any caller holding the IRtfString
        /// returned by Description sees later updates to its InnerValue.
        /// </summary>
        private readonly RtfString _description;
        private string _designation;
        private double _fromBasicFactor;
        private double _fromBasicOffset;
        private string _code;
        private string _codeOkei;
        private string _internationalDesignationOkei;
        private string _internationalLiteralDesignation;
        private string _literalDesignation;
        private IReadOnlyList<IStatisticItem> _statistic;
        private bool _isBasic;
        private IMeasureEntity _measureEntity;
        private Guid _id;

        #endregion fields

        #region construnctors

        /// <summary>
        /// Passes the metadata and object id to ApiObject. It then binds the description wrapper to
        /// this object and to the Description descriptor as seen from MeasureUnit.
        /// </summary>
        public MeasureUnit(ApiObjectMeta apiObjectMeta, int objectId)
            : base(apiObjectMeta, objectId)
        {
            _description = new RtfString(this, Meta.MeasureUnit, Meta.IntfAbleToHaveDescription.Description);
        }

        #endregion constructors

        #region public properties

        /// <summary>
        /// Name is an interface member, so its descriptor is paired with Meta.MeasureUnit, as are
        /// those of Description, Code and Id. The unit's own members, such as Designation, pass a
        /// single descriptor.
        /// </summary>
        public string Name
        {
            get => RequestData(Meta.MeasureUnit, Meta.IntfAbleToHaveChangeableName.Name, ref _name);
            set => SendData(Meta.MeasureUnit, Meta.IntfAbleToHaveChangeableName.Name, ref _name, value);
        }

        public IRtfString Description
        {
            get
            {
                // The ref targets the wrapper's InnerValue directly, so the request updates the
                // text inside the shared wrapper before that same wrapper is returned.
                RequestData(Meta.MeasureUnit, Meta.IntfAbleToHaveDescription.Description, ref _description.InnerValue);
                return _description;
            }
        }

        public string Designation
        {
            get => RequestData(Meta.MeasureUnit.Designation, ref _designation);
            set => SendData(Meta.MeasureUnit.Designation, ref _designation, value);
        }

        public double FromBasicFactor
        {
            get => RequestData(Meta.MeasureUnit.FromBasicFactor, ref _fromBasicFactor);
            set => SendData(Meta.MeasureUnit.FromBasicFactor, ref _fromBasicFactor, value);
        }

        public double FromBasicOffset
        {
            get => RequestData(Meta.MeasureUnit.FromBasicOffset, ref _fromBasicOffset);
            set => SendData(Meta.MeasureUnit.FromBasicOffset, ref _fromBasicOffset, value);
        }

        public string Code
        {
            get => RequestData(Meta.MeasureUnit, Meta.IntfCodeableApiObject.Code, ref _code);
            set => SendData(Meta.MeasureUnit, Meta.IntfCodeableApiObject.Code, ref _code, value);
        }

        public string CodeOkei
        {
            get => RequestData(Meta.MeasureUnit.CodeOkei, ref _codeOkei);
            set => SendData(Meta.MeasureUnit.CodeOkei, ref _codeOkei, value);
        }

        public string InternationalDesignationOkei
        {
            get => RequestData(Meta.MeasureUnit.InternationalDesignationOkei, ref _internationalDesignationOkei);
            set => SendData(Meta.MeasureUnit.InternationalDesignationOkei, ref _internationalDesignationOkei, value);
        }

        public string InternationalLiteralDesignation
        {
            get => RequestData(Meta.MeasureUnit.InternationalLiteralDesignation, ref _internationalLiteralDesignation);
            set => SendData(Meta.MeasureUnit.InternationalLiteralDesignation, ref _internationalLiteralDesignation, value);
        }

        public string LiteralDesignation
        {
            get => RequestData(Meta.MeasureUnit.LiteralDesignation, ref _literalDesignation);
            set => SendData(Meta.MeasureUnit.LiteralDesignation, ref _literalDesignation, value);
        }

        /// <summary>
        /// Not cached in a field: each read asks ProxyClient for a read-only collection keyed by
        /// this unit and the Statistic descriptor.
        /// </summary>
        public IReadOnlyList<IStatisticItem> Statistic => ProxyClient.GetReadOnlyCollection<IStatisticItem, IMeasureUnit>(this, Meta.MeasureUnit.Statistic);

        /// <summary>
        /// IsBasic, MeasureEntity and Id have getters only, so their fields change only through
        /// SetValue.
        /// </summary>
        public bool IsBasic => RequestData(Meta.MeasureUnit.IsBasic, ref _isBasic);

        public IMeasureEntity MeasureEntity => RequestData(Meta.MeasureUnit.MeasureEntity, ref _measureEntity);
        
        public Guid Id => RequestData(Meta.MeasureUnit, Meta.IntfAbleToHaveId.Id, ref _id);

        #endregion public properties

        #region public methods

        public void Delete()
            => this.DeleteThis();

        /// <summary>
        /// Takes the shortest route through the basic unit. A null target returns value unchanged.
        /// A basic target needs only this unit's ConvertToBasicUnit, and a basic source needs only
        /// the target's ConvertFromBasicUnit. Otherwise the value is converted to basic and then
        /// out to the target. Example: a source with factor 1000 and offset 0, a target with factor
        /// 100 and offset 0, and value 500 give a basic value of 500 / 1000 = 0.5, then 0.5 * 100 =
        /// 50.
        /// </summary>
        public double ConvertTo(IMeasureUnit dstUnit, double value)
        {
            if (dstUnit == null)
                return value;

            if (dstUnit.IsBasic)
            {
                return ConvertToBasicUnit(value);
            }
            else
            {
                if (IsBasic)
                {
                    return dstUnit.ConvertFromBasicUnit(value);
                }
                double basicValue = ConvertToBasicUnit(value);
                return dstUnit.ConvertFromBasicUnit(basicValue);
            }
        }

        /// <summary>
        /// Linear map out of the basic unit. With factor 1.8 and offset 32, the value 10 becomes 10
        /// * 1.8 + 32 = 50.
        /// </summary>
        public double ConvertFromBasicUnit(double value)
            => value * FromBasicFactor + FromBasicOffset;

        /// <summary>
        /// Inverse of ConvertFromBasicUnit. With factor 1.8 and offset 32, the value 50 becomes (50
        /// - 32) / 1.8 = 10. A factor of 0 makes the double division give infinity, or NaN when the
        /// numerator is also 0.
        /// </summary>
        public double ConvertToBasicUnit(double value)
            => (value - FromBasicOffset) / FromBasicFactor;

        #endregion public methods

        #region protected methods

        /// <summary>
        /// Stores an incoming value by descriptor index. It returns true once a descriptor claims
        /// the index, or false if none does. The base class is asked first, so indices it handles
        /// never reach the checks below. The casts unbox directly, so a value boxed as another
        /// type, such as an int for FromBasicFactor, throws InvalidCastException.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;

            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.MeasureUnit, index))
            {
                _name = (string)value;
                return true;
            }
            if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.MeasureUnit, index))
            {
                // Writes into the wrapper's InnerValue rather than replacing _description, which
                // is readonly and shared with callers.
                _description.InnerValue = (string)value;
                return true;
            }
            if (Meta.MeasureUnit.Designation.Match(index))
            {
                _designation = (string)value;
                return true;
            }
            if (Meta.MeasureUnit.FromBasicFactor.Match(index))
            {
                _fromBasicFactor = (double)value;
                return true;
            }
            if (Meta.MeasureUnit.FromBasicOffset.Match(index))
            {
                _fromBasicOffset = (double)value;
                return true;
            }
            if (Meta.IntfCodeableApiObject.Code.Match(Meta.MeasureUnit, index))
            {
                _code = (string)value;
                return true;
            }
            if (Meta.MeasureUnit.CodeOkei.Match(index))
            {
                _codeOkei = (string)value;
                return true;
            }
            if (Meta.MeasureUnit.InternationalDesignationOkei.Match(index))
            {
                _internationalDesignationOkei = (string)value;
                return true;
            }
            if (Meta.MeasureUnit.InternationalLiteralDesignation.Match(index))
            {
                _internationalLiteralDesignation = (string)value;
                return true;
            }
            if (Meta.MeasureUnit.LiteralDesignation.Match(index))
            {
                _literalDesignation = (string)value;
                return true;
            }
            if (Meta.MeasureUnit.IsBasic.Match(index))
            {
                // IsBasic, MeasureEntity and Id can be set only by this path, since their
                // properties have no setters.
                _isBasic = (bool)value;
                return true;
            }
            if (Meta.MeasureUnit.MeasureEntity.Match(index))
            {
                _measureEntity = (IMeasureEntity)value;
                return true;
            }
            if (Meta.IntfAbleToHaveId.Id.Match(Meta.MeasureUnit, index))
            {
                _id = (Guid)value;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Mirrors SetValue: it tries the base class, then returns the matching backing field as an
        /// object, with doubles boxed. When nothing matches, value keeps whatever base.GetValue
        /// assigned, and false is returned.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;

            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.MeasureUnit, index))
            {
                value = _name;
                return true;
            }
            if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.MeasureUnit, index))
            {
                // Reads InnerValue straight from the wrapper without a new request, so it returns
                // whatever the last request or SetValue stored.
                value = _description.InnerValue;
                return true;
            }
            if (Meta.MeasureUnit.Designation.Match(index))
            {
                value = _designation;
                return true;
            }
            if (Meta.MeasureUnit.FromBasicFactor.Match(index))
            {
                value = _fromBasicFactor;
                return true;
            }
            if (Meta.MeasureUnit.FromBasicOffset.Match(index))
            {
                value = _fromBasicOffset;
                return true;
            }
            if (Meta.IntfCodeableApiObject.Code.Match(Meta.MeasureUnit, index))
            {
                value = _code;
                return true;
            }
            if (Meta.MeasureUnit.CodeOkei.Match(index))
            {
                value = _codeOkei;
                return true;
            }
            if (Meta.MeasureUnit.InternationalDesignationOkei.Match(index))
            {
                value = _internationalDesignationOkei;
                return true;
            }
            if (Meta.MeasureUnit.InternationalLiteralDesignation.Match(index))
            {
                value = _internationalLiteralDesignation;
                return true;
            }
            if (Meta.MeasureUnit.LiteralDesignation.Match(index))
            {
                value = _literalDesignation;
                return true;
            }
            return false;
        }

        #endregion protected methods
    }
}
