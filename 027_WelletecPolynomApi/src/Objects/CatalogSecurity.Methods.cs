/*
 * Handles rights on a catalog: adding or removing a right for an access subject goes to
 * ProxyClient.Execute, each with its own Meta.CatalogSecurity method descriptor.
 */
namespace Welletec.Polynom.Api.Objects
{
  using Welletec.Polynom.Api.Metadata.Metas;
  using Welletec.Polynom.Api.Metadata.Meta;

  internal class CatalogSecurity : StructureSecurity, ICatalogSecurity
  {
    public CatalogSecurity(ApiObjectMeta apiObjectMeta, int objectId)
      : base(apiObjectMeta, objectId)
    {
    }

    /// <summary>
    /// Neither method does anything locally, and the subject is not checked here; the caller gets
    /// whatever operation object the proxy call returns.
    /// </summary>
    public IAsyncOperation RemoveRightAsync(ISecurityAccessSubject subject)
    {
      return ProxyClient
        .Execute<IAsyncOperation, ICatalogSecurity>(this, Meta.CatalogSecurity.RemoveRightAsyncBySubject, subject);
    }

    public IAsyncOperation<IStructureRight> AddRightAsync(ISecurityAccessSubject subject)
    {
      return ProxyClient
        .Execute<IAsyncOperation<IStructureRight>, ICatalogSecurity>(this, Meta.CatalogSecurity.AddRightAsyncBySubject, subject);
    }
  }
}
