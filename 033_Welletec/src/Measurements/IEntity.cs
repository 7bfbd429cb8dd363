namespace Welletec.Measurements
{
    /// <summary>
    /// Элемент справочника единиц измерений (природа величины или единица измерения).
    /// </summary>
    public interface IEntity
    {
        string Id { get; }

        string Name { get; }

        string Description { get; }

        AttributeCollection Attributes { get; }
    }
}
