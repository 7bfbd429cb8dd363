/*
 * Holds the name and the parameter set that describe one log scope.
 */
using Welletec.Plm.Common.Log;

namespace Welletec.Plm.FileArchiveService.Logging;

public record EnterScopeEventState(string Name, ScopeParameters Parameters);
