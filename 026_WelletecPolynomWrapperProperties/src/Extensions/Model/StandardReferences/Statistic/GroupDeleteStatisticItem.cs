namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.Statistic;

/// <summary>
/// Статистика удаления группы.
/// </summary>
public enum GroupDeleteStatisticItem : uint
{
    /// <summary>
    /// Будет удалено групп.
    /// </summary>
    GroupsWillBeDeleted,

    /// <summary>
    /// Будет удалено элементов.
    /// </summary>
    ElementsWillBeDeleted
}
