/*
 * Two flag sets control property queries. The owner's GetProperties and GetOwnerProperties take
 * OwnerPropertiesOptions, and each IProperty exposes OwnerPropertyOptions as Options. Each plain
 * member is one bit, and each composite is a bitwise OR of them.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;

[Flags]
[SuppressMessage("ReSharper", "InconsistentNaming", Justification = "Наименования выбраны в соответствии с потребностями, несмотря на существующие для них аббревиатуры.")]
public enum OwnerPropertiesOptions : uint
{
    None = 0x00u,
    IgnorePropertyValues = 0x01u,
    IgnoreEvents = 0x02u,
    OwnProperties = 0x04u,
    WithValue = 0x08u,
    WithoutValue = 0x10u,
    DisplayedForSelection = 0x20u,
    SetBeforeApplying = 0x40u,
    Unique = 0x80u,
    Mandatory = 0x100u,
    Hidden = 0x200u,
    Indexable = 0x400u,
    Special = 0x800u,
    DefaultIfEmpty = 0x1000u,
    LinkedProperties = 0x2000u,
    NonLinkedProperties = 0x4000u,
    DynamicWithValue = 0x8000u,
    DynamicWithoutValue = 0x10000u,
    UsedInModelFamiliesDefault = 0x20000u,
    Public = 0x40000u,
    DynamicProperties = DynamicWithValue | DynamicWithoutValue,
    ConceptProperties = LinkedProperties | NonLinkedProperties | DynamicWithValue,
    /// <summary>
    /// Default works out to 0xE004: ConceptProperties 0xE000 plus OwnProperties 0x04. All adds
    /// DynamicWithoutValue 0x10000, giving 0x1E004, since DynamicWithValue is already set.
    /// </summary>
    Default = ConceptProperties | OwnProperties,
    All = Default | DynamicProperties,
    /// <summary>
    /// OnlyPropertySources is 0xE003: the concept property bits plus IgnorePropertyValues and
    /// IgnoreEvents, without OwnProperties.
    /// </summary>
    OnlyPropertySources = ConceptProperties | IgnorePropertyValues | IgnoreEvents,
    // Members the application server's callers use.
    OutputGroups = 0x80000u,
    InputGroups = 0x100000u,
    Inheritance = 0x200000u
}

[Flags]
[SuppressMessage("ReSharper", "InconsistentNaming", Justification = "Наименования выбраны в соответствии с потребностями, несмотря на существующие для них аббревиатуры.")]
public enum OwnerPropertyOptions
{
    None = 0,
    IgnorePropertyValues = 1 << 0,
    IgnoreEvents = 1 << 1,
    /// <summary>
    /// Default sits at bit 29 (0x20000000), far from the low bits, so DefaultNoEvents equals
    /// 0x20000002.
    /// </summary>
    Default = 1 << 29,
    DefaultNoEvents = Default | IgnoreEvents,
    // Members the application server's callers use.
    NoSubordinatedPropertiesRequired = 1 << 30,
}
