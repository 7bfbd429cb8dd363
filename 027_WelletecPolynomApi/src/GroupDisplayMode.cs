namespace Welletec.Polynom.Api
{
    public enum GroupDisplayMode : uint
    {
        List = 0,
        Table = 1,
        Tile = 2
    }
}
