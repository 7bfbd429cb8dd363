namespace Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

/// <summary>
/// An object of the storage whose access the security settings control.
/// </summary>
public interface IAccessControlObject : IIdentifiableObject
{
}
