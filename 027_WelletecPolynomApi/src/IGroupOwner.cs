namespace Welletec.Polynom.Api
{
    public interface IGroupOwner : IApiObject
    {
        IApiReadOnlyCollection<IGroup> Groups { get; }
    }
}
