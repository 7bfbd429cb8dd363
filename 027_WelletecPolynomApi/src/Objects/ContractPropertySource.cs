/*
 * Exposes a contract property source as an API object whose state lives in private backing fields,
 * each read through RequestData, written through SendData, or assigned by the SetValue override
 * when a matching index arrives. Every member is keyed by a descriptor from Meta: most use the
 * Meta.ContractPropertySource entry alone, while DisplayName, Contract, AbsoluteCode, IsLinked and
 * Id pair an interface descriptor with Meta.ContractPropertySource. Operations such as assigning a
 * value, setting formulas or starting uniqueness updates are forwarded through ProxyClient.Execute
 * with this object as the target. SetValue and GetValue share the same fields and give the base
 * class first refusal, but GetValue answers only for the members that have setters.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Objects;

namespace Welletec.Polynom.Api.Objects
{
    /// <summary>
    /// Abstract, so instances exist only as derived classes built through the protected
    /// constructor; the virtual flag properties and SetDisplayName let those subclasses replace the
    /// default forwarding.
    /// </summary>
    [SuppressMessage("ReSharper", "ConvertToAutoProperty")]
    // ReSharper disable once ArrangeTypeMemberModifiers
    /// <summary>
    /// Ограничивается видимость класса в рамках текущей библиотеки.
    /// </summary>
    // ReSharper disable once ArrangeTypeModifiers
    abstract class ContractPropertySource: ApiObject, IContractPropertySource
    {
        /// <summary>
        /// Passes the metadata and numeric object id to ApiObject and sets nothing else. Every
        /// backing field therefore starts at its type default until a later assignment: false for
        /// flags, 0 for Position, Guid.Empty for Id and null for references.
        /// </summary>
        protected ContractPropertySource(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
        {
        }

        #region IContractPropertySource

        /// <summary>
        /// Отображаемое имя.
        /// </summary>
        public string DisplayName => RequestData<string>(Meta.ContractPropertySource, Meta.IntfFormulaTargetQualifier.DisplayName, ref _displayName);

        /// <summary>
        /// Passed by ref to RequestData in the DisplayName getter and assigned by the DisplayName
        /// branch of SetValue; SetDisplayName does not touch it, and GetValue has no branch for it.
        /// </summary>
        private string _displayName;

        /// <summary>
        ///  Значение по умолчанию.
        /// </summary>
        public IPropertyValue DefaultPropertyValue
        {
            // The single-descriptor overload is used because DefaultPropertyValue is taken
            // directly from Meta.ContractPropertySource, with no interface descriptor paired in.
            get => RequestData(Meta.ContractPropertySource.DefaultPropertyValue, ref _defaultPropertyValue);
            // SendData receives the descriptor, the same backing field by ref and the new value,
            // so reads and writes of this property work on one field; GetValue later returns that
            // field wrapped by GetStrongApiEntity.
            set => SendData(Meta.ContractPropertySource.DefaultPropertyValue, ref _defaultPropertyValue, value);
        }

        /// <summary>
        /// Reference-typed field, null until assigned; SetValue's cast to IPropertyValue stores a
        /// null value as null without error.
        /// </summary>
        private IPropertyValue _defaultPropertyValue;

        /// <summary>
        /// Ед. изм. по умолчанию.
        /// </summary>
        public virtual IMeasureUnit DefaultMeasureUnit
        {
            // Keyed like DefaultPropertyValue, but the property is virtual, so an override in a
            // subclass may skip both the RequestData read and the SendData write of
            // _defaultMeasureUnit.
            get => RequestData(Meta.ContractPropertySource.DefaultMeasureUnit, ref _defaultMeasureUnit);
            set => SendData(Meta.ContractPropertySource.DefaultMeasureUnit, ref _defaultMeasureUnit, value);
        }

        /// <summary>
        /// GetValue passes this field through GetStrongApiEntity rather than returning it directly,
        /// unlike the boolean and int fields.
        /// </summary>
        private IMeasureUnit _defaultMeasureUnit;

        /// <summary>
        /// Обязательное.
        /// </summary>
        public virtual bool IsMandatory
        {
            // Every read-write flag from IsMandatory through IsNameManuallySet repeats this shape:
            // a virtual getter via RequestData and a setter via SendData on one descriptor and one
            // bool field, plus matching branches in SetValue and GetValue. Adding a flag means
            // touching all four places.
            get => RequestData(Meta.ContractPropertySource.IsMandatory, ref _isMandatory);
            set => SendData(Meta.ContractPropertySource.IsMandatory, ref _isMandatory, value);
        }

        /// <summary>
        /// A bool field, so it reads false before any assignment; SetValue unboxes incoming data
        /// with (bool), which throws InvalidCastException if the value is null or not a boxed bool.
        /// </summary>
        private bool _isMandatory;

        /// <summary>
        /// Скрытое.
        /// </summary>
        public virtual bool IsHidden
        {
            get => RequestData(Meta.ContractPropertySource.IsHidden, ref _isHidden);
            set => SendData(Meta.ContractPropertySource.IsHidden, ref _isHidden, value);
        }

        private bool _isHidden;

        /// <summary>
        /// Специальное.
        /// </summary>
        public virtual bool IsSpecial
        {
            get => RequestData(Meta.ContractPropertySource.IsSpecial, ref _isSpecial);
            set => SendData(Meta.ContractPropertySource.IsSpecial, ref _isSpecial, value);
        }

        private bool _isSpecial;

        /// <summary>
        /// Уникальное.
        /// </summary>
        public virtual bool IsUnique
        {
            get => RequestData(Meta.ContractPropertySource.IsUnique, ref _isUnique);
            set => SendData(Meta.ContractPropertySource.IsUnique, ref _isUnique, value);
        }

        private bool _isUnique;

        /// <summary>
        /// Индексируется для поиска.
        /// </summary>
        public virtual bool IsIndexable
        {
            get => RequestData(Meta.ContractPropertySource.IsIndexable, ref _isIndexable);
            set => SendData(Meta.ContractPropertySource.IsIndexable, ref _isIndexable, value);
        }

        private bool _isIndexable;

        /// <summary>
        /// Значение по умолчанию если пустое.
        /// </summary>
        public virtual bool IsDefaultIfEmpty
        {
            // The matching IsDefaultIfEmptyEnabled is declared further down, after AbsoluteCode,
            // rather than beside the other Enabled flags.
            get => RequestData(Meta.ContractPropertySource.IsDefaultIfEmpty, ref _isDefaultIfEmpty);
            set => SendData(Meta.ContractPropertySource.IsDefaultIfEmpty, ref _isDefaultIfEmpty, value);
        }

        private bool _isDefaultIfEmpty;

        /// <summary>
        /// Динамическое.
        /// </summary>
        public virtual bool IsDynamic
        {
            get => RequestData(Meta.ContractPropertySource.IsDynamic, ref _isDynamic);
            set => SendData(Meta.ContractPropertySource.IsDynamic, ref _isDynamic, value);
        }

        private bool _isDynamic;

        /// <summary>
        /// Публичное.
        /// </summary>
        public virtual bool IsPublic
        {
            get => RequestData(Meta.ContractPropertySource.IsPublic, ref _isPublic);
            set => SendData(Meta.ContractPropertySource.IsPublic, ref _isPublic, value);
        }

        private bool _isPublic;

        /// <summary>
        /// Отображаемое для выбора.
        /// </summary>
        public virtual bool IsDisplayedForSelection
        {
            get => RequestData(Meta.ContractPropertySource.IsDisplayedForSelection, ref _isDisplayedForSelection);
            set => SendData(Meta.ContractPropertySource.IsDisplayedForSelection, ref _isDisplayedForSelection, value);
        }

        private bool _isDisplayedForSelection;

        /// <summary>
        /// Устанавливать до применения.
        /// </summary>
        public virtual bool IsSetBeforeApplying
        {
            get => RequestData(Meta.ContractPropertySource.IsSetBeforeApplying, ref _isSetBeforeApplying);
            set => SendData(Meta.ContractPropertySource.IsSetBeforeApplying, ref _isSetBeforeApplying, value);
        }

        private bool _isSetBeforeApplying;

        /// <summary>
        /// Использовать в семействах моделей по умолчанию.
        /// </summary>
        public virtual bool IsUsedInModelFamiliesDefault
        {
            get => RequestData(Meta.ContractPropertySource.IsUsedInModelFamiliesDefault, ref _isUsedInModelFamiliesDefault);
            set => SendData(Meta.ContractPropertySource.IsUsedInModelFamiliesDefault, ref _isUsedInModelFamiliesDefault, value);
        }

        private bool _isUsedInModelFamiliesDefault;

        /// <summary>
        /// Только для чтения.
        /// </summary>
        public virtual bool IsReadOnly
        {
            get => RequestData(Meta.ContractPropertySource.IsReadOnly, ref _isReadOnly);
            set => SendData(Meta.ContractPropertySource.IsReadOnly, ref _isReadOnly, value);
        }

        private bool _isReadOnly;

        /// <summary>
        /// Manually Set Name.
        /// </summary>
        public virtual bool IsNameManuallySet
        {
            // IsNameManuallySet is the last flag handled by both SetValue and GetValue, and it has
            // no matching Enabled property in this class.
            get => RequestData(Meta.ContractPropertySource.IsNameManuallySet, ref _isNameManuallySet);
            set => SendData(Meta.ContractPropertySource.IsNameManuallySet, ref _isNameManuallySet, value);
        }

        private bool _isNameManuallySet;

        /// <summary>
        /// Контракт, которому это СПС принадлежит
        /// </summary>
        public IContract Contract => this.RequestData<IContract>(Meta.ContractPropertySource, Meta.IntfFormulaTargetQualifier.Contract, ref _contract);

        /// <summary>
        /// Assigned by the SetValue branch that matches IntfFormulaTargetQualifier.Contract against
        /// Meta.ContractPropertySource, the same pair the Contract getter uses; the property has no
        /// setter, and GetValue does not return it.
        /// </summary>
        private IContract _contract;

        /// <summary>
        /// Доступно ли свойство <see cref="IsMandatory"/> для редактирования.
        /// </summary>
        public bool IsMandatoryEnabled => RequestData(Meta.ContractPropertySource.IsMandatoryEnabled, ref _isMandatoryEnabled);

        /// <summary>
        /// IsMandatoryEnabled and the other Enabled flags are read-only here, with no setter and no
        /// GetValue branch. SetValue still assigns each of them, so within this class their fields
        /// are written only by SetValue or through RequestData's ref argument.
        /// </summary>
        private bool _isMandatoryEnabled;

        /// <summary>
        /// Доступно ли свойство <see cref="IsHidden"/> для редактирования.
        /// </summary>
        public bool IsHiddenEnabled => RequestData(Meta.ContractPropertySource.IsHiddenEnabled, ref _isHiddenEnabled);

        private bool _isHiddenEnabled;

        /// <summary>
        /// Доступно ли свойство <see cref="IsSpecial"/> для редактирования.
        /// </summary>
        public bool IsSpecialEnabled => RequestData(Meta.ContractPropertySource.IsSpecialEnabled, ref _isSpecialEnabled);

        private bool _isSpecialEnabled;

        /// <summary>
        /// Доступно ли свойство <see cref="IsUnique"/> для редактирования.
        /// </summary>
        public bool IsUniqueEnabled => RequestData(Meta.ContractPropertySource.IsUniqueEnabled, ref _isUniqueEnabled);

        private bool _isUniqueEnabled;

        /// <summary>
        /// Доступно ли свойство <see cref="IsIndexable"/> для редактирования.
        /// </summary>
        public bool IsIndexableEnabled => RequestData(Meta.ContractPropertySource.IsIndexableEnabled, ref _isIndexableEnabled);

        private bool _isIndexableEnabled;

        /// <summary>
        /// Доступно ли свойство <see cref="IsDynamic"/> для редактирования.
        /// </summary>
        public bool IsDynamicEnabled => RequestData(Meta.ContractPropertySource.IsDynamicEnabled, ref _isDynamicEnabled);

        private bool _isDynamicEnabled;

        /// <summary>
        /// Доступно ли свойство <see cref="IsDisplayedForSelection"/> для редактирования.
        /// </summary>
        public bool IsDisplayedForSelectionEnabled => RequestData(Meta.ContractPropertySource.IsDisplayedForSelectionEnabled, ref _isDisplayedForSelectionEnabled);

        private bool _isDisplayedForSelectionEnabled;

        /// <summary>
        /// Доступно ли свойство <see cref="IsSetBeforeApplying"/> для редактирования.
        /// </summary>
        public bool IsSetBeforeApplyingEnabled => RequestData(Meta.ContractPropertySource.IsSetBeforeApplyingEnabled, ref _isSetBeforeApplyingEnabled);

        private bool _isSetBeforeApplyingEnabled;

        /// <summary>
        /// Доступно ли свойство <see cref="IsUsedInModelFamiliesDefault"/> для редактирования.
        /// </summary>
        public bool IsUsedInModelFamiliesDefaultEnabled => RequestData(Meta.ContractPropertySource.IsUsedInModelFamiliesDefaultEnabled, ref _isUsedInModelFamiliesDefaultEnabled);

        private bool _isUsedInModelFamiliesDefaultEnabled;

        /// <summary>
        /// Доступно ли свойство <see cref="IsReadOnly"/> для редактирования.
        /// </summary>
        public bool IsReadOnlyEnabled => RequestData(Meta.ContractPropertySource.IsReadOnlyEnabled, ref _isReadOnlyEnabled);

        private bool _isReadOnlyEnabled;

        /// <summary>
        /// Доступно ли свойство <see cref="IsPublic"/> для редактирования.
        /// </summary>
        public bool IsPublicEnabled => RequestData(Meta.ContractPropertySource.IsPublicEnabled, ref _isPublicEnabled);

        private bool _isPublicEnabled;

        /// <summary>
        /// Доступно ли свойство IsDefault для редактирования.
        /// </summary>
        public bool IsDefaultEnabled => RequestData(Meta.ContractPropertySource.IsDefaultEnabled, ref _isDefaultEnabled);

        /// <summary>
        /// IsDefaultEnabled has no IsDefault property in this class, so its summary names IsDefault
        /// in plain text and gives no see reference.
        /// </summary>
        private bool _isDefaultEnabled;

        /// <summary>
        /// Позиция.
        /// </summary>
        public int Position
        {
            // Position is the only int-valued member; its getter and setter follow the same
            // pattern as the flags.
            get => RequestData(Meta.ContractPropertySource.Position, ref _position);
            set => SendData(Meta.ContractPropertySource.Position, ref _position, value);
        }

        /// <summary>
        /// Defaults to 0. SetValue unboxes with (int), so a boxed long or other numeric type throws
        /// InvalidCastException instead of being converted.
        /// </summary>
        private int _position;

        /// <summary>
        /// Абсолютный код.
        /// </summary>
        public string AbsoluteCode => RequestData<string>(Meta.ContractPropertySource, Meta.IntfAbsoluteCodeableApiObject.AbsoluteCode, ref _absoluteCode);

        /// <summary>
        /// Assigned by the SetValue branch matching IntfAbsoluteCodeableApiObject.AbsoluteCode
        /// against Meta.ContractPropertySource; the property is read-only here.
        /// </summary>
        private string _absoluteCode;

        /// <summary>
        /// Доступно ли свойство <see cref="IsDefaultIfEmpty"/> для редактирования.
        /// </summary>
        public bool IsDefaultIfEmptyEnabled => RequestData(Meta.ContractPropertySource.IsDefaultIfEmptyEnabled, ref _isDefaultIfEmptyEnabled);

        private bool _isDefaultIfEmptyEnabled;

        /// <summary>
        /// Источник свойств.
        /// </summary>
        public IPropertySource PropertySource => this.RequestData(Meta.ContractPropertySource.PropertySource, ref _propertySource);

        /// <summary>
        /// Read through the single-descriptor overload with an explicit this; within this class it
        /// is written only by the PropertySource branch of SetValue.
        /// </summary>
        private IPropertySource _propertySource;
        
        /// <summary>
        /// Связывается ли свойство.
        /// </summary>
        public bool IsLinked => RequestData<bool>(Meta.ContractPropertySource, Meta.IntfFormulaTargetQualifier.IsLinked, ref _isLinked);

        /// <summary>
        /// Read with the two-descriptor overload, pairing IntfFormulaTargetQualifier.IsLinked with
        /// Meta.ContractPropertySource; written here only by SetValue, and reads false until then.
        /// </summary>
        private bool _isLinked;

        /// <summary>
        /// Все формулы.
        /// </summary>
        public IApiReadOnlyCollection<IFormula> AllFormulas => this.EnsureManagedCollection<IFormula>(Meta.ContractPropertySource.AllFormulas, ref _allFormulas);

        /// <summary>
        /// Collection holder passed by ref to EnsureManagedCollection. Neither SetValue nor
        /// GetValue touches it, so it is kept apart from the scalar fields.
        /// </summary>
        private ManagedApiCollection _allFormulas;

        /// <summary>
        /// Exposes the nested wrappers as a read-only collection by the same
        /// EnsureManagedCollection route, with its own ManagedApiCollection field and the
        /// NestedContractPropertySourceWrappers descriptor.
        /// </summary>
        public IApiReadOnlyCollection<INestedContractPropertySourceWrapper> NestedContractPropertySourceWrappers => this.EnsureManagedCollection<INestedContractPropertySourceWrapper>(Meta.ContractPropertySource.NestedContractPropertySourceWrappers, ref _nestedContractPropertySourceWrappers);

        private ManagedApiCollection _nestedContractPropertySourceWrappers;

        /// <summary>
        /// Uses the IntfAbleToHaveId descriptor paired with Meta.ContractPropertySource. _id stays
        /// Guid.Empty until assigned, and SetValue unboxes it with (Guid), so a null value throws.
        /// </summary>
        public Guid Id => RequestData<Guid>(Meta.ContractPropertySource, Meta.IntfAbleToHaveId.Id, ref _id);

        private Guid _id;

        /// <summary>
        /// Builds the value in two steps. GetPropertyDefinition fetches this source's definition
        /// through ProxyClient, then that definition's AssignPropertyValue is called with this
        /// object, a null second argument and the caller's data. Its result is returned unchanged.
        /// </summary>
        public IPropertyValue AssignPropertyValue(IPropertyValueData data)
        {
            // If the definition comes back null, the call on the next line throws
            // NullReferenceException.
            var propertyDefinition = GetPropertyDefinition();
            var propertyValue = propertyDefinition.AssignPropertyValue(this, null, data);

            return propertyValue;

        }

        /// <summary>
        /// Hands back the IAsyncOperation from ProxyClient.Execute without waiting on it, so the
        /// caller holds the returned operation to follow its progress.
        /// </summary>
        public IAsyncOperation SetDefaultMeasureUnitForAllValues()
        {
            var setDefaultMeasureUnitForAllValuesMethod = Meta.ContractPropertySource.SetDefaultMeasureUnitForAllValues;

            var asyncOperation = ProxyClient.Execute<IAsyncOperation, IContractPropertySource>(this, setDefaultMeasureUnitForAllValuesMethod);

            return asyncOperation;
        }


        /// <summary>
        /// Выполняет асинхронную установку уникальных значений Свойства.
        /// </summary>
        /// <returns>Выполняемая в данный момент операция.</returns>
        public IAsyncOperation SetIsUniqueAsync()
        {
            // Forwards with no arguments besides this object and returns the operation at once;
            // the local _isUnique field is not changed here.
            var result = ProxyClient.Execute<IAsyncOperation, IContractPropertySource>(
                this,
                Meta.ContractPropertySource.SetIsUniqueAsync);

            return result;
        }


        /// <summary>
        /// Выполняет асинхронный сброс уникальных значений Свойства.
        /// </summary>
        /// <returns>Выполняемая в данный момент операция.</returns>
        public IAsyncOperation ResetIsUniqueAsync()
        {
            // Mirrors SetIsUniqueAsync with the ResetIsUniqueAsync descriptor; _isUnique is again
            // left as it was.
            var result = ProxyClient.Execute<IAsyncOperation, IContractPropertySource>(
                this,
                Meta.ContractPropertySource.ResetIsUniqueAsync);

            return result;
        }

        /// <summary>
        /// Forwards the owner and the formula as two arguments under
        /// SetFormulaByPropertyOwnerAndFormula. Execute is called without a result type, and no
        /// local field is updated.
        /// </summary>
        public void SetFormula(IPropertyOwner propertyOwner, IFormula formula)
        {
            ProxyClient.Execute<IContractPropertySource>(
                this,
                Meta.ContractPropertySource.SetFormulaByPropertyOwnerAndFormula,
                propertyOwner,
                formula);
        }

        /// <summary>
        /// Virtual, so a subclass may replace it. The base version forwards the new name under
        /// SetDisplayNameByNewDisplayName and leaves _displayName as it was.
        /// </summary>
        public virtual void SetDisplayName(string newDisplayName)
        {
            ProxyClient.Execute<IContractPropertySource>(
                this,
                Meta.ContractPropertySource.SetDisplayNameByNewDisplayName,
                newDisplayName);
        }

        /// <summary>
        /// Uses an IntfFormulaTargetQualifier descriptor rather than one from
        /// Meta.ContractPropertySource. Arguments go in the order the descriptor's name gives:
        /// appointer first, then formula.
        /// </summary>
        public IAppointedFormula AddAppointedFormula(IFormulaAppointer formulaAppointer, IFormula formula)
        {
            var appointedFormula = ProxyClient.Execute<IAppointedFormula, IContractPropertySource>(
                this,
                Meta.IntfFormulaTargetQualifier.AddAppointedFormulaByFormulaAppointerAndFormula,
                formulaAppointer,
                formula);

            return appointedFormula;
        }

        #endregion

        #region IFormulaTargetQualifier

        /// <summary>
        /// Returns the preview string from ProxyClient. No field stores it, so each call goes
        /// through Execute again.
        /// </summary>
        public string GetAutoGeneratedNamePreview()
        {
            return ProxyClient.Execute<string, IContractPropertySource>(this, Meta.ContractPropertySource.GetAutoGeneratedNamePreview);
        }

        /// <summary>
        /// Also used by AssignPropertyValue above; it is keyed by the IntfSinglePropertyValueOwner
        /// descriptor, and every call goes through Execute with no local field.
        /// </summary>
        public IPropertyDefinition GetPropertyDefinition()
        {
            var getPropertyDefinition = Meta.IntfSinglePropertyValueOwner.GetPropertyDefinition;

            var propertyDefinition = ProxyClient.Execute<IPropertyDefinition, IContractPropertySource>(this, getPropertyDefinition);

            return propertyDefinition;
        }

        /// <summary>
        /// Read counterpart of AddAppointedFormula for one appointer, using the same
        /// IntfFormulaTargetQualifier descriptor family.
        /// </summary>
        public IAppointedFormula GetAppointedFormula(IFormulaAppointer formulaAppointer)
        {
            return ProxyClient.Execute<IAppointedFormula, IContractPropertySource>(
                    this,
                    Meta.IntfFormulaTargetQualifier.GetAppointedFormulaByFormulaAppointer,
                    formulaAppointer);
        }

        #endregion

        #region ApiObject

        /// <summary>
        /// Dispatches an incoming value by byte index to the matching backing field and reports
        /// whether the index was recognized. The base class is tried first. Each descriptor is then
        /// tested in order, and the first match assigns and returns true, so if two descriptors
        /// matched one index, the later field would stay unset. Unknown indices return false.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            // A true from ApiObject.SetValue ends dispatch here, so no field below is assigned for
            // an index the base class claims.
            if (base.SetValue(index, value))
                return true;
            
            // Two-descriptor Match: the interface-level DisplayName descriptor is checked in the
            // context of Meta.ContractPropertySource, the same pair the DisplayName getter passes
            // to RequestData.
            if (Meta.IntfFormulaTargetQualifier.DisplayName.Match(Meta.ContractPropertySource, index))
            {
                // A reference cast: a null value is stored as null, while a non-string value
                // throws InvalidCastException.
                _displayName = (string)value;
                return true;
            }
            if (Meta.ContractPropertySource.DefaultPropertyValue.Match(index))
            {
                _defaultPropertyValue = (IPropertyValue)value;
                return true;
            }
            if (Meta.ContractPropertySource.DefaultMeasureUnit.Match(index))
            {
                _defaultMeasureUnit = (IMeasureUnit)value;
                return true;
            }
            if (Meta.ContractPropertySource.IsMandatory.Match(index))
            {
                // Unboxing cast: a null or non-bool value throws InvalidCastException before
                // _isMandatory is assigned. The same holds for each bool branch below.
                _isMandatory = (bool)value;
                return true;
            }
            if (Meta.ContractPropertySource.IsHidden.Match(index))
            {
                _isHidden = (bool)value;
                return true;
            }
            if (Meta.ContractPropertySource.IsSpecial.Match(index))
            {
                _isSpecial = (bool)value;
                return true;
            }
            if (Meta.ContractPropertySource.IsUnique.Match(index))
            {
                _isUnique = (bool)value;
                return true;
            }
            if (Meta.ContractPropertySource.IsIndexable.Match(index))
            {
                _isIndexable = (bool)value;
                return true;
            }
            if (Meta.ContractPropertySource.IsDefaultIfEmpty.Match(index))
            {
                _isDefaultIfEmpty = (bool)value;
                return true;
            }
            if (Meta.ContractPropertySource.IsDynamic.Match(index))
            {
                _isDynamic = (bool)value;
                return true;
            }
            if (Meta.ContractPropertySource.IsPublic.Match(index))
            {
                _isPublic = (bool)value;
                return true;
            }
            if (Meta.ContractPropertySource.IsDisplayedForSelection.Match(index))
            {
                _isDisplayedForSelection = (bool)value;
                return true;
            }
            if (Meta.ContractPropertySource.IsSetBeforeApplying.Match(index))
            {
                _isSetBeforeApplying = (bool)value;
                return true;
            }
            if (Meta.ContractPropertySource.IsUsedInModelFamiliesDefault.Match(index))
            {
                _isUsedInModelFamiliesDefault = (bool)value;
                return true;
            }
            if (Meta.ContractPropertySource.IsReadOnly.Match(index))
            {
                _isReadOnly = (bool)value;
                return true;
            }
            if (Meta.ContractPropertySource.IsNameManuallySet.Match(index))
            {
                _isNameManuallySet = (bool)value;
                return true;
            }
            // Contract is assigned here, although GetValue has no branch for it.
            if (Meta.IntfFormulaTargetQualifier.Contract.Match(Meta.ContractPropertySource, index))
            {
                _contract = (IContract)value;
                return true;
            }
            // The Enabled flags are accepted from here on, while GetValue returns none of them.
            if (Meta.ContractPropertySource.IsMandatoryEnabled.Match(index))
            {
                _isMandatoryEnabled = (bool)value;
                return true;
            }
            if (Meta.ContractPropertySource.IsHiddenEnabled.Match(index))
            {
                _isHiddenEnabled = (bool)value;
                return true;
            }
            if (Meta.ContractPropertySource.IsSpecialEnabled.Match(index))
            {
                _isSpecialEnabled = (bool)value;
                return true;
            }
            if (Meta.ContractPropertySource.IsUniqueEnabled.Match(index))
            {
                _isUniqueEnabled = (bool)value;
                return true;
            }
            if (Meta.ContractPropertySource.IsIndexableEnabled.Match(index))
            {
                _isIndexableEnabled = (bool)value;
                return true;
            }
            if (Meta.ContractPropertySource.IsDynamicEnabled.Match(index))
            {
                _isDynamicEnabled = (bool)value;
                return true;
            }
            if (Meta.ContractPropertySource.IsDisplayedForSelectionEnabled.Match(index))
            {
                _isDisplayedForSelectionEnabled = (bool)value;
                return true;
            }
            if (Meta.ContractPropertySource.IsSetBeforeApplyingEnabled.Match(index))
            {
                _isSetBeforeApplyingEnabled = (bool)value;
                return true;
            }
            if (Meta.ContractPropertySource.IsUsedInModelFamiliesDefaultEnabled.Match(index))
            {
                _isUsedInModelFamiliesDefaultEnabled = (bool)value;
                return true;
            }
            if (Meta.ContractPropertySource.IsReadOnlyEnabled.Match(index))
            {
                _isReadOnlyEnabled = (bool)value;
                return true;
            }
            if (Meta.ContractPropertySource.IsPublicEnabled.Match(index))
            {
                _isPublicEnabled = (bool)value;
                return true;
            }
            if (Meta.ContractPropertySource.IsDefaultEnabled.Match(index))
            {
                _isDefaultEnabled = (bool)value;
                return true;
            }
            if (Meta.ContractPropertySource.Position.Match(index))
            {
                // Requires exactly a boxed int. For example, a boxed long 5 throws
                // InvalidCastException instead of becoming 5.
                _position = (int)value;
                return true;
            }
            if (Meta.IntfAbsoluteCodeableApiObject.AbsoluteCode.Match(Meta.ContractPropertySource, index))
            {
                _absoluteCode = (string)value;
                return true;
            }
            if (Meta.ContractPropertySource.IsDefaultIfEmptyEnabled.Match(index))
            {
                _isDefaultIfEmptyEnabled = (bool)value;
                return true;
            }
            if (Meta.ContractPropertySource.PropertySource.Match(index))
            {
                _propertySource = (IPropertySource)value;
                return true;
            }
            if (Meta.IntfFormulaTargetQualifier.IsLinked.Match(Meta.ContractPropertySource, index))
            {
                _isLinked = (bool)value;
                return true;
            }
            // Last branch; the (Guid) unboxing throws on null.
            if (Meta.IntfAbleToHaveId.Id.Match(Meta.ContractPropertySource, index))
            {
                _id = (Guid)value;
                return true;
            }
            
            // Nothing matched, so false reports that this index belongs neither to the base class
            // nor to this class.
            return false;
        }

        /// <summary>
        /// Reverse of SetValue for the sixteen read-write members only: the base class goes first,
        /// then the first matching descriptor writes its field into value and returns true.
        /// DisplayName, Contract, AbsoluteCode, IsLinked, Id, PropertySource and the Enabled flags
        /// have no branch here, so their indices return false.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            // The base call's out parameter assigns value, so after a false result value holds
            // whatever the base set, and a matching branch below overwrites it.
            if (base.GetValue(index, out value))
                return true;
            
            if (Meta.ContractPropertySource.DefaultPropertyValue.Match(index))
            {
                // Reference members go through GetStrongApiEntity instead of being returned raw;
                // _defaultMeasureUnit is handled the same way.
                value = GetStrongApiEntity(_defaultPropertyValue);
                return true;
            }
            if (Meta.ContractPropertySource.DefaultMeasureUnit.Match(index))
            {
                value = GetStrongApiEntity(_defaultMeasureUnit);
                return true;
            }
            // Bools and Position are boxed into object as they are.
            if (Meta.ContractPropertySource.IsMandatory.Match(index))
            {
                value = _isMandatory;
                return true;
            }
            if (Meta.ContractPropertySource.IsHidden.Match(index))
            {
                value = _isHidden;
                return true;
            }
            if (Meta.ContractPropertySource.IsSpecial.Match(index))
            {
                value = _isSpecial;
                return true;
            }
            if (Meta.ContractPropertySource.IsUnique.Match(index))
            {
                value = _isUnique;
                return true;
            }
            if (Meta.ContractPropertySource.IsIndexable.Match(index))
            {
                value = _isIndexable;
                return true;
            }
            if (Meta.ContractPropertySource.IsDefaultIfEmpty.Match(index))
            {
                value = _isDefaultIfEmpty;
                return true;
            }
            if (Meta.ContractPropertySource.IsDynamic.Match(index))
            {
                value = _isDynamic;
                return true;
            }
            if (Meta.ContractPropertySource.IsPublic.Match(index))
            {
                value = _isPublic;
                return true;
            }
            if (Meta.ContractPropertySource.IsDisplayedForSelection.Match(index))
            {
                value = _isDisplayedForSelection;
                return true;
            }
            if (Meta.ContractPropertySource.IsSetBeforeApplying.Match(index))
            {
                value = _isSetBeforeApplying;
                return true;
            }
            if (Meta.ContractPropertySource.IsUsedInModelFamiliesDefault.Match(index))
            {
                value = _isUsedInModelFamiliesDefault;
                return true;
            }
            if (Meta.ContractPropertySource.IsReadOnly.Match(index))
            {
                value = _isReadOnly;
                return true;
            }
            if (Meta.ContractPropertySource.IsNameManuallySet.Match(index))
            {
                value = _isNameManuallySet;
                return true;
            }
            // Position is the last member with a setter, matching the final setter-backed branch
            // of SetValue.
            if (Meta.ContractPropertySource.Position.Match(index))
            {
                value = _position;
                return true;
            }
            
            // value stays as the base call left it, so callers should check the result before
            // using value.
            return false;
        }

        #endregion
    }
}
