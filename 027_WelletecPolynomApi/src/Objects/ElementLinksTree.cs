using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.DataContract.Struct;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Common.Values;


namespace Welletec.Polynom.Api.Objects
{
    /// <summary>
    /// Реализация "Дерево зависимостей" на сервере.
    /// </summary>
    internal class ElementLinksTree : Tree, IElementLinksTree
    {
        #region constructors
        /// <summary>
        /// Конструктор класса ElementLinksTree.
        /// </summary>
        /// <param name="apiObjectMeta">Метаданные прокси-объекта, для которого создается этот экземпляр.</param>
        /// <param name="objectId">Id создаваемого прокси-объекта.</param>
        public ElementLinksTree(ApiObjectMeta apiObjectMeta, int objectId)
            : base(apiObjectMeta, objectId)
        {
        }
        #endregion
    }
}
