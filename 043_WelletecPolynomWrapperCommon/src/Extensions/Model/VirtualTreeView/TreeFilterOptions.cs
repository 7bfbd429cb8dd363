using System;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;

/// <summary>
/// Bit flags; combine fields with OR. Default searches the name only.
/// </summary>
[Flags]
public enum TreeFilterOptions
{
    None = 0,
    Name = 1 << 0,
    Description = 1 << 1,
    Code = 1 << 2,
    AbsoluteCode = 1 << 3,
    ClassIdentifier = 1 << 4,
    StartsWith = 1 << 5,
    Default = Name,
    ByIdentities = Name,
    FilterByName = Name,
    FilterByDescription = Description,
    FilterByCode = Code,
    // Names the properties wrapper's tree filters use for the same options.
    LocalCode = Code,
    AbsCode = AbsoluteCode,
    ClassId = ClassIdentifier,
    ShowMembers = Name,
}
