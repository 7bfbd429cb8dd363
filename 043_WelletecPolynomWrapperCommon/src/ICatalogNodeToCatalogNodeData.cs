using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Common
{
    /// <summary>Класс, описывающий связь самим с собой между BaseGroupData</summary>
    public interface ICatalogNodeToCatalogNodeData : ICoreObject
    {
        #region Properties

        /// <summary>Все подчиненные узлы</summary>
        IBaseGroupData AllChildNodes { get; set; }

        /// <summary>Все вышестоящие узлы</summary>
        IBaseGroupData AllParentNodes { get; set; }

		#endregion	//Properties
    } //ICatalogNodeToCatalogNodeData
}
