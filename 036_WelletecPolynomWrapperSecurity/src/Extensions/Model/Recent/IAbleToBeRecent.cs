/*
 * A nameable object that can appear in the user options' Recent list.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model.Recent;

public interface IAbleToBeRecent : IAbleToHaveName
{
    IAbleToBeRecentData Data { get; }
}
