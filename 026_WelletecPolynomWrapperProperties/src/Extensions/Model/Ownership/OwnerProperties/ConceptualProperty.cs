using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Entity.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.NumericProperties.DoubleProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties
{
    /// <summary>
    ///  Свойство 'Предметной области' для владельца свойств
    /// </summary>
    public sealed class ConceptualProperty : ContractProperty, IConceptualProperty
    {
        IContractRealization _contractRealization;

        /// <summary>
        /// Cached on first read; SetNeedEvaluateOverride(true) clears it so the next read asks the
        /// owner again. A null result is not cached and is looked up again on every read.
        /// </summary>
        IContractRealization ContractRealization => _contractRealization ?? (_contractRealization = PropertyOwner.GetRoleRealizedContract(Contract));

        /// <summary>
        ///  Конструктор свойства для владельца свойств
        /// </summary>
        /// <param name="propertyOwner"> Владелец свойства </param>
        /// <param name="contractPropertySource">
        ///  Соответствующий классифицированному свойству элемент семантического контракта
        /// </param>
        /// <param name="registry"> Регистратор модели свойств </param>
        /// <param name="options"> Дополнительные опции свойства владельца свойств </param>
        public ConceptualProperty(IPropertyOwner propertyOwner, IContractPropertySource contractPropertySource,
            IPropertiesModelRegistry registry, OwnerPropertyOptions options) : base(propertyOwner, registry, options)
        {
            ContractPropertySource = contractPropertySource;
            InnerPropertyDefinition = contractPropertySource.GetPropDef();
            Validate();
        }

        /// <summary>
        ///  Конструктор свойства владельца свойств
        /// </summary>
        /// <param name="propertyOwner"> Владелец свойства </param>
        /// <param name="concept"> Предметная область </param>
        /// <param name="propertyDefinition">
        ///  Базовый тип свойства владельца свойств, через котоый определяется семантический источник свойства
        /// </param>
        /// <param name="registry"> Регистратор модели свойств </param>
        /// <param name="options"> Дополнительные опции свойства владельца свойств </param>
        public ConceptualProperty(IPropertyOwner propertyOwner, IConcept concept, IPropertyDefinition propertyDefinition,
            IPropertiesModelRegistry registry, OwnerPropertyOptions options) : this(propertyOwner,
            registry.OwnershipPackageRegistry.DetectPropertyQualifiers(concept, propertyDefinition).OfType<IContractPropertySource>()
                .OrderBy(qualifier => !qualifier.IsLinked).FirstOrDefault(), registry, options)
        {
        }

        bool NeedEvaluateWriteAccess
        {
            // Kept as a bit in the shared State flags rather than a field of its own.
            get => (State & PropertyState.NeedEvaluateWriteAccess) != 0;

            set
            {
                if (value)
                {
                    State |= PropertyState.NeedEvaluateWriteAccess;

                    // A linked property does not request a cache refresh when its write right goes
                    // stale; an unlinked one does.
                    if (!IsLinked)
                    {
                        NeedRefreshCache = true;
                    }
                }
                else
                {
                    State &= ~PropertyState.NeedEvaluateWriteAccess;
                }
            }
        }

        /// <summary>
        ///  Семантического источник свойства, для которого определяется значение (Переопределяет свойство базового
        ///  класса) - является корнем иерархии семантических источников свойства
        /// </summary>
        IContractPropertySource SourceConceptPropertySource
        {
            get
            {
                // For a concept source the root of its hierarchy is used, so an inherited source
                // stores its unique value under the same key as its root. Any other source is used
                // as is.
                var conceptPropertySource = (ContractPropertySource as IConceptPropertySource)?.GetRootOfConceptPropertySourceHierarchy();

                return conceptPropertySource ?? ContractPropertySource;
            }
        }

        /// <summary>
        ///  Установка в качестве текущего значения для свойства - настоящего
        /// </summary>
        protected override void SetUniqueValueOverride()
        {
            // The table value is read before the call so it is passed together with the hash and
            // signature of the current value.
            var tablePropertyValue = GetTablePropertyValueForUniqueValue();

            AssignedContractPropValue.InnerSetUniqueValue(SourceConceptPropertySource, Value.Hash,
                Value.GetSignature(), tablePropertyValue);
        }

        /// <summary>
        ///  Установка признака неактуальности информации о значении свойства, списке владельца свойство и
        ///  реализованных контрактов (Переопределяет свойство базового класса)
        /// </summary>
        /// <param name="newNeedEvaluate"></param>
        protected override void SetNeedEvaluateOverride(bool newNeedEvaluate)
        {
            base.SetNeedEvaluateOverride(newNeedEvaluate);

            if (newNeedEvaluate)
            {
                // The realized contract may have changed, so the cached realization is dropped and
                // read again lazily.
                _contractRealization = null;
            }
        }

        /// <summary>
        ///  Признак доступности для записи (Переопределяет свойство базового класса)
        /// </summary>
        public override bool WriteAccess
        {
            get
            {
                // With no current user, or an administrator, write access is granted without
                // evaluating rights.
                if (Registry.SecurityModelRegistry.SecurityManager.CurrentUser?.IsAdministrator ?? true)
                {
                    return true;
                }

                EvaluateWriteAccess();
                return _writeAccess;
            }
        }

        bool _writeAccess;

        /// <summary>
        ///  Выявление единиц измерения значения в зависимости от заданной единицы измерения значения (Переопределяет
        ///  метод базового класса) - в настоящий момент на спецификацию единиц измерения значения свойства не заелись
        /// </summary>
        /// <param name="inMeasureUnit"> Единица измерения </param>
        public override IMeasureUnit DetectMeasureUnit(IMeasureUnit inMeasureUnit)
        {
            // Only double properties carry a measure unit; for every other kind the result is
            // null, even when a unit is passed in.
            if (!IsDouble)
            {
                return null;
            }

            if (inMeasureUnit != null)
            {
                return inMeasureUnit;
            }

            // Для табличных свойств
            if (Owner is ITablePropertyRow tablePropRow)
            {
                // Одинакова для всех свойств таблицы - поэтому через First
                return tablePropRow.OwningValue.Columns.First(
                    processingColumn => processingColumn.TablePropertyDefinitionColumn ==
                        ContractPropertySource).MeasureUnit;
            }

            return ContractPropertySource.DefaultMeasureUnit;
        }

        /// <summary>
        ///  Квалификатор, соответствующий свойству (Переопределяет свойство базового класса)
        /// </summary>
        public override IPropertyQualifier Qualifier
        {
            get => ContractPropertySource;
            // The cast throws if the qualifier is not a contract property source.
            set => ContractPropertySource = (IContractPropertySource) value;
        }

        /// <summary>
        ///  Семантический контракт, распространяющий своё действие на свойство (Переопределяет свойство базового класса)
        /// </summary>
        public override IContract Contract => ContractPropertySource.Contract;

        /// <summary>
        ///  Выполнение проверки на корректность определения свойства
        /// </summary>
        void Validate()
        {
            // Reached when the second constructor finds no matching contract source qualifier.
            // Contract is read through ContractPropertySource while the message is being built, so
            // the null source itself breaks the formatting.
            if (ContractPropertySource == null)
                throw new InvalidOperationException(string.Format(StringResources.ConceptualContractPropertySourceEmpty,
                    Contract.Name, Definition.Name));

            // The write right is evaluated lazily on the first read of WriteAccess.
            NeedEvaluateWriteAccess = true;
        }

        /// <summary>
        ///  Оценка доступности свойства для записи (Переопределяет свойство базового класса)
        /// </summary>
        protected override void EvaluateWriteAccess()
        {
            if (!NeedEvaluateWriteAccess)
            {
                return;
            }

            // The flag is cleared before evaluating, so a change arriving during evaluation sets
            // it again and is not lost.
            NeedEvaluateWriteAccess = false;
            _writeAccess = InnerEvaluateWriteAccess();
        }

        ISecuritableElement GetSecuritableElement()
            => PropertyOwner is ISecuritableElement { ElementSecurity: { } } securitableElement
                ? securitableElement
                : null;

        bool InnerEvaluateWriteAccess()
            => Owner.GetRightForPropertyByContractPropertySource(ContractPropertySource).IsWrite;

        void SubscribeConceptualProperty(ICollection<IPublisher> publishers)
        {
            if (ContractRealization != null)
            {
                // Changes to the realization's own values are published through this proxy.
                // Without a realization nothing is subscribed here, and a realization that appears
                // later is not picked up by this call.
                publishers.Add(new MemberProxy(ContractRealization, nameof(ContractRealization.OwnPropertyValues)));
            }
        }

        void SubscribeWriteAccess(List<IPublisher> publishers)
        {
            var managementPublishers =
                Owner.GetRightByContractPropertySourceChangedEventPublishers(ContractPropertySource);

            publishers.AddRange(managementPublishers);
        }

        /// <summary>
        ///  Подписка на события публикации (Переопределяет свойство базового класса)
        /// </summary>
        /// <param name="publishersDictionary"> Словарь категория/список публикаторов </param>
        protected override void InnerSubscribe(IDictionary<SubscriptionInfo, List<IPublisher>> publishersDictionary)
        {
            base.InnerSubscribe(publishersDictionary);

            // Both subscription keys must already be in the dictionary, presumably added by the
            // base class; the indexer throws if one is missing.
            var publishers = publishersDictionary[DefaultSubscriptionInfo];
            publishers.Add(PropertyOwner.RealizedContract);
            SubscribeConceptualProperty(publishers);

            publishers = publishersDictionary[WriteAccessSubscriptionInfo];
            SubscribeWriteAccess(publishers);
        }

        /// <summary>
        ///  Эмитирение события об изменении свойства (Переопределяет свойство базового класса)
        /// </summary>
        /// <param name="oldPropertyValue"> Предыдущее значение свойства </param>
        /// <param name="oldMeasureUnit"> Предыдущая единица измерения </param>
        /// <param name="newPropertyValue"> Новое значение свойства </param>
        /// <param name="newMeasureUnit"> Новая единица измерения </param>
        protected override void EmitPropertyChangedEvent(IPropertyValue oldPropertyValue, IMeasureUnit oldMeasureUnit,
            IPropertyValue newPropertyValue, IMeasureUnit newMeasureUnit)
        {
            base.EmitPropertyChangedEvent(oldPropertyValue, oldMeasureUnit, newPropertyValue, newMeasureUnit);

            var valueDifference = PropertyValueDifference.None;

            // Reference comparison: an equal value held in a new instance still counts as a value
            // change.
            if (oldPropertyValue != newPropertyValue)
            {
                valueDifference |= PropertyValueDifference.PropValue;    
            }

            if (oldMeasureUnit != newMeasureUnit)
            {
                valueDifference |= PropertyValueDifference.MeasureUnit;    
            }

            // The owner event is raised only when the value or the unit actually differs.
            if (valueDifference != PropertyValueDifference.None)
            {
                EmitEvent(new OwnerPropertyEvent(valueDifference));                
            }
        }

        /// <summary>
        ///  Внутренний метод удаления значения свойства (Переопределяет свойство базового класса)
        /// </summary>
        protected override void InnerDeleteValue()
        {
            PropertyOwner.StaticDelete(ContractPropertySource, ContractRealization);
        }

        /// <summary>
        ///  Присваивает новое значение свойству (Переопределяет свойство базового класса)
        /// </summary>
        /// <param name="propertyValue"> Новое значение свойства </param>
        /// <param name="measureUnit"> Единица измерения </param>
        protected override void InnerAssignOverride(IPropertyValue propertyValue, IMeasureUnit measureUnit)
        {
            PropertyOwner.StaticAssign(ContractPropertySource, propertyValue, measureUnit, ContractRealization);
        }

        /// <summary>
        ///  Метод создания копий свойства владельца для нового владельца (Переопределяет свойство базового класса)
        /// </summary>
        /// <param name="dstOwner"> Новый владелец - копия свойства будет присоединена к нему </param>
        protected override void AddSelfCopyToOverride(IPropertyOwner dstOwner)
        {
            base.AddSelfCopyToOverride(dstOwner);

            // The copied values come from the source owner's role. If the source has no role for
            // the contract, the destination is left without one.
            var role = Owner.GetRoleRealizedContract(Contract);

            if (role == null)
            {
                return;
            }

            var dstRole = dstOwner.RealizeContract(Contract);
            // The destination role gets the same OwnPropertyValues object, not a new one.
            dstRole.OwnPropertyValues = role.OwnPropertyValues;
        }

        /// <summary>
        ///  Метод обработки изменения признака доступности свойства для записи
        ///    (Переопределяет свойство базового класса)
        /// </summary>
        protected override void OnProcessWriteAccessChangedEvent(IPublisher publisher, ISubscriber subscriber,
            SubscriptionInfo info, Event anEvent)
        {
            if (anEvent.IsUnimportantStateChangedEvent())
            {
                return;
            }

            // A WriteAccess change counts only when it comes from the owner itself. Any other
            // event counts only when it comes from the owner's element security publishers for
            // this source.
            if (anEvent is PropertyChangedEvent propertyChangedEvent && propertyChangedEvent.PropertyName == nameof(WriteAccess))
            {
                if (Equals(publisher, PropertyOwner))
                {
                    NeedEvaluateWriteAccess = true;
                }
            }
            else
            {
                if (!(PropertyOwner is ISecuritableElement securitableElement))
                {
                    return;
                }

                if (securitableElement.ElementSecurity?.GetRightByContractPropertySourceChangedEventPublishers(ContractPropertySource)?.Contains(publisher) == true)
                {
                    NeedEvaluateWriteAccess = true;
                }
            }

            // A link right change always makes the write right stale, whatever the publisher.
            if (anEvent is SourceLinkRightChangedEvent)
            {
                NeedEvaluateWriteAccess = true;
            }

            // Subscribers are notified whenever the flag is set, including when it was already set
            // before this event.
            if (NeedEvaluateWriteAccess)
            {
                EmitEvent(new ObjectChangedEvent(this));
            }
        }
    }
}
