using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

public class AccessControlObject : NamedObject, IAccessControlObject
{
}
