using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

///<summary>
/// StatisticItem-объект. Объект статистики.
///</summary>
public class StatisticItemMeta : ApiObjectMeta
{
    public StatisticItemMeta
    (
        ObjectType objectType
    ) : base(objectType)
    {
        // Count and Message are plain attributes. Each record pairs a usage count with its error
        // message.
        Count = RegisterAttributeMeta("Count", MemberTypes.Attribute);
        Message = RegisterAttributeMeta("Message", MemberTypes.Attribute);
    }

    /// <summary>
    /// Количество применений.
    /// </summary>
    public AttributeMeta Count { get; }

    /// <summary>
    /// Сообщение об ошибке.
    /// </summary>
    public AttributeMeta Message { get; }
}
