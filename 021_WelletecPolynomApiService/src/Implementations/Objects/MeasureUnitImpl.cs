/*
 * Exposes a server-side measurement unit through the API's index-driven object model, with the
 * stored unit serving as the target of every read, write and operation below. Each override first
 * lets the base class try the request. It then compares the byte index with the unit's metadata
 * entries one at a time. It returns false when nothing matches, so the caller knows this class did
 * not handle the index. Change notifications from the wrapped unit arrive as property names in
 * ProcessPropertyChangedEvent, which maps them to the matching metadata entries and queues them as
 * API events.
 */
using System.Linq;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    /// <summary>
    /// Единица измерения.
    /// </summary>
    /// <seealso cref="Welletec.Polynom.Api.Service.Implementations.ModelObjectImpl" />
    /// <seealso cref="Welletec.Polynom.Api.Service.Implementations.Interfaces.IMeasureUnitImpl" />
    internal class MeasureUnitImpl :
        ModelObjectImpl,
        IMeasureUnitImpl
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="MeasureUnitImpl" />.
        /// </summary>
        /// <param name="objectManager">Менеджер объектов.</param>
        /// <param name="fullMdmMeasureUnit">Объект сервера.</param>
        internal MeasureUnitImpl(ObjectManager objectManager, IMeasureUnit fullMdmMeasureUnit)
            : base(objectManager, Meta.MeasureUnit, fullMdmMeasureUnit, true)
        {
            // The base constructor receives this same object as a general server object. Keeping a
            // typed copy lets the members below reach unit-specific properties and methods without
            // casts.
            this.MeasureUnit = fullMdmMeasureUnit;
        }

        /// <summary>
        /// Получает объект сервера.
        /// </summary>
        /// <value>Объект сервера.</value>
        // ReSharper disable once MemberCanBePrivate.Global
        public IMeasureUnit MeasureUnit { get; }

        #region Реализация свойств интерфейсов

        /// <inheritdoc />
        /// <value>Объект сервера.</value>
        public IAbleToHaveChangeableName AbleToHaveChangeableName => this.MeasureUnit;

        /// <inheritdoc />
        /// <value>Объект сервера.</value>
        public IAbleToHaveDescription AbleToHaveDescription => this.MeasureUnit;

        /// <inheritdoc />
        /// <value>Объект сервера.</value>
        public IAbleToHaveId AbleToHaveId => this.MeasureUnit;

        /// <inheritdoc />
        /// <value>Объект сервера.</value>
        public IAbleToHaveName AbleToHaveName => this.MeasureUnit;

        /// <inheritdoc />
        /// <value>Объект сервера.</value>
        public ICodeableApiObject CodeableApiObject => this.MeasureUnit;

        /// <inheritdoc />
        /// <value>Объект сервера.</value>
        public IDeleteableApiObject DeleteableApiObject => this.MeasureUnit;

        #endregion


        #region Реализация остальных виртуальных методов

        /// <inheritdoc />
        public override bool ExecuteOperation(Operations.SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            // Shared operations are resolved by the base class first. An index it handles never
            // reaches the unit-specific checks below, so the order of these checks decides which
            // handler wins.
            if (base.ExecuteOperation(operationImpl, index)) return true;

            // IDeleteableApiObject
            if (Meta.IntfDeleteableApiObject.Delete.Match(index))
            {
                // Delete is called directly on the server object, and the operation then reports a
                // void result to the caller.
                this.MeasureUnit.Delete();
                return operationImpl.ReturnVoid();
            }

            // Класс MeasureUnit
            if (Meta.MeasureUnit.ConvertToByDstUnitAndValue.Match(index))
            {
                // Parameter 0 is the destination unit as an API wrapper. Because of the
                // null-conditional access two lines down, a null destination reaches ConvertTo as
                // null rather than failing here.
                var dstUnitImpl = operationImpl.GetParamImpl<MeasureUnitImpl>(0);
                dstUnitImpl.EnsureValidOrNull(nameof(dstUnitImpl));
                var dstUnit = dstUnitImpl?.MeasureUnit;
                // The value to convert is parameter 1 and is read as a double.
                var value = operationImpl.GetParam<double>(1);
                return operationImpl.ReturnResult(this.MeasureUnit.ConvertTo(dstUnit, value));
            }
            // Conversions to and from the basic unit take only one argument, a double at parameter
            // 0, and return the server object's result unchanged.
            if (Meta.MeasureUnit.ConvertFromBasicUnitByValue.Match(index))
            {
                var value = operationImpl.GetParam<double>(0);
                return operationImpl.ReturnResult(this.MeasureUnit.ConvertFromBasicUnit(value));
            }
            if (Meta.MeasureUnit.ConvertToBasicUnitByValue.Match(index))
            {
                var value = operationImpl.GetParam<double>(0);
                return operationImpl.ReturnResult(this.MeasureUnit.ConvertToBasicUnit(value));
            }

            // Returning false tells the caller that the index is not a MeasureUnit operation, so
            // dispatch can continue elsewhere.
            return false;
        }

        /// <inheritdoc />
        protected override bool GetValue(byte index, out object value)
        {
            // The out value counts only when this method returns true. Base properties are checked
            // first, and unit properties are tried only after the base declines.
            if (base.GetValue(index, out value)) return true;

            // IAbleToHaveChangeableName
            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.MeasureUnit, index))
            {
                // Interface members such as Name are matched together with the MeasureUnit class
                // metadata. Class members below, such as Designation, are matched on the index
                // alone.
                value = this.MeasureUnit.Name;
                return true;
            }

            // IAbleToHaveDescription
            if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.MeasureUnit, index))
            {
                value = this.MeasureUnit.Description;
                return true;
            }

            // Класс MeasureUnit
            if (Meta.MeasureUnit.Designation.Match(index))
            {
                value = this.MeasureUnit.Designation;
                return true;
            }
            if (Meta.MeasureUnit.FromBasicFactor.Match(index))
            {
                // The factor and offset are returned exactly as the server object stores them, as
                // boxed doubles.
                value = this.MeasureUnit.FromBasicFactor;
                return true;
            }
            if (Meta.MeasureUnit.FromBasicOffset.Match(index))
            {
                value = this.MeasureUnit.FromBasicOffset;
                return true;
            }

            // ICodeableApiObject
            if (Meta.IntfCodeableApiObject.Code.Match(Meta.MeasureUnit, index))
            {
                value = this.MeasureUnit.Code;
                return true;
            }

            // Класс MeasureUnit
            if (Meta.MeasureUnit.CodeOkei.Match(index))
            {
                value = this.MeasureUnit.CodeOkei;
                return true;
            }
            if (Meta.MeasureUnit.InternationalDesignationOkei.Match(index))
            {
                value = this.MeasureUnit.InternationalDesignationOkei;
                return true;
            }
            if (Meta.MeasureUnit.InternationalLiteralDesignation.Match(index))
            {
                value = this.MeasureUnit.InternationalLiteralDesignation;
                return true;
            }
            if (Meta.MeasureUnit.LiteralDesignation.Match(index))
            {
                value = this.MeasureUnit.LiteralDesignation;
                return true;
            }
            if (Meta.MeasureUnit.IsBasic.Match(index))
            {
                // IsBasic and MeasureEntity can only be read through this class. SetValue has no
                // branch for them, so a set request for either index falls through to false.
                value = this.MeasureUnit.IsBasic;
                return true;
            }
            if (Meta.MeasureUnit.MeasureEntity.Match(index))
            {
                // The related entity is a server object, so it goes through
                // ObjectManager.GetApiObjectData and the caller receives API object data instead
                // of the raw server instance.
                value = this.ObjectManager.GetApiObjectData(this.MeasureUnit.MeasureEntity);
                return true;
            }

            // IAbleToHaveId
            if (Meta.IntfAbleToHaveId.Id.Match(Meta.MeasureUnit, index))
            {
                value = this.MeasureUnit.Id;
                return true;
            }


            // Reached when no property matches; in that case value holds whatever the base call
            // left in it.
            return false;
        }

        /// <inheritdoc />
        protected override bool SetValue(byte index, object value)
        {
            // Settable properties mirror the GetValue list apart from IsBasic, MeasureEntity and
            // Id. Base properties again take precedence.
            if (base.SetValue(index, value)) return true;

            // IAbleToHaveChangeableName
            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.MeasureUnit, index))
            {
                // The string cast is unchecked, so a non-string value throws InvalidCastException,
                // while null passes through as null. The setter runs only when the new value
                // differs from the stored one, so writing an unchanged value never touches the
                // server object.
                if (this.MeasureUnit.Name != (string)value)
                {
                    this.MeasureUnit.Name = (string)value;
                }
                return true;
            }

            // IAbleToHaveDescription
            if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.MeasureUnit, index))
            {
                if (this.MeasureUnit.Description != (string)value)
                {
                    this.MeasureUnit.Description = (string)value;
                }
                return true;
            }

            // Класс MeasureUnit
            if (Meta.MeasureUnit.Designation.Match(index))
            {
                if (this.MeasureUnit.Designation != (string)value)
                {
                    this.MeasureUnit.Designation = (string)value;
                }
                return true;
            }
            if (Meta.MeasureUnit.FromBasicFactor.Match(index))
            {
                // (double)value unboxes, so it needs a boxed double exactly: a boxed int such as 5
                // throws InvalidCastException, and null throws NullReferenceException. Since NaN
                // != NaN is true, assigning NaN always calls the setter, even when the stored
                // value is already NaN.
                if (this.MeasureUnit.FromBasicFactor != (double)value)
                {
                    this.MeasureUnit.FromBasicFactor = (double)value;
                }
                return true;
            }
            if (Meta.MeasureUnit.FromBasicOffset.Match(index))
            {
                if (this.MeasureUnit.FromBasicOffset != (double)value)
                {
                    this.MeasureUnit.FromBasicOffset = (double)value;
                }
                return true;
            }

            // ICodeableApiObject
            if (Meta.IntfCodeableApiObject.Code.Match(Meta.MeasureUnit, index))
            {
                if (this.MeasureUnit.Code != (string)value)
                {
                    this.MeasureUnit.Code = (string)value;
                }
                return true;
            }

            // Класс MeasureUnit
            if (Meta.MeasureUnit.CodeOkei.Match(index))
            {
                if (this.MeasureUnit.CodeOkei != (string)value)
                {
                    this.MeasureUnit.CodeOkei = (string)value;
                }
                return true;
            }
            if (Meta.MeasureUnit.InternationalDesignationOkei.Match(index))
            {
                if (this.MeasureUnit.InternationalDesignationOkei != (string)value)
                {
                    this.MeasureUnit.InternationalDesignationOkei = (string)value;
                }
                return true;
            }
            if (Meta.MeasureUnit.InternationalLiteralDesignation.Match(index))
            {
                if (this.MeasureUnit.InternationalLiteralDesignation != (string)value)
                {
                    this.MeasureUnit.InternationalLiteralDesignation = (string)value;
                }
                return true;
            }
            if (Meta.MeasureUnit.LiteralDesignation.Match(index))
            {
                if (this.MeasureUnit.LiteralDesignation != (string)value)
                {
                    this.MeasureUnit.LiteralDesignation = (string)value;
                }
                return true;
            }

            // Indexes with no setter here, including IsBasic, MeasureEntity and Id, return false.
            return false;
        }

        /// <inheritdoc />
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            // The base class handles the shared properties first. The switch then covers unit
            // properties, and names it does not list are ignored without an event.
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            switch (propertyName)
            {
                // IAbleToHaveChangeableName
                case nameof(this.MeasureUnit.Name):
                    // Interface members are queued with the class metadata plus the member, and
                    // class members by the member alone, which is the same split the Match calls
                    // use.
                    this.EnqueuePropertyEvent(Meta.MeasureUnit, Meta.IntfAbleToHaveChangeableName.Name);
                    break;
                // IAbleToHaveDescription
                case nameof(this.MeasureUnit.Description):
                    this.EnqueuePropertyEvent(Meta.MeasureUnit, Meta.IntfAbleToHaveDescription.Description);
                    break;
                // Класс MeasureUnit
                case nameof(this.MeasureUnit.Designation):
                    this.EnqueuePropertyEvent(Meta.MeasureUnit.Designation);
                    break;
                case nameof(this.MeasureUnit.FromBasicFactor):
                    this.EnqueuePropertyEvent(Meta.MeasureUnit.FromBasicFactor);
                    break;
                case nameof(this.MeasureUnit.FromBasicOffset):
                    this.EnqueuePropertyEvent(Meta.MeasureUnit.FromBasicOffset);
                    break;
                // ICodeableApiObject
                case nameof(this.MeasureUnit.Code):
                    this.EnqueuePropertyEvent(Meta.MeasureUnit, Meta.IntfCodeableApiObject.Code);
                    break;
                // Класс MeasureUnit
                case nameof(this.MeasureUnit.CodeOkei):
                    this.EnqueuePropertyEvent(Meta.MeasureUnit.CodeOkei);
                    break;
                case nameof(this.MeasureUnit.InternationalDesignationOkei):
                    this.EnqueuePropertyEvent(Meta.MeasureUnit.InternationalDesignationOkei);
                    break;
                case nameof(this.MeasureUnit.InternationalLiteralDesignation):
                    this.EnqueuePropertyEvent(Meta.MeasureUnit.InternationalLiteralDesignation);
                    break;
                case nameof(this.MeasureUnit.LiteralDesignation):
                    this.EnqueuePropertyEvent(Meta.MeasureUnit.LiteralDesignation);
                    break;
                // IsBasic, MeasureEntity and Id still raise events even though this class never
                // sets them, so changes that the wrapped object reports for them still reach
                // subscribers.
                case nameof(this.MeasureUnit.IsBasic):
                    this.EnqueuePropertyEvent(Meta.MeasureUnit.IsBasic);
                    break;
                case nameof(this.MeasureUnit.MeasureEntity):
                    this.EnqueuePropertyEvent(Meta.MeasureUnit.MeasureEntity);
                    break;
                // IAbleToHaveId
                case nameof(this.MeasureUnit.Id):
                    this.EnqueuePropertyEvent(Meta.MeasureUnit, Meta.IntfAbleToHaveId.Id);
                    break;
            }
        }

        /// <inheritdoc />
        public override bool ExecuteOperationManualRealization(Operations.SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            // Operations that cannot follow the generated pattern are handled here, again after
            // the base class has declined.
            if (base.ExecuteOperationManualRealization(operationImpl, index)) return true;

            // MeasureUnit
            // Translation to api object supported
            if (Meta.MeasureUnit.Statistic.Match(index))
            {
                // Each statistic item is converted through ObjectManager.GetApiObjectData and
                // collected into an array, so an empty collection gives an empty array. A null
                // collection would make Select throw ArgumentNullException.
                var items = this.MeasureUnit.Statistic;
                 return operationImpl.ReturnResult(items.Select(t => this.ObjectManager.GetApiObjectData(t)).ToArray());
            }

            // Returns false for indexes that match neither the base class nor Statistic.
            return false;
        }
        #endregion
    }
}
