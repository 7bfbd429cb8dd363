namespace Welletec.Polynom.Api
{
    public interface ILinkInstance : IApiObject, IPropertyOwner, IPropertyValueOwner, IAbleToHaveId, IDeleteableApiObject
    {
        ILink SourceLink { get; }

        ILink DestinationLink { get; }

        ILinkable SourceLinkableItem { get; }

        ILinkable DestinationLinkableItem { get; }
    }
}
