/*
 * Fixed URI strings that identify three error categories: internal, validation and API.
 */
namespace Welletec.Plm.FileArchiveService.Errors;

public static class ErrorTypes
{
    public const string InternalError = "http://filearchiveservice/error/internal";
    public const string ValidationError = "http://filearchiveservice/error/validation";
    public const string ApiError = "http://filearchiveservice/error/api";
}
