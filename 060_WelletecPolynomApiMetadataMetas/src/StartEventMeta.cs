using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

/// <summary>
/// StartEvent-объект. <br/>
/// Начальное событие.
/// </summary>
public class StartEventMeta : BusinessProcessItemMeta
{
    /// <summary>
    /// This type adds no members of its own. Everything comes from BusinessProcessItemMeta.
    /// </summary>
    public StartEventMeta(
        ObjectType objectType)
            : base(objectType)
    {
    }
}
