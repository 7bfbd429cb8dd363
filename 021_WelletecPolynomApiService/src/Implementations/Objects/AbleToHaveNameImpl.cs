/*
 * Reads the name of an object for a metadata member index: a match yields the name and true, any
 * other index yields null and false.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Objects;

using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;

internal static class AbleToHaveNameImpl
{
    public static bool GetValue(IAbleToHaveName coreElement, byte index, out object? value)
    {
        if (Meta.IntfAbleToHaveName.Name.Match(index))
        {
            value = coreElement.Name;
            return true;
        }

        value = null;
        return false;
    }
}
