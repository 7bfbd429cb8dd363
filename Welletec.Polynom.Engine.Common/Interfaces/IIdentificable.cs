namespace Welletec.Polynom.Engine.Common.Interfaces
{
    /// <summary>
    /// Something identified by a short type id and an object id (see CoreObjectIdentifier).
    /// </summary>
    public interface IIdentificable
    {
        short TypeId { get; }

        int ObjectId { get; }
    }
}
