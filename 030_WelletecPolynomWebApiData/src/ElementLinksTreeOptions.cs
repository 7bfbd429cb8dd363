/// <summary>
/// Flag options for the element links tree. Default equals None, so no flag is set.
/// </summary>
[Flags]
public enum ElementLinksTreeOptions
{
    None = 0,

    AsListView = 1 << 0,

    Default = None
}
