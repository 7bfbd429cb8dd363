namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    using Metadata.Meta;
    using DataContract.Objects;
    using Interfaces;
    using Collections;
    using Implementations.Operations;
    using Common.Subscriptions;
    using Wrapper.FullMdm.Interfaces;
    using Internal;

    /// <summary>
    /// Реализация объекта значения свойства с перечислением с двойной точностью
    /// </summary>
    internal class EnumDoublePropertyValueImpl : EnumWithDescriptionPropertyValueImpl, IEnumDoublePropertyValueImpl
    {
        #region Constructors

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="objectManager">Менеджер объектов API</param>
        /// <param name="fullMdmEnumDoublePropertyValue">Значение свойства с перечислением с двойной точностью</param>
        internal EnumDoublePropertyValueImpl(ObjectManager objectManager, IEnumDoublePropertyValue fullMdmEnumDoublePropertyValue)
            : base(objectManager, Meta.EnumDoublePropertyValue, fullMdmEnumDoublePropertyValue)
        {
            // A typed reference is kept next to the base one, so Value and ToValueData can be
            // reached without casting.
            EnumDoublePropertyValue = fullMdmEnumDoublePropertyValue;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Значение свойства-перечисления с двойной точностью
        /// </summary>
        public IEnumDoublePropertyValue EnumDoublePropertyValue { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Выполнить операцию
        /// </summary>
        /// <param name="operationImpl">Реализация операции</param>
        /// <param name="index">Индекс члена метамодели</param>
        /// <returns>Признак успешного выполнения операции</returns>
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            // Operations of the base class come first; only ToValueData is added at this level.
            if (base.ExecuteOperation(operationImpl, index))
            {
                return true;
            }

            if (Meta.EnumDoublePropertyValue.ToValueData.Match(index))
            {
                // The value is cast to the general property value interface to reach ToValueData,
                // and the result is returned as API object data.
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(((IPropertyValue)EnumDoublePropertyValue).ToValueData()));
            }

            return false;
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Получить значение свойства
        /// </summary>
        /// <param name="index">Член метамодели</param>
        /// <param name="value">Значение</param>
        /// <returns>Признак успешного получения свойства</returns>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
            {
                return true;
            }

            // The selected item is returned as API object data, not as the raw item, so the client
            // receives an object reference.
            if (Meta.EnumDoublePropertyValue.Value.Match(index))
            {
                value = ObjectManager.GetApiObjectData(EnumDoublePropertyValue.Value);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Установить значение свойства
        /// </summary>
        /// <param name="index">Член метамодели</param>
        /// <param name="value">Значение</param>
        /// <returns>Признак успешного изменения свойства</returns>
        protected override bool SetValue(byte index, object value)
        {
            // This type adds no writable members of its own, so every write is left to the base
            // class.
            if (base.SetValue(index, value))
            {
                return true;
            }

            return false;
        }

        #endregion

        #region Protected Methods


        /// <summary>
        /// Обработать событие изменения свойства
        /// </summary>
        /// <param name="publisher">Издатель</param>
        /// <param name="propertyName">Имя свойства</param>
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            // The base class processes the notification first, then the Value change is also
            // queued as an event for this type's own metadata member.
            base.ProcessPropertyChangedEvent(publisher, propertyName);
            switch (propertyName)
            {
                // This is matched against the literal property name, so renaming the underlying
                // property would stop these events from being queued.
                case "Value":
                    EnqueuePropertyEvent(Meta.EnumDoublePropertyValue.Value);
                    break;
            }
        }

        #endregion
    }
}
