using Welletec.Polynom.Common.Values.Integer;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.NumericProperties.IntegerProperties
{
	#region БО обертка

    /// <summary>
     /// БО-обертка для значения
    /// </summary>
    public class IntegerPropertyValue : Ownership.PropertyValue, IIntegerPropertyValue
    {
        #region Конструкторы и статические методы
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="data">БО, которое содержит ссылку на это БО</param>
        /// <param name="registry">Регистратор пакета</param>
        /// <param name="subscriptionsManager">Менеджер подписок</param>
        public IntegerPropertyValue(IIntegerPropertyValueData data, IPropertiesModelRegistry registry,
            Polynom.Common.Subscriptions.ISubscriptionsManager subscriptionsManager) : base(data, registry, subscriptionsManager)
        {
        }
        #endregion

        /// <summary>
        /// БО-данные
        /// </summary>
        public new IIntegerPropertyValueData Data
        {
            // The constructor takes only IIntegerPropertyValueData, so this cast relies on
            // base.Data still holding the object passed in.
            get { return (IIntegerPropertyValueData)base.Data; }
        }

        /// <summary>
        /// Целочисленное значение свойства.
        /// </summary>
        public int Value
        {
            // The value has no separate storage here. Reads and writes go straight to the data
            // object.
            get => Data.Value;
            set => Data.Value = value;
        }

        /// <summary>
        /// Вид значения свойства
        /// </summary>
        public override PropertyDefinitionType GetPropertyValueType() => PropertyDefinitionType.Integer;

        /// <summary>
        /// Возвращает проекцию данного значения свойства
        /// </summary>
        public override PropertyValueProxy ToProxy()
        {
            // The proxy holds the value read at the moment of the call.
            return new IntegerPropertyValueProxy(this.Value, this.Registry.CommonModelRegistry);
        }

        /// <summary>
        /// Проверяет, подходит ли данное значение под заданную операцию
        /// сравнения со значением шаблона, заданного через проекцию
        /// </summary>
        public override bool Suited(int operation, int options, IPropertyValueCommon pattern)
        {
            // Uses the same static logic as the proxy, so a value and its proxy match patterns the
            // same way.
            return IntegerPropertyValueProxy.Suited(this, operation, options, pattern);
        }

        /// <summary>
        /// Сравнивает данное значение свойства с другим значением того же свойства.
        /// </summary>
        /// <param name="otherValue">Объект-значение свойства, с которым сравниваем данное</param>
        public override int CompareTo(IPropertyValueCommon otherValue)
        {
            return IntegerPropertyValueProxy.CompareTo(this, otherValue);
        }

        /// <summary>
        /// Проверяет данное значение свойства на равенство с другим, проверяя в первую очередь типы.
        /// </summary>
        /// <param name="otherValue">Объект-значение свойства, с которым сравниваем данное</param>
        public override bool Equal(IPropertyValueCommon otherValue)
        {
            // Any IIntegerValue can be equal, not only this class. A null or non-integer argument
            // gives false.
            return otherValue is IIntegerValue otherIntegerValue
                && IntegerValueTools.Equal(this, otherIntegerValue);
        }

        /// <summary>
        /// Выдает соответствующее значение в двоичном виде для включения в значение хэша
        /// </summary>
        public override byte[] ToBytes()
        {
            // Uses the same IntegerValueTools as Equal, so both work on the integer value.
            return IntegerValueTools.GetBytes(this);
        }

        /// <summary>
        /// Определяет специфичную реакцию на изменения в данных БО
        /// </summary>
        protected override void ProcessMemberChangedEvent(string memberName)
        {
            // The base reaction runs first. Then a change of the data member Value is raised again
            // under the wrapper's property of the same name.
            base.ProcessMemberChangedEvent(memberName);

            if (memberName == nameof(this.Value))
                base.OnPropertyChanged(nameof(this.Value));
        }

        /// <summary>
        /// An argument that is not IPropertyValueCommon throws InvalidCastException. Otherwise the
        /// call goes through the interface CompareTo.
        /// </summary>
        public int CompareTo(object obj)
        {
            return ((IPropertyValueCommon) this).CompareTo((IPropertyValueCommon) obj);
        }
    }

    #endregion
}
