/*
 * Contract for named objects that also carry an Applicability level.
 */
using Welletec.Polynom.Web.Api.Data.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Base;

public interface IApplicableObject : INamedObject
{
    Applicability Applicability { get; set; }
}
