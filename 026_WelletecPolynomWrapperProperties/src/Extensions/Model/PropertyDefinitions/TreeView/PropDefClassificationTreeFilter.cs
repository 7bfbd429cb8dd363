/*
 * Builds the table that tells the shared tree filter which members of each node type to match for
 * each filter option, for a property-definition classification tree. Group nodes are always
 * searchable by name and description. Each property-definition data class is added only when its
 * property type is among the tree's allowed model property types, and it is then searchable by
 * name, code, absolute code and description. The table is built once in the constructor and
 * exposed through an overriding read-only property. The list of options offered to callers is
 * fixed and does not depend on the tree.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions.TreeView;

using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;

using System.Collections.Generic;

/// <summary>
/// Specializes CoreVirtualTreeFilter for PropDefClassificationTree, and all its behaviour here is
/// data: the member-name table and the fixed option list.
/// </summary>
public class PropDefClassificationTreeFilter : CoreVirtualTreeFilter
{
    /// <summary>
    /// The base constructor runs with the registry and tree before any of the body below, so the
    /// table is filled only after base construction finishes. The tree argument is read here only
    /// for its AllowedModelPropertyTypes.
    /// </summary>
    public PropDefClassificationTreeFilter(IPropertiesModelRegistry modelRegistry, PropDefClassificationTree tree)
        : base(modelRegistry, tree)
    {
        // Starts the table with the group class alone, keyed by its run-time class. Groups get
        // only Name and Description entries, so no Code or AbsoluteCode list exists for them.
        // Every member list holds the single member name produced by nameof, for example the
        // string "Name".
        SupportedTypesWithFilteringMemberNames = new Dictionary<IRunTimeClass, Dictionary<TreeFilterOptions, IList<string>>>
        {
            {
                PropDefGroupData.RunTimeClass(),
                new Dictionary<TreeFilterOptions, IList<string>>
                {
                    { TreeFilterOptions.Name, new List<string> { nameof(PropDefGroupData.Name) } },
                    { TreeFilterOptions.Description, new List<string> { nameof(PropDefGroupData.Description) } },
                }
            },
        };

        // Each following block repeats one pattern: test one PropertyDefinitionType and, if it is
        // allowed, register the matching data class with four single-name lists. Add is used
        // rather than the indexer, so two blocks yielding the same run-time class key would throw
        // ArgumentException. For a tree allowing only Boolean and String, the table ends with
        // three keys: group, Boolean and String. With all eighteen types allowed it ends with
        // nineteen.
        if (tree.AllowedModelPropertyTypes.Contains(PropertyDefinitionType.Binary))
        {
            SupportedTypesWithFilteringMemberNames.Add(
                BinaryPropertyDefinitionData.RunTimeClass(),
                new Dictionary<TreeFilterOptions, IList<string>>
                {
                    { TreeFilterOptions.Name, new List<string> { nameof(BinaryPropertyDefinitionData.Name) } },
                    { TreeFilterOptions.Code, new List<string> { nameof(BinaryPropertyDefinitionData.Code) } },
                    { TreeFilterOptions.AbsoluteCode, new List<string> { nameof(BinaryPropertyDefinitionData.AbsoluteCode) } },
                    { TreeFilterOptions.Description, new List<string> { nameof(BinaryPropertyDefinitionData.Description) } },
                });
        }

        // Boolean definitions get the same four options as binary ones, so they are searchable by
        // code and absolute code as well as by name and description.
        if (tree.AllowedModelPropertyTypes.Contains(PropertyDefinitionType.Boolean))
        {
            SupportedTypesWithFilteringMemberNames.Add(
                BooleanPropertyDefinitionData.RunTimeClass(),
                new Dictionary<TreeFilterOptions, IList<string>>
                {
                    { TreeFilterOptions.Name, new List<string> { nameof(BooleanPropertyDefinitionData.Name) } },
                    { TreeFilterOptions.Code, new List<string> { nameof(BooleanPropertyDefinitionData.Code) } },
                    { TreeFilterOptions.AbsoluteCode, new List<string> { nameof(BooleanPropertyDefinitionData.AbsoluteCode) } },
                    { TreeFilterOptions.Description, new List<string> { nameof(BooleanPropertyDefinitionData.Description) } },
                });
        }

        // When the tree disallows Color, no entry for the color data class is added, so this table
        // gives color nodes no members to match.
        if (tree.AllowedModelPropertyTypes.Contains(PropertyDefinitionType.Color))
        {
            SupportedTypesWithFilteringMemberNames.Add(
                ColorPropertyDefinitionData.RunTimeClass(),
                new Dictionary<TreeFilterOptions, IList<string>>
                {
                    { TreeFilterOptions.Name, new List<string> { nameof(ColorPropertyDefinitionData.Name) } },
                    { TreeFilterOptions.Code, new List<string> { nameof(ColorPropertyDefinitionData.Code) } },
                    { TreeFilterOptions.AbsoluteCode, new List<string> { nameof(ColorPropertyDefinitionData.AbsoluteCode) } },
                    { TreeFilterOptions.Description, new List<string> { nameof(ColorPropertyDefinitionData.Description) } },
                });
        }

        // The strings come from nameof on DateTimePropertyDefinitionData, so renaming its Name,
        // Code, AbsoluteCode or Description property updates them at compile time.
        if (tree.AllowedModelPropertyTypes.Contains(PropertyDefinitionType.DateTime))
        {
            SupportedTypesWithFilteringMemberNames.Add(
                DateTimePropertyDefinitionData.RunTimeClass(),
                new Dictionary<TreeFilterOptions, IList<string>>
                {
                    { TreeFilterOptions.Name, new List<string> { nameof(DateTimePropertyDefinitionData.Name) } },
                    { TreeFilterOptions.Code, new List<string> { nameof(DateTimePropertyDefinitionData.Code) } },
                    { TreeFilterOptions.AbsoluteCode, new List<string> { nameof(DateTimePropertyDefinitionData.AbsoluteCode) } },
                    { TreeFilterOptions.Description, new List<string> { nameof(DateTimePropertyDefinitionData.Description) } },
                });
        }

        // Double type, registered under the same four options, each pointing at the identically
        // named member of the double data class.
        if (tree.AllowedModelPropertyTypes.Contains(PropertyDefinitionType.Double))
        {
            SupportedTypesWithFilteringMemberNames.Add(
                DoublePropertyDefinitionData.RunTimeClass(),
                new Dictionary<TreeFilterOptions, IList<string>>
                {
                    { TreeFilterOptions.Name, new List<string> { nameof(DoublePropertyDefinitionData.Name) } },
                    { TreeFilterOptions.Code, new List<string> { nameof(DoublePropertyDefinitionData.Code) } },
                    { TreeFilterOptions.AbsoluteCode, new List<string> { nameof(DoublePropertyDefinitionData.AbsoluteCode) } },
                    { TreeFilterOptions.Description, new List<string> { nameof(DoublePropertyDefinitionData.Description) } },
                });
        }

        // Enum is the plain enum type. The EnumBool, EnumDouble, EnumInt and EnumString values
        // further down are separate enum values, each checked and registered on its own, so
        // allowing Enum does not register them.
        if (tree.AllowedModelPropertyTypes.Contains(PropertyDefinitionType.Enum))
        {
            SupportedTypesWithFilteringMemberNames.Add(
                EnumPropertyDefinitionData.RunTimeClass(),
                new Dictionary<TreeFilterOptions, IList<string>>
                {
                    { TreeFilterOptions.Name, new List<string> { nameof(EnumPropertyDefinitionData.Name) } },
                    { TreeFilterOptions.Code, new List<string> { nameof(EnumPropertyDefinitionData.Code) } },
                    { TreeFilterOptions.AbsoluteCode, new List<string> { nameof(EnumPropertyDefinitionData.AbsoluteCode) } },
                    { TreeFilterOptions.Description, new List<string> { nameof(EnumPropertyDefinitionData.Description) } },
                });
        }

        // Guid type. The check uses Contains on the allowed types, so the order of that collection
        // has no effect on which entries are added.
        if (tree.AllowedModelPropertyTypes.Contains(PropertyDefinitionType.Guid))
        {
            SupportedTypesWithFilteringMemberNames.Add(
                GuidPropertyDefinitionData.RunTimeClass(),
                new Dictionary<TreeFilterOptions, IList<string>>
                {
                    { TreeFilterOptions.Name, new List<string> { nameof(GuidPropertyDefinitionData.Name) } },
                    { TreeFilterOptions.Code, new List<string> { nameof(GuidPropertyDefinitionData.Code) } },
                    { TreeFilterOptions.AbsoluteCode, new List<string> { nameof(GuidPropertyDefinitionData.AbsoluteCode) } },
                    { TreeFilterOptions.Description, new List<string> { nameof(GuidPropertyDefinitionData.Description) } },
                });
        }

        // Image type, handled exactly like the others: one key for its run-time class, four option
        // lists.
        if (tree.AllowedModelPropertyTypes.Contains(PropertyDefinitionType.Image))
        {
            SupportedTypesWithFilteringMemberNames.Add(
                ImagePropertyDefinitionData.RunTimeClass(),
                new Dictionary<TreeFilterOptions, IList<string>>
                {
                    { TreeFilterOptions.Name, new List<string> { nameof(ImagePropertyDefinitionData.Name) } },
                    { TreeFilterOptions.Code, new List<string> { nameof(ImagePropertyDefinitionData.Code) } },
                    { TreeFilterOptions.AbsoluteCode, new List<string> { nameof(ImagePropertyDefinitionData.AbsoluteCode) } },
                    { TreeFilterOptions.Description, new List<string> { nameof(ImagePropertyDefinitionData.Description) } },
                });
        }

        // Integer type. If it is disallowed, the Integer data class gets no entry and none of its
        // four members is listed.
        if (tree.AllowedModelPropertyTypes.Contains(PropertyDefinitionType.Integer))
        {
            SupportedTypesWithFilteringMemberNames.Add(
                IntegerPropertyDefinitionData.RunTimeClass(),
                new Dictionary<TreeFilterOptions, IList<string>>
                {
                    { TreeFilterOptions.Name, new List<string> { nameof(IntegerPropertyDefinitionData.Name) } },
                    { TreeFilterOptions.Code, new List<string> { nameof(IntegerPropertyDefinitionData.Code) } },
                    { TreeFilterOptions.AbsoluteCode, new List<string> { nameof(IntegerPropertyDefinitionData.AbsoluteCode) } },
                    { TreeFilterOptions.Description, new List<string> { nameof(IntegerPropertyDefinitionData.Description) } },
                });
        }

        // The Optical enum value maps to the OpticPropertyDefinitionData class. The enum value and
        // the class name differ, so search for both when tracing this type.
        if (tree.AllowedModelPropertyTypes.Contains(PropertyDefinitionType.Optical))
        {
            SupportedTypesWithFilteringMemberNames.Add(
                OpticPropertyDefinitionData.RunTimeClass(),
                new Dictionary<TreeFilterOptions, IList<string>>
                {
                    { TreeFilterOptions.Name, new List<string> { nameof(OpticPropertyDefinitionData.Name) } },
                    { TreeFilterOptions.Code, new List<string> { nameof(OpticPropertyDefinitionData.Code) } },
                    { TreeFilterOptions.AbsoluteCode, new List<string> { nameof(OpticPropertyDefinitionData.AbsoluteCode) } },
                    { TreeFilterOptions.Description, new List<string> { nameof(OpticPropertyDefinitionData.Description) } },
                });
        }

        // Set type, registered with the usual four single-member lists.
        if (tree.AllowedModelPropertyTypes.Contains(PropertyDefinitionType.Set))
        {
            SupportedTypesWithFilteringMemberNames.Add(
                SetPropertyDefinitionData.RunTimeClass(),
                new Dictionary<TreeFilterOptions, IList<string>>
                {
                    { TreeFilterOptions.Name, new List<string> { nameof(SetPropertyDefinitionData.Name) } },
                    { TreeFilterOptions.Code, new List<string> { nameof(SetPropertyDefinitionData.Code) } },
                    { TreeFilterOptions.AbsoluteCode, new List<string> { nameof(SetPropertyDefinitionData.AbsoluteCode) } },
                    { TreeFilterOptions.Description, new List<string> { nameof(SetPropertyDefinitionData.Description) } },
                });
        }

        // Rtf type. Its Description member is listed like every other type's, alongside its name
        // and codes.
        if (tree.AllowedModelPropertyTypes.Contains(PropertyDefinitionType.Rtf))
        {
            SupportedTypesWithFilteringMemberNames.Add(
                RtfPropertyDefinitionData.RunTimeClass(),
                new Dictionary<TreeFilterOptions, IList<string>>
                {
                    { TreeFilterOptions.Name, new List<string> { nameof(RtfPropertyDefinitionData.Name) } },
                    { TreeFilterOptions.Code, new List<string> { nameof(RtfPropertyDefinitionData.Code) } },
                    { TreeFilterOptions.AbsoluteCode, new List<string> { nameof(RtfPropertyDefinitionData.AbsoluteCode) } },
                    { TreeFilterOptions.Description, new List<string> { nameof(RtfPropertyDefinitionData.Description) } },
                });
        }

        // EnumBool has its own data class and its own check, independent of the plain Enum block
        // above.
        if (tree.AllowedModelPropertyTypes.Contains(PropertyDefinitionType.EnumBool))
        {
            SupportedTypesWithFilteringMemberNames.Add(
                EnumBoolPropertyDefinitionData.RunTimeClass(),
                new Dictionary<TreeFilterOptions, IList<string>>
                {
                    { TreeFilterOptions.Name, new List<string> { nameof(EnumBoolPropertyDefinitionData.Name) } },
                    { TreeFilterOptions.Code, new List<string> { nameof(EnumBoolPropertyDefinitionData.Code) } },
                    { TreeFilterOptions.AbsoluteCode, new List<string> { nameof(EnumBoolPropertyDefinitionData.AbsoluteCode) } },
                    { TreeFilterOptions.Description, new List<string> { nameof(EnumBoolPropertyDefinitionData.Description) } },
                });
        }

        // EnumDouble type, again with its own data class key and four option lists.
        if (tree.AllowedModelPropertyTypes.Contains(PropertyDefinitionType.EnumDouble))
        {
            SupportedTypesWithFilteringMemberNames.Add(
                EnumDoublePropertyDefinitionData.RunTimeClass(),
                new Dictionary<TreeFilterOptions, IList<string>>
                {
                    { TreeFilterOptions.Name, new List<string> { nameof(EnumDoublePropertyDefinitionData.Name) } },
                    { TreeFilterOptions.Code, new List<string> { nameof(EnumDoublePropertyDefinitionData.Code) } },
                    { TreeFilterOptions.AbsoluteCode, new List<string> { nameof(EnumDoublePropertyDefinitionData.AbsoluteCode) } },
                    { TreeFilterOptions.Description, new List<string> { nameof(EnumDoublePropertyDefinitionData.Description) } },
                });
        }

        // EnumInt type, checked separately from the other enum variants.
        if (tree.AllowedModelPropertyTypes.Contains(PropertyDefinitionType.EnumInt))
        {
            SupportedTypesWithFilteringMemberNames.Add(
                EnumIntPropertyDefinitionData.RunTimeClass(),
                new Dictionary<TreeFilterOptions, IList<string>>
                {
                    { TreeFilterOptions.Name, new List<string> { nameof(EnumIntPropertyDefinitionData.Name) } },
                    { TreeFilterOptions.Code, new List<string> { nameof(EnumIntPropertyDefinitionData.Code) } },
                    { TreeFilterOptions.AbsoluteCode, new List<string> { nameof(EnumIntPropertyDefinitionData.AbsoluteCode) } },
                    { TreeFilterOptions.Description, new List<string> { nameof(EnumIntPropertyDefinitionData.Description) } },
                });
        }

        // EnumString type, the last of the four enum variants.
        if (tree.AllowedModelPropertyTypes.Contains(PropertyDefinitionType.EnumString))
        {
            SupportedTypesWithFilteringMemberNames.Add(
                EnumStringPropertyDefinitionData.RunTimeClass(),
                new Dictionary<TreeFilterOptions, IList<string>>
                {
                    { TreeFilterOptions.Name, new List<string> { nameof(EnumStringPropertyDefinitionData.Name) } },
                    { TreeFilterOptions.Code, new List<string> { nameof(EnumStringPropertyDefinitionData.Code) } },
                    { TreeFilterOptions.AbsoluteCode, new List<string> { nameof(EnumStringPropertyDefinitionData.AbsoluteCode) } },
                    { TreeFilterOptions.Description, new List<string> { nameof(EnumStringPropertyDefinitionData.Description) } },
                });
        }

        // String type. Its data class is distinct from EnumStringPropertyDefinitionData, so each
        // is registered only by its own check.
        if (tree.AllowedModelPropertyTypes.Contains(PropertyDefinitionType.String))
        {
            SupportedTypesWithFilteringMemberNames.Add(
                StringPropertyDefinitionData.RunTimeClass(),
                new Dictionary<TreeFilterOptions, IList<string>>
                {
                    { TreeFilterOptions.Name, new List<string> { nameof(StringPropertyDefinitionData.Name) } },
                    { TreeFilterOptions.Code, new List<string> { nameof(StringPropertyDefinitionData.Code) } },
                    { TreeFilterOptions.AbsoluteCode, new List<string> { nameof(StringPropertyDefinitionData.AbsoluteCode) } },
                    { TreeFilterOptions.Description, new List<string> { nameof(StringPropertyDefinitionData.Description) } },
                });
        }

        // Table type, the last of the eighteen property-type checks.
        if (tree.AllowedModelPropertyTypes.Contains(PropertyDefinitionType.Table))
        {
            SupportedTypesWithFilteringMemberNames.Add(
                TablePropertyDefinitionData.RunTimeClass(),
                new Dictionary<TreeFilterOptions, IList<string>>
                {
                    { TreeFilterOptions.Name, new List<string> { nameof(TablePropertyDefinitionData.Name) } },
                    { TreeFilterOptions.Code, new List<string> { nameof(TablePropertyDefinitionData.Code) } },
                    { TreeFilterOptions.AbsoluteCode, new List<string> { nameof(TablePropertyDefinitionData.AbsoluteCode) } },
                    { TreeFilterOptions.Description, new List<string> { nameof(TablePropertyDefinitionData.Description) } },
                });
        }
    }

    /// <summary>
    /// Get-only, so it can be assigned only in this class's constructor. The dictionary itself
    /// stays mutable, which lets the constructor Add entries after the initial assignment.
    /// </summary>
    public override Dictionary<IRunTimeClass, Dictionary<TreeFilterOptions, IList<string>>> SupportedTypesWithFilteringMemberNames { get; }

    /// <summary>
    /// Returns a new list on each call, in the fixed order Name, Description, Code, AbsoluteCode,
    /// whichever property types the tree allows. Code and AbsoluteCode are offered even though
    /// group nodes have no lists for them.
    /// </summary>
    public override IReadOnlyList<TreeFilterOptions> GetAvailableTreeFilterOptions()
    {
        return new List<TreeFilterOptions>
        {
            TreeFilterOptions.Name,
            TreeFilterOptions.Description,
            TreeFilterOptions.Code,
            TreeFilterOptions.AbsoluteCode,
        };
    }
}
