/*
 * Exposes a wrapped simple search condition to the API layer by mapping byte member indexes,
 * resolved through Meta.SimpleCondition and the single-property-value-owner metadata, onto the
 * wrapped object's members. Each override first offers the index to the base class and handles it
 * only if the base returns false, so a false result means the index is unknown at this level.
 * Reads turn model objects into ApiObjectData through ObjectManager, writes resolve them back, and
 * property-change notifications from the wrapper become queued property events keyed by the same
 * metadata.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal class SimpleConditionImpl : ConditionImpl, ISimpleConditionImpl
    {
        // Создание экземпляра класса и инициализация оболочки полномодельного объекта
        internal SimpleConditionImpl(ObjectManager objectManager, ISimpleCondition fullMdmSimpleCondition)
            : base(objectManager, Meta.SimpleCondition, fullMdmSimpleCondition)
        {
            // Kept as the typed interface so the members below can reach condition-specific
            // members; the base constructor receives the same instance.
            SimpleCondition = fullMdmSimpleCondition;
        }

        /// <summary>
        /// Оболочка полномодельного объекта
        /// </summary>
        public ISimpleCondition SimpleCondition { get; }

        #region Интерфейс IPropertyValueOwner

        public IPropertyValueOwner PropertyValueOwner => SimpleCondition;
        /// <summary>
        /// Obtained through GetWrapper on every read rather than stored, so each access asks the
        /// wrapped condition again.
        /// </summary>
        public Wrapper.Properties.Extensions.Model.Ownership.IPropertyValueOwner ModelPropertyValueOwner => SimpleCondition.GetWrapper<Wrapper.Properties.Extensions.Model.Ownership.IPropertyValueOwner>();

        #endregion

        #region Интерфейс ISinglePropertyValueOwner

        public ISinglePropertyValueOwner SinglePropertyValueOwner => SimpleCondition;

        #endregion

        #region IImplementation

        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
                return true;

            // Parameter 0 may be null, in which case propertyValueData stays null and
            // AssignPropertyValue receives null; the object it returns is translated to
            // ApiObjectData for the caller.
            if (Meta.IntfSinglePropertyValueOwner.AssignPropertyValueByData.Match(index))
            {
                IPropertyValueData propertyValueData = null;
                var apiPropValueData = operationImpl.GetParam<ApiPropValueData>(0);
                if (apiPropValueData != null)
                {
                    // The proxy is built against the property definition taken from the wrapper
                    // condition, so the incoming data is interpreted by the definition this
                    // condition points at.
                    var propertyValueProxy = PropertyValueImpl.CreatePropertyValueProxy(ObjectManager, GetWrapperPropertyDefinition(operationImpl), apiPropValueData);
                    // The second argument is true only when the API data carries ValueData; hash
                    // and signature are forwarded unchanged from apiPropValueData.Hash.
                    propertyValueData = ObjectManager.FullMdmFactory.CreatePropertyValueData(propertyValueProxy, apiPropValueData.ValueData != null, apiPropValueData.Hash.Hash, apiPropValueData.Hash.Signature);
                }

                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(SimpleCondition.AssignPropertyValue(propertyValueData)));
            }

            if (Meta.IntfSinglePropertyValueOwner.GetPropertyDefinition.Match(index))
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(SimpleCondition.GetPropertyDefinition()));

            // False tells the caller that neither this class nor its bases handle the operation
            // index.
            return false;
        }

        #endregion

        #region Implementation IImplementation

        // Метод получения значения свойства объекта
        // в случае когда свойство не определено, возвращает false, value = определения типа свойства по умолчанию.
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;

            if (Meta.SimpleCondition.Value.Match(index))
            {
                // Value is a model object and goes out as ApiObjectData, while Operation and
                // Options below are returned as the raw stored numbers.
                value = ObjectManager.GetApiObjectData(SimpleCondition.Value);
                return true;
            }

            if (Meta.SimpleCondition.Operation.Match(index))
            {
                value = SimpleCondition.Operation;
                return true;
            }

            if (Meta.SimpleCondition.Options.Match(index))
            {
                value = SimpleCondition.Options;
                return true;
            }

            if (Meta.SimpleCondition.Contract.Match(index))
            {
                value = ObjectManager.GetApiObjectData(SimpleCondition.Contract);
                return true;
            }

            if (Meta.SimpleCondition.Definition.Match(index))
            {
                value = ObjectManager.GetApiObjectData(SimpleCondition.Definition);
                return true;
            }

            if (Meta.SimpleCondition.LinkDefinitionEnd.Match(index))
            {
                value = ObjectManager.GetApiObjectData(SimpleCondition.LinkDefinitionEnd);
                return true;
            }

            if (Meta.SimpleCondition.SearchConditionTargetQualifier.Match(index))
            {
                value = ObjectManager.GetApiObjectData(SimpleCondition.SearchConditionTargetQualifier);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only Value, Operation and Options are writable here; Contract, Definition,
        /// LinkDefinitionEnd and SearchConditionTargetQualifier are readable in GetValue, but a
        /// write to them returns false unless a base class handles it.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;

            if (Meta.SimpleCondition.Value.Match(index))
            {
                // The incoming ApiObjectData is resolved to its implementation object; if none is
                // found the null-conditional yields null, which is then stored and clears the
                // value.
                var v = ObjectManager.GetObjectImpl<IPropertyValueImpl>((ApiObjectData)value, true)?.PropertyValue;
                // Compared by reference, so the wrapper is written only when a different instance
                // arrives; a distinct instance with equal content still causes a write.
                if (!ReferenceEquals(SimpleCondition.Value, v))
                    SimpleCondition.Value = v;
                return true;
            }

            if (Meta.SimpleCondition.Operation.Match(index))
            {
                // Unboxing cast: value must be a boxed int, otherwise InvalidCastException is
                // thrown before anything is written. The setter runs only when the number differs,
                // so writing 3 over a stored 3 leaves the wrapper untouched.
                int v = (int)value;
                if (SimpleCondition.Operation != v)
                    SimpleCondition.Operation = v;
                return true;
            }

            if (Meta.SimpleCondition.Options.Match(index))
            {
                int v = (int)value;
                if (SimpleCondition.Options != v)
                    SimpleCondition.Options = v;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Сигнал об изменении свойства в оболочке полномодельного объекта.
        /// </summary>
        /// <param name="publisher">Базовый интерфейс издателей соответствий интерфейсам подписки, отписки (<see cref="ISubscriber{TPublisher}"/>)</param>
        /// <param name="propertyName">Имя свойства, которое изменилось (PascalCase).</param>
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            // Names must match the wrapper's PascalCase property names exactly; any other name is
            // handled only by the base call above and produces no event here.
            switch (propertyName)
            {
                case "Value":
                    EnqueuePropertyEvent(Meta.SimpleCondition.Value);
                    break;
                case "Operation":
                    EnqueuePropertyEvent(Meta.SimpleCondition.Operation);
                    break;
                case "Options":
                    EnqueuePropertyEvent(Meta.SimpleCondition.Options);
                    break;
                case "Contract":
                    EnqueuePropertyEvent(Meta.SimpleCondition.Contract);
                    break;
                case "Definition":
                    EnqueuePropertyEvent(Meta.SimpleCondition.Definition);
                    break;
                case "LinkDefinitionEnd":
                    EnqueuePropertyEvent(Meta.SimpleCondition.LinkDefinitionEnd);
                    break;
                case "SearchConditionTargetQualifier":
                    EnqueuePropertyEvent(Meta.SimpleCondition.SearchConditionTargetQualifier);
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Получает определения свойства из условия поиска.
        /// </summary>
        private Wrapper.Properties.Extensions.Model.PropertyDefinitions.IPropertyDefinition GetWrapperPropertyDefinition(SyncOverAsyncOperationImpl operationImpl)
        {
            // Reads the definition from the WrapperSimpleCondition view of the condition, in the
            // wrapper property-definition type that CreatePropertyValueProxy takes.
            return SimpleCondition.WrapperSimpleCondition.GetPropertyDefinition();
        }
    }
}
