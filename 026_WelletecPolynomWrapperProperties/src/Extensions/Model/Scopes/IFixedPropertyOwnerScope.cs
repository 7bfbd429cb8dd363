#pragma warning disable 1591
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes
{
    /// <summary>
    /// <para lang="en">Fixed property owner scope interface.</para>
    /// <para lang="ru">Интерфейс фиксированной области действия.</para>
    /// </summary>
    public interface IFixedPropertyOwnerScope : IPropertyOwnerScope
        , Common.Extensions.Model.IStoreable
    {
        /// <summary>
        /// <para lang="en">List of scope items.</para>
        /// <para lang="ru">Список элементов области действия.</para>
        /// </summary>
        System.Collections.Generic.List<IPropertyOwnerScopeItem> ScopeItems { get; }
    }
}
#pragma warning restore 1591
