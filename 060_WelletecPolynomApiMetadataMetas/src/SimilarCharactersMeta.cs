using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

///<summary>
/// SimilarCharacters-объект. Описывает одну запись таблицы похожих символов.
///</summary>
public class SimilarCharactersMeta : ApiObjectMeta
{
    public SimilarCharactersMeta
    (
        ObjectType objectType
    ) : base(objectType)
    {
        // Each record maps exactly one source symbol to one similar symbol. A symbol with several
        // look-alikes needs several records.
        SourceSymbol = RegisterAttributeMeta("SourceSymbol", MemberTypes.Attribute);
        SimilarSymbol = RegisterAttributeMeta("SimilarSymbol", MemberTypes.Attribute);
    }

    /// <summary>
    /// Исходный символ.
    /// </summary>
    public AttributeMeta SourceSymbol { get; }

    /// <summary>
    /// Похожий символ.
    /// </summary>
    public AttributeMeta SimilarSymbol { get; }
}
