using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

/// <summary>
/// StartEventDefinition-объект. <br/>
/// Описание начального события.
/// </summary>
public class StartEventDefinitionMeta : BusinessProcessItemDefinitionMeta
{
    /// <summary>
    /// This type adds no members and only forwards the object type to the business-process item
    /// definition base.
    /// </summary>
    public StartEventDefinitionMeta(
        ObjectType objectType)
            : base(objectType)
    {
    }
}
