/*
 * The outcome of comparing two tree element lists, by how they differ.
 */
namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;

internal enum TreeElementListCompareResult : uint
{
    Equal,
    OrderChanged,
    DifferentItems,
}
