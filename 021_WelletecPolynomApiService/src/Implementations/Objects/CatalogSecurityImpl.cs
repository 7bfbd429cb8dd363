/*
 * Exposes a catalog security object to the service's index-driven model and adds two operations
 * beyond those of StructureSecurityImpl. Both operations take a security access subject and
 * forward its underlying subject, or null, to the asynchronous add or remove call. The returned
 * value is passed to ObjectManager.GetData to form the result.
 */
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal class CatalogSecurityImpl : StructureSecurityImpl, ICatalogSecurityImpl
{
    internal CatalogSecurityImpl(ObjectManager objectManager, Welletec.Polynom.Api.ICatalogSecurity fullMdmCatalogSecurity)
        : base(objectManager, Metadata.Meta.Meta.CatalogSecurity, fullMdmCatalogSecurity)
    {
        CatalogSecurity = fullMdmCatalogSecurity;
    }

    public Welletec.Polynom.Api.ICatalogSecurity CatalogSecurity { get; }

    /// <summary>
    /// Реализация методов, регламентирующих взаимодействие с объектом.
    /// </summary>
    public override bool ExecuteOperation(Operations.SyncOverAsyncOperationImpl operationImpl, byte index)
    {
        if (base.ExecuteOperation(operationImpl, index))
        {
            return true;
        }

        // Base operations take any shared index first; false reports an index that neither level
        // knows.
        if (Metadata.Meta.Meta.CatalogSecurity.RemoveRightAsyncBySubject.Match(index))
        {
            var subjectImpl = operationImpl.GetParamImpl<ISecurityAccessSubjectImpl>(0);
            subjectImpl.EnsureValidOrNull("subject");
            // A null subject parameter reaches RemoveRightAsync as null through the ?. access.
            return operationImpl.ReturnResult(ObjectManager.GetData(CatalogSecurity.RemoveRightAsync(subjectImpl?.SecurityAccessSubject)));
        }

        if (Metadata.Meta.Meta.CatalogSecurity.AddRightAsyncBySubject.Match(index))
        {
            var subjectImpl = operationImpl.GetParamImpl<ISecurityAccessSubjectImpl>(0);
            subjectImpl.EnsureValidOrNull("subject");
            return operationImpl.ReturnResult(ObjectManager.GetData(CatalogSecurity.AddRightAsync(subjectImpl?.SecurityAccessSubject)));
        }
        return false;
    }

    /// <summary>
    /// Adds no settable members, so the result is whatever the base reports.
    /// </summary>
    protected override bool SetValue(byte index, object? value)
    {
        if (base.SetValue(index, value))
        {
            return true;
        }
        return false;
    }
}
