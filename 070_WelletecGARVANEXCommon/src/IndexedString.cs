namespace Welletec.GARVANEX.Common;

public class IndexedString
{
    public IndexedString()
    {
    }
    /// <summary>
    /// No index range is checked here.
    /// </summary>
    public int Index { get; set; } //Индекс в каком-то массиве
    public string Value { get; set; } //Значение для какого-то параметра
}
