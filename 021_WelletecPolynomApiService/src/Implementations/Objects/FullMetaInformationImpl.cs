/*
 * Exposes the wrapped full metadata model as an API object and answers one operation: listing the
 * property types that can be used with a given mixed comparison type. Both dispatch methods let
 * the base class try the operation index first, then match it against the operation descriptor,
 * read the comparison type from parameter 0 as an int and pass the wrapped model's answer back
 * through the operation object. They differ only in the result's shape: the manual variant sends
 * the types as a list of ints.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Internal;
using System.Linq;
using Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    /// <summary>
    /// Класс, описывающий реализацию FullMetaInformation    ///  /// Информация о доступных типах свойств сущностей для дополнительных полей /// </summary>
    internal class FullMetaInformationImpl : ModelObjectImpl, IFullMetaInformationImpl
    {
        #region constructors
        /// <summary>
        /// Конструктор
        /// </summary>   
        internal FullMetaInformationImpl(ObjectManager objectManager, IFullMetaInformation fullMdmFullMetaInformation)
            : base(objectManager, Welletec.Polynom.Api.Metadata.Meta.Meta.FullMetaInformation, fullMdmFullMetaInformation, true)
        {
            // The same wrapped object given to the base constructor is kept here with its own
            // type, so the operation handlers can call it without casting.
            FullMetaInformation = fullMdmFullMetaInformation;
        }
        #endregion constructors

        /// <summary>
        /// Полная модель метаинформации
        /// </summary>
        public IFullMetaInformation FullMetaInformation { get; }

        #region methods
        #region ExecuteOperation
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            // Base class operations take precedence: true means the base already answered, so the
            // index is not checked again here.
            if (base.ExecuteOperation(operationImpl, index))
            {
                return true;
            }

            if (Welletec.Polynom.Api.Metadata.Meta.Meta.FullMetaInformation.GetAvailableForMixedComparingTypesByMixedComparisonType.Match(index))
            {
                // The parameter arrives as an int and is cast to the enum without a range check,
                // so a number outside the enum's members is passed on as is.
                PropertyMixedComparisonType mixedComparison = (PropertyMixedComparisonType)operationImpl.GetParam<int>(0);
                // The model's result is handed to the operation unchanged, with its enum element
                // type.
                return operationImpl.ReturnResult(FullMetaInformation.GetAvailableForMixedComparingTypes(mixedComparison));
            }

            // False tells the caller that no handler in this class chain recognized the index.
            return false;
        }
        #endregion ExecuteOperation

        #region SetValue
        /// <summary>
        /// Установить значение поля <paramref name="index"/>
        /// </summary>      
        protected override bool SetValue(byte index, object value)
        {
            // No fields are settable at this level: a value is accepted only when the base class
            // takes it, and otherwise false reports the index as unhandled.
            if (base.SetValue(index, value))
            {
                return true;
            }

            return false;
        }
        #endregion SetValue
        #region 5.3.0 Сервис 5.3.123.2812
        #region ExecuteOperation
        /// <summary>
        /// Handles the same operation as ExecuteOperation, but reshapes the result for callers that
        /// expect plain integers.
        /// </summary>
        public override bool ExecuteOperationManualRealization(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperationManualRealization(operationImpl, index))
            {
                return true;
            }

            if (Welletec.Polynom.Api.Metadata.Meta.Meta.FullMetaInformation.GetAvailableForMixedComparingTypesByMixedComparisonType.Match(index))
            {
                PropertyMixedComparisonType mixedComparison = (PropertyMixedComparisonType)operationImpl.GetParam<int>(0);
                var arr = FullMetaInformation.GetAvailableForMixedComparingTypes(mixedComparison);
                // Each enum value is cast to its underlying int and collected into a new
                // List<int>. For example, two returned types give a two-element list of their
                // numeric codes, and an empty result gives an empty list.
                return operationImpl.ReturnResult(arr.Select(type => (int)type).ToList());
            }

            return false;
        }
        #endregion ExecuteOperation
        #endregion 5.3.0 Сервис 5.3.123.2812
        #endregion methods
    }
}
