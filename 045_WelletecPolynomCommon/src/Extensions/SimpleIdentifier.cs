/*
 * Immutable pair of a type id and an object id within that type.
 */
namespace Welletec.Polynom.Common.Extensions;

public struct SimpleIdentifier
{
    public SimpleIdentifier(short typeId, int id)
    {
        TypeId = typeId;
        Id = id;
    }

    public short TypeId { get; }

    public int Id { get; }
}
