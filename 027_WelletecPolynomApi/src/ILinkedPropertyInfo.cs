namespace Welletec.Polynom.Api
{
    public interface ILinkedPropertyInfo : IApiObject
    {
        ILinkable LinkableItem { get; set; }
    }
}
