using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

/// <summary>
/// Interface metadata for five input-related attributes, all registered in the parameterless
/// constructor with the same flags: MemberTypes.Attribute combined with MemberTypes.Undefined by
/// bitwise OR.
/// </summary>
public class IntfBusinessProcessItemDefinitionWithInputCommandMeta : InterfaceMeta, IInterfaceMeta
{
    public IntfBusinessProcessItemDefinitionWithInputCommandMeta()
    {
        // Each registration pairs a string with the property of the identical name, so a rename
        // has to change both the string and the property to keep them the same.
        InputStatusValue = RegisterAttributeMeta("InputStatusValue", MemberTypes.Attribute | MemberTypes.Undefined);
        InputCommandName = RegisterAttributeMeta("InputCommandName", MemberTypes.Attribute | MemberTypes.Undefined);
        InputCommandIconCode = RegisterAttributeMeta("InputCommandIconCode", MemberTypes.Attribute | MemberTypes.Undefined);
        InputEventHeaderFoundation = RegisterAttributeMeta("InputEventHeaderFoundation", MemberTypes.Attribute | MemberTypes.Undefined);
        InputNotificationHeader = RegisterAttributeMeta("InputNotificationHeader", MemberTypes.Attribute | MemberTypes.Undefined);
    }

    public AttributeMeta InputStatusValue { get; }

    public AttributeMeta InputCommandName { get; }

    public AttributeMeta InputCommandIconCode { get; }

    public AttributeMeta InputEventHeaderFoundation { get; }

    public AttributeMeta InputNotificationHeader { get; }
}
