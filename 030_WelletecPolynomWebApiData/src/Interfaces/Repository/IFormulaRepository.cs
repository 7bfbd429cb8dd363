using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Formulas;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Formula;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository
{
    /// <summary>
    /// Репозиторий работы с выч. формулами
    /// </summary>
    public interface IFormulaRepository : IBaseRepository<IFormula>
    {
        /// <summary>
        /// Запрос выч. формулы по уникальному идентификатору <see cref="string">string</see>
        /// </summary>
        /// <param name="request">Объект запроса выч. формулы по uid</param>
        /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
        /// <returns>Выч. формула <see cref="IBaseObject">IBaseObject</see></returns>
        Task<IFormula> GetByUidAsync(IGetByUidRequest request, CancellationToken cancellationToken = default);
        
        /// <summary>
        /// Запрос выч. формулы по коду типа <see cref="string">string</see>
        /// </summary>
        /// <param name="request">Объект запроса выч. формулы по коду</param>
        /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
        /// <returns>Выч. формула <see cref="IBaseObject">IBaseObject</see></returns>
        Task<IFormula> GetByCodeAsync(IGetByCodeRequest request, CancellationToken cancellationToken = default);
        
        /// <summary>
        /// Запрос выч. формулы, приписанных к объекту назначающему 
        /// <see cref="IFormula">IFormula</see>
        /// </summary>
        /// <param name="request">Объект запроса выч. формулы по id объекта назначающего</param>
        /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
        /// <returns>Выч. формулы <see cref="IFormula">IFormula</see></returns>
        Task<List<IContractAppointedFormula>> GetByFormulaAppointerAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);
        
        /// <summary>
        /// Добавить выч. формулы к объекту назначающему
        /// <see cref="IFormula">IFormula</see>
        /// </summary>
        /// <param name="request">Объект запроса сохранения выч. формул <see cref="IAddAppointedFormulaRequest">IAddAppointedFormulaRequest</see></param>
        /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
        /// <returns>Выч. формулы <see cref="IFormula">IFormula</see></returns>
        Task<List<IContractAppointedFormula>> AddToFormulaAppointerAsync(IAddAppointedFormulaRequest request, CancellationToken cancellationToken = default);
        
        /// <summary>
        /// Запрос недавних выч. формул по коду <see cref="string">string</see> или id <see cref="IBaseObject">IBaseObject</see>
        /// контейнера
        /// </summary>
        /// <param name="request">Объект запроса недавних выч. формул</param>
        /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
        /// <returns>Список недавних выч. формул <see cref="IBaseObject">IBaseObject</see></returns>
        Task<List<IFormula>> GetRecent(IIdentifierRequest request, CancellationToken cancellationToken = default);

        /// <summary>
        /// Удаление выч. формулы
        /// </summary>
        /// <param name="request">Запрос удаления</param>
        /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
        /// <returns>Ничего не возвращается</returns>
        Task DeleteAsync(IDeleteRequest request, CancellationToken cancellationToken = default);
        
        /// <summary>
        /// Вычисление формулы свойства
        /// </summary>
        /// <param name="request">Объект запроса вычисления выч. формул</param>
        /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
        /// <returns>Результат вычисления формулы</returns>
        Task<string> EvaluatePropertyAsync(IEvaluatePropertyFormulaRequest request, CancellationToken cancellationToken);
    }
}
