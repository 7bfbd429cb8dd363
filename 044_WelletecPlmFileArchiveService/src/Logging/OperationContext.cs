/*
 * Identifies a request by a session string and a numeric operation id, with a placeholder instance
 * for when there is none.
 */
namespace Welletec.Plm.FileArchiveService.Logging;

public record OperationContext(string SessionId, int OperationId)
{
    public static readonly OperationContext Null = new(SessionId: "None", OperationId: 0);
}
