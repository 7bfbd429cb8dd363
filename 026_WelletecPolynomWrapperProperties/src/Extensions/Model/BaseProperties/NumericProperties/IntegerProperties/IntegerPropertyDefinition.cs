/*
 * Wraps an integer property definition's data object and adapts it to the shared property model.
 * It reports integer metadata, creates and applies integer value proxies, and turns search
 * patterns into search conditions. The main logic is in MakeConditionBy: integer-enum, double,
 * double-range and double-enum pattern values become conditions with integer operands through the
 * search registry. Any other value kind is passed to the base class. Null is returned where no
 * condition is built.
 */
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.Double;
using Welletec.Polynom.Common.Values.EnumWithDescription.Double;
using Welletec.Polynom.Common.Values.EnumWithDescription.Int;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;
using System;



namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.NumericProperties.IntegerProperties
{
	#region БО обертка

    /// <summary>
     /// БО-обертка для шаблона
    /// </summary>
    public class IntegerPropertyDefinition : PropertyDefinition, IIntegerPropertyDefinition
    {
        /// <summary>
        /// Class identifier string of the data object that backs this wrapper.
        /// </summary>
        public static string LocationClassId => "IntegerPropertyDefinitionData";

        /// <summary>
        /// Runtime class of the integer definition data type, obtained from the generated data
        /// class.
        /// </summary>
        public static IRunTimeClass LocationDataRunTimeClass => IntegerPropertyDefinitionData.RunTimeClass();

        #region Конструкторы и статические методы
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="data">БО, которое содержит ссылку на это БО</param>
        /// <param name="registry">Регистратор пакета</param>
        /// <param name="subscriptionsManager">Менеджер подписок</param>
        public IntegerPropertyDefinition(IIntegerPropertyDefinitionData data, IPropertiesModelRegistry registry,
            Polynom.Common.Subscriptions.ISubscriptionsManager subscriptionsManager) : base(data, registry, subscriptionsManager)
        {
        }
        #endregion

        /// <summary>
        /// БО-данные
        /// </summary>
        public new IIntegerPropertyDefinitionData Data
        {
            // The constructor passes its data to the base, so this cast narrows what the base
            // stores; it throws InvalidCastException if the stored object is not integer
            // definition data.
            get { return (IIntegerPropertyDefinitionData)base.Data; }
        }

        /// <summary>
        /// Запрашивает метаданные, описывающие данное свойство.
        /// </summary>
        public override IPropertyDefinitionMetadata Meta => Metadata ??= this.Registry.CommonModelRegistry.FullMetaInformation.GetMetadata(PropertyDefinitionType.Integer);


        /// <summary>
        /// Создаёт проекцию типа значения свойства по умолчанию на общую схему
        /// значений свойств
        /// </summary>
        public override IPropertyValueProxy CreateDefaultPropertyValueProxy()
        {
            // Default proxy built only from the common model registry, with no explicit value.
            return new IntegerPropertyValueProxy(this.Registry.CommonModelRegistry);
        }

        /// <summary>
        /// Назначает свойству значение в соответствии с данным.
        /// </summary>
        /// <param name="propertyValue">Объект-значение свойства</param>
        /// <param name="valueProxy">Проекция, описывающая значение свойства</param>
        public override void AssignPropertyValueProxy(IPropertyValue propertyValue, IPropertyValueProxy valueProxy)
        {
            // A direct cast, so a proxy of any other type throws InvalidCastException before the
            // value is copied.
            IntegerPropertyValueProxy intValue = (IntegerPropertyValueProxy) valueProxy;
            ((IIntegerPropertyValue)propertyValue).Value = intValue.Value;
        }

        /// <summary>
        /// Допустимые варианты использования для шаблона данного свойства в качестве свойства концепции
        /// </summary>
        public override ContractPropertySourceOptions AvailableConceptPropertySourceOptions => base.AvailableConceptPropertySourceOptions
            | ContractPropertySourceOptions.FullTextSearch
            | ContractPropertySourceOptions.UsedInModelFamiliesDefault;

        /// <summary>
        /// Создаёт условие поиска по свойству данного типа и по его или связанному с ним значению
        /// </summary>
        protected override ICustomCondition MakeConditionBy(CoreObjectStorageType coreObjectStorageType, IPropertyQualifier propertyQualifier,
            IPropertyDefinition propertyQualifierAsDefinition, ISearchConditionTargetQualifier searchConditionTargetQualifier, int operation, int options,
            IPropertyValueCommon propertyValue)
        {
            // The operation arrives as a plain int from the base API and is read here as an
            // integer comparison code.
            IntegerComparisonOperation intOperation = (IntegerComparisonOperation)operation;

            // The bitwise-AND checks have no condition here, so the method returns null for them
            // before looking at the pattern value.
            switch (intOperation)
            {
                case IntegerComparisonOperation.IntBinaryAndEqualsZero:
                case IntegerComparisonOperation.IntBinaryAndNotEqualsZero:
                    return null;
            }

            // These locals are assigned after the pattern value has been reduced to a single
            // double.
            double searchValue;
            int intMinBound;
            bool areEqual;
            int operandValue;
            IntegerComparisonOperation searchOperation;

            // Integer enum items already hold an integer, so their value goes into the search with
            // the caller's operation unchanged.
            if (propertyValue is IEnumIntValue enumIntValue)
            {
                // An enum value with no selected item gives no condition.
                if (enumIntValue.Item == null)
                    return null;

                return this.Registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyQualifierAsDefinition,
                    searchConditionTargetQualifier, operation, options, new IntegerPropertyValueProxy(enumIntValue.Item.Value, this.Registry.CommonModelRegistry));
            }

            // A double pattern is mapped onto the integer property by rounding, because the stored
            // values are whole numbers.
            if (propertyValue is IDoubleValue doubleValue)
            {
                searchValue = doubleValue.Value;
                // For a range, only the two between operations use both ends; every other
                // operation uses just the lower bound.
                if (doubleValue.Kind == DoubleValueKind.Range)
                {
                    double minSearchValue = doubleValue.MinValue;
                    if (intOperation == IntegerComparisonOperation.IntBetween || intOperation == IntegerComparisonOperation.IntInclusiveBetween)
                    {
                        // The range is shrunk to whole numbers inside it: min 2.3 and max 7.8 give
                        // 3 and 7.
                        int intMinSearchValue = (int)Math.Ceiling(minSearchValue);
                        int maxSearchValue = (int)Math.Floor(doubleValue.MaxValue);

                        IntegerComparisonOperation startOperation, endOperation;
                        bool isBetween;

                        // IntBetween pairs LessOrEqual on the lower end with GreaterOrEqual on the
                        // upper end and sets the intersection flag; IntInclusiveBetween pairs
                        // Greater and Less and clears it.
                        if (intOperation == IntegerComparisonOperation.IntBetween)
                        {
                            startOperation = IntegerComparisonOperation.LessOrEqual;
                            endOperation = IntegerComparisonOperation.GreaterOrEqual;
                            isBetween = true;
                        }
                        else
                        {
                            startOperation = IntegerComparisonOperation.Greater;
                            endOperation = IntegerComparisonOperation.Less;
                            isBetween = false;
                        }

                        ISimpleCondition startCondition = this.Registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyQualifierAsDefinition,
                            searchConditionTargetQualifier, (int)startOperation, options, new IntegerPropertyValueProxy(intMinSearchValue, this.Registry.CommonModelRegistry));

                        ISimpleCondition endCondition = this.Registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyQualifierAsDefinition,
                            searchConditionTargetQualifier, (int)endOperation, options, new IntegerPropertyValueProxy(maxSearchValue, this.Registry.CommonModelRegistry));

                        // Both simple conditions are linked to one complex condition, and only
                        // that complex condition is returned to the caller.
                        IComplexCondition complexCondition = Registry.SearchPackageRegistry.CreateComplexCondition(coreObjectStorageType);
                        startCondition.ComplexCondition = complexCondition;
                        endCondition.ComplexCondition = complexCondition;
                        complexCondition.IntersectionType = isBetween;
                        return complexCondition;
                    }

                    // A range used with a single-operand operation falls through with its minimum
                    // as the search value.
                    searchValue = minSearchValue;
                }
            }
            else if (propertyValue is IEnumDoubleValue enumDoubleValue)
            {
                // An enum double with no selected item gives no condition.
                if (enumDoubleValue.Item == null)
                    return null;

                searchValue = enumDoubleValue.Item.Value;
            }
            else
                return base.MakeConditionBy(coreObjectStorageType, propertyQualifier, propertyQualifierAsDefinition,
                    searchConditionTargetQualifier, operation, options, propertyValue);


            // Floor of the search value; AreAboutEqual then tests whether the value is effectively
            // a whole number, e.g. 4.0 passes and 4.5 fails.
            intMinBound = (int)Math.Floor(searchValue);
            areEqual = Polynom.Common.Extensions.DoubleExtensions.AreAboutEqual(intMinBound, searchValue);
            operandValue = intMinBound;
            searchOperation = intOperation;

            // A whole-number value keeps its floor and the original operation. The branches below
            // adjust only fractional values.
            if (areEqual)
                operandValue = intMinBound;
            else if (intOperation == IntegerComparisonOperation.Less || intOperation == IntegerComparisonOperation.LessOrEqual)
            {
                // For Less and LessOrEqual the operand is rounded up and Less becomes LessOrEqual:
                // 4.5 with Less gives LessOrEqual 5.
                operandValue = (int)Math.Ceiling(searchValue);

                if (intOperation == IntegerComparisonOperation.Less)
                    searchOperation = IntegerComparisonOperation.LessOrEqual;
            }
            else if (intOperation == IntegerComparisonOperation.Greater)
                searchOperation = IntegerComparisonOperation.GreaterOrEqual;
            else if (intOperation == IntegerComparisonOperation.Equal)
                return null;
            else if (intOperation == IntegerComparisonOperation.NotEqual)
                searchOperation = IntegerComparisonOperation.IntEqualOrNull;

            // Any operation not adjusted above, such as GreaterOrEqual, is kept unchanged and uses
            // the floor as its operand.
            return this.Registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyQualifierAsDefinition,
                searchConditionTargetQualifier, (int)searchOperation, options, new IntegerPropertyValueProxy(operandValue, this.Registry.CommonModelRegistry));
        }
    }

    #endregion
}
