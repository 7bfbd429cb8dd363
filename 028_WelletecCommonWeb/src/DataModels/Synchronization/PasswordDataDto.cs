/*
 * Exposes the shared password data model under the synchronization namespace, unchanged.
 */
namespace Welletec.Common.Web.DataModels.Synchronization;

/// <summary>
/// Adds no members; all properties and serialization come from the base type.
/// </summary>
public class PasswordDataDto : DataModels.PasswordDataDto
{
}
