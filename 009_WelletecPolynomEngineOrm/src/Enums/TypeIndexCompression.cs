namespace Welletec.Polynom.Engine.Orm.Enums;

/// <summary> Сжатие индекса. </summary>
public enum TypeIndexCompression
{
    /// <summary>
    /// Compression kind applied when building an index.
    /// </summary>
    None = 0x00,
    /// <summary> Сжатие строки. </summary>
    Row = 0x01,
    /// <summary> Сжатие блока. </summary>
    Page = 0x02,
    /// <summary> No compression option in the index text: the server default applies. </summary>
    InRoot = 0x03
}
