namespace Welletec.GARVANEX.Common;

/// <summary>
/// Атрибут для принудительной регистрации события.
/// </summary>
[AttributeUsage(AttributeTargets.Event)]
public class ComponentEventAttribute : Attribute
{
    /// <summary>
    /// Имя события, которое будет зарегистрировано.
    /// </summary>
    public string Name { get; }

    /// <summary>
    /// Создает новый экземпляр атрибута <see cref="ComponentEventAttribute"/>.
    /// </summary>
    /// <param name="name">Имя события.</param>
    public ComponentEventAttribute(string name = "")
    {
        // An empty name is allowed.
        Name = name;
    }
}
