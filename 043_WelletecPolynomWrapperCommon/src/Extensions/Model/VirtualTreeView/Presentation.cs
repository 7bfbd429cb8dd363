/*
 * Holds an icon code and display text together as one value.
 */
namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView
{
    internal struct Presentation
    {
        internal int IconCode { get; set; }
        internal string DisplayValue { get; set; }
    }
}
