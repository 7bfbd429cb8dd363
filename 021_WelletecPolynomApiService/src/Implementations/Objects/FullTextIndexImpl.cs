/*
 * Exposes the wrapped full-text index as an API object with two operations: a loaded-state check
 * and a text search. ExecuteOperation lets the base class try the index first, then tests each
 * operation descriptor in turn and returns the wrapped index's answer through the operation
 * object. Search results are converted by the object manager's GetApiObjectData before they are
 * returned.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    /// <summary>
    /// Класс, описывающий реализацию FullTextIndex    ///  /// Объект модели, используемый для выполнения полнотекстового поиска
    /// </summary>
    internal class FullTextIndexImpl : ModelObjectImpl, IFullTextIndexImpl
    {
        #region constructors
        /// <summary>
        /// Конструктор
        /// </summary>   
        internal FullTextIndexImpl(ObjectManager objectManager, IFullTextIndex fullMdmFullTextIndex)
            : base(objectManager, Welletec.Polynom.Api.Metadata.Meta.Meta.FullTextIndex, fullMdmFullTextIndex, true)
        {
            // Typed reference to the same wrapped index given to the base constructor, used by the
            // operation handlers.
            FullTextIndex = fullMdmFullTextIndex;
        }
        #endregion constructors

        /// <summary>
        /// Полнотекстовый индекс
        /// </summary>
        public IFullTextIndex FullTextIndex { get; }

        #region methods
        #region ExecuteOperation
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
            {
                return true;
            }

            // Descriptors are checked in order and the first match wins; if none match, false is
            // returned.
            if (Welletec.Polynom.Api.Metadata.Meta.Meta.FullTextIndex.CheckIsLoaded.Match(index))
            {
                return operationImpl.ReturnResult(FullTextIndex.CheckIsLoaded());
            }

            if (Welletec.Polynom.Api.Metadata.Meta.Meta.FullTextIndex.SearchBySearchText.Match(index))
            {
                // The search text comes from parameter 0 and is forwarded without trimming or
                // validation.
                var searchText = operationImpl.GetParam<string>(0);
                // The raw search result goes through ObjectManager.GetApiObjectData before it is
                // returned.
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(FullTextIndex.Search(searchText)));
            }

            return false;
        }
        #endregion ExecuteOperation

        #region SetValue
        /// <summary>
        /// Установить значение поля <paramref name="index"/>
        /// </summary>      
        protected override bool SetValue(byte index, object value)
        {
            // Only base class fields are settable; any other index returns false.
            if (base.SetValue(index, value))
            {
                return true;
            }

            return false;
        }
        #endregion SetValue
        #endregion methods
    }
}
