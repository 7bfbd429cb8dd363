namespace Welletec.Polynom.Api
{
    /// <summary>
    /// An entity held by the application server and reached through a session.
    /// </summary>
    public interface IApiEntity
    {
        int ObjectId { get; }

        ObjectType ObjectType { get; }

        ApiObjectIdentifier Identifier { get; }

        bool IsValid();
    }
}
