/*
 * Contract for a saved condition whose name can be read and changed, backed by a data object.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model.Conditions;


public interface IStoredConditionFromSecurity : IAbleToHaveName, IAbleToHaveChangeableName
{
    IStoredConditionFromSecurityData Data { get; }
}
