namespace Welletec.Polynom.Web.Administrator.Core.Interfaces;

/// <summary>
/// A request handler of the administrator API: controllers resolve handlers by this mark.
/// </summary>
public interface IRequestHandler
{
}
