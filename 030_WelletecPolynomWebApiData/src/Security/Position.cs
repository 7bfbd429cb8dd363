using Welletec.Polynom.Web.Api.Data.Base;

namespace Welletec.Polynom.Web.Api.Data.Security;

/// <summary>
/// Должность
/// </summary>
public class Position : NamedObject
{
}
