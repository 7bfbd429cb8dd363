namespace Welletec.Polynom.Api
{
    [Flags]
    public enum ElementLinksTreeOptions
    {
        None = 0,
        AsListView = 1,
        Default = None
    }
}
