/*
 * Reads the icon code of an object for a metadata member index: a match yields the code and true,
 * any other index yields null and false.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Objects;

using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;

internal static class AbleToHaveIconImpl
{
    public static bool GetValue(IAbleToHaveIcon coreElement, byte index, out object? value)
    {
        if (Meta.IntfAbleToHaveIcon.IconCode.Match(index))
        {
            value = coreElement.IconCode;
            return true;
        }

        value = null;
        return false;
    }
}
