/*
 * Flags for the concept classification tree; Default has no option set.
 */
using System;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.TreeView
{
    [Flags]
    public enum ConceptClassificationTreeOptions : uint
    {
        None = 0,

        ShowNameAndDescription = 1,

        Default = None
    }
}
