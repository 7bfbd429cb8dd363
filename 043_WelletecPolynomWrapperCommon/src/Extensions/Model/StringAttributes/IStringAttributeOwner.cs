
namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.StringAttributes;

/// <summary>
/// Object which has just string attributes
/// </summary>
public interface IStringAttributeOwner : IModelObject
{
    /// <summary>
    /// Owner whose attributes are text only, kept in one model collection.
    /// </summary>
    IStringAttributeOwnerData Data { get; }

    IModelCollection<IStringAttribute> StringAttributes { get; }

    void AddStringAttribute(IStringAttribute attribute);
}
