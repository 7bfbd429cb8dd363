using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository
{
    /// <summary>
    /// Сервис данных для работы с деревом собственных значений концепции
    /// </summary>
    public interface IOwnConceptPropertySourceTreeDataService: IDataService<ITreeNode>
    {
        /// <summary>
        /// Получить дерево собственных значений концепции
        /// </summary>
        /// <param name="conceptAppointer">Назначенная концепция</param>
        /// <param name="pageNumber">Номер страницы данных</param>
        /// <param name="pageSize">Размер страницы данных</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Дерево собственных значений концепции</returns>
        Task<IPaginatedList<IConceptTreeNode>> GetOwnConceptPropertySourceTreeAsync(
            IIdentifiableObject conceptAppointer, 
            int pageNumber, 
            int pageSize, 
            CancellationToken cancellationToken = default);
    }
}
