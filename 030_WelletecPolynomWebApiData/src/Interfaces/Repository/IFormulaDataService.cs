/*
 * Declares formula access by uid or by code. It also covers formulas attached to a formula
 * appointer, recently used formulas, deletion, and evaluation of a property formula to a string.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Formulas;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Formula;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

public interface IFormulaDataService : IBaseDataService<IFormula>
{
  Task<IFormula> GetByUidAsync(IGetByUidRequest request, CancellationToken cancellationToken = default);

  Task<IFormula> GetByCodeAsync(IGetByCodeRequest request, CancellationToken cancellationToken = default);

  Task<List<IContractAppointedFormula>> GetByFormulaAppointerAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);

  /// <summary>
  /// Returns a list of IContractAppointedFormula, the same type GetByFormulaAppointerAsync reads.
  /// </summary>
  Task<List<IContractAppointedFormula>> AddToFormulaAppointerAsync(IAddAppointedFormulaRequest request, CancellationToken cancellationToken = default);

  Task<List<IFormula>> GetRecent(IIdentifierRequest request, CancellationToken cancellationToken = default);

  /// <summary>
  /// GetRecent above returns full IFormula objects as a plain list, while this returns a paged list
  /// of named objects only.
  /// </summary>
  Task<IPaginatedList<INamedObject>> GetRecentListAsync(IGetRecentPaginatedRequest request, CancellationToken cancellationToken = default);

  Task DeleteAsync(IDeleteRequest request, CancellationToken cancellationToken = default);

  /// <summary>
  /// The only member of this interface whose cancellation token has no default. The evaluation
  /// result comes back as a string.
  /// </summary>
  Task<string> EvaluatePropertyAsync(IEvaluatePropertyFormulaRequest request, CancellationToken cancellationToken);
}
