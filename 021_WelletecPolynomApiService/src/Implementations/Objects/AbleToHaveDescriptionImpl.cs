/*
 * Reads the description of an object for a metadata member index: a match yields the description
 * and true, any other index yields null and false.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Objects;

using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;

internal static class AbleToHaveDescriptionImpl
{
    public static bool GetValue(IAbleToHaveDescription coreElement, byte index, out object? value)
    {
        if (Meta.IntfAbleToHaveDescription.Description.Match(index))
        {
            value = coreElement.Description;
            return true;
        }

        value = null;
        return false;
    }
}
