using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Common
{
    /// <summary>Базовый узел справочника</summary>
    public interface IBaseGroupData : IAbleToHaveDescriptionData, IAbleToHaveNameData, IAbleToHaveIdData
    {
        #region Methods

        /// <summary>Получить роль AllChildNodes</summary>
        ICatalogNodeToCatalogNodeData EnsureRoleAllChildNodes(IBaseGroupData obj);

        /// <summary>Получить роль AllChildNodes</summary>
        ICatalogNodeToCatalogNodeData GetRoleAllChildNodes(IBaseGroupData obj);

        /// <summary>Удалить роль AllChildNodes</summary>
        bool RemoveRoleAllChildNodes(IBaseGroupData obj);

        /// <summary>Получить роль AllParentNodes</summary>
        ICatalogNodeToCatalogNodeData EnsureRoleAllParentNodes(IBaseGroupData obj);

        /// <summary>Получить роль AllParentNodes</summary>
        ICatalogNodeToCatalogNodeData GetRoleAllParentNodes(IBaseGroupData obj);

        /// <summary>Удалить роль AllParentNodes</summary>
        bool RemoveRoleAllParentNodes(IBaseGroupData obj);
        #endregion	//Methods
        #region Properties

        /// <summary>Справочник</summary>
        IBaseCatalogData Catalog { get; set; }

        /// <summary>Все подчиненные узлы</summary>
        ICoreObjectWrapperCollection<IBaseGroupData> AllChildNodes { get; }

        /// <summary>Все подчиненные узлы (экземпляры CatalogNodeToCatalogNodeData)</summary>
        ICoreObjectWrapperCollection<ICatalogNodeToCatalogNodeData> CatalogNodeToCatalogNodeData_AllChildNodes { get; }

        /// <summary>Все вышестоящие  узлы (экземпляры CatalogNodeToCatalogNodeData)</summary>
        ICoreObjectWrapperCollection<ICatalogNodeToCatalogNodeData> CatalogNodeToCatalogNodeData_AllParentNodes { get; }

        /// <summary>Подчиненные узлы</summary>
        ICoreObjectWrapperCollection<IBaseGroupData> ChildNodes { get; }

        /// <summary>Все вышестоящие узлы</summary>
        ICoreObjectWrapperCollection<IBaseGroupData> AllParentNodes { get; }

        /// <summary>Вышестоящий узел</summary>
        IBaseGroupData ParentNode { get; set; }

        /// <summary>Самой верхний узел</summary>
        IBaseCatalogData WhereRootNode { get; set; }

		#endregion	//Properties
    } //IBaseGroupData
}
