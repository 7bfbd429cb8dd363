using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

/// <summary>
/// Image value metadata that adds nothing to RawPropertyValueMeta; its constructor only forwards
/// objectType.
/// </summary>
public class ImagePropertyValueMeta : RawPropertyValueMeta
{
    public ImagePropertyValueMeta(ObjectType objectType) : base(objectType)
    {
    }
}
