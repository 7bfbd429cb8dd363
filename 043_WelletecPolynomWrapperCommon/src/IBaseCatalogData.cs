using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Common
{
    /// <summary>Базовый справочник</summary>
    public interface IBaseCatalogData : IAbleToHaveNameData, IAbleToHaveIdData
    {
        #region Properties

        /// <summary>Коллекция узлов справочника</summary>
        ICoreObjectWrapperCollection<IBaseGroupData> AllCatalogNodes { get; }

        /// <summary>Коллекция корневых узлов справочника</summary>
        ICoreObjectWrapperCollection<IBaseGroupData> RootNodes { get; }
		#endregion	//Properties
    } //IBaseCatalogData
}
