
namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.StringAttributes;

/// <summary>
/// Describes type behavior as an owner of a string attributes collection
/// </summary>
public interface IStringAttributeOwnerBehavior
{
    IModelCollection<IStringAttribute> StringAttributes { get; }

    IStringAttribute GetAssignedStringAttribute(string attributeName);

    void AddStringAttribute(IStringAttribute attribute);

    /// <summary>
    /// Assigns a value by attribute name through the registry; the result tells whether it
    /// succeeded.
    /// </summary>
    bool AssignStringAttribute(ICommonModelRegistry commonModelRegistry, string attributeName, string value);

    /// <summary>
    /// Проверяет, что найден уникальный атрибут
    /// </summary>
    /// <param name="commonModelRegistry"></param>
    /// <param name="attributeName">Имя атрибута</param>
    /// <param name="value">Значение атрибута</param>
    void CheckAssignedStringAttributeUnique(ICommonModelRegistry commonModelRegistry, string attributeName, string value);
}
