#pragma warning disable 1591
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes
{
    /// <summary>
    /// <para lang="en">Named property owner scope interface.</para>
    /// <para lang="ru">Интерфейс именованной области действия.</para>
    /// </summary>
    public interface INamedPropertyOwnerScope : IPropertyOwnerScope
        , Common.Extensions.Model.IStoreable
    {
        /// <summary>
        /// <para lang="en">Scope name.</para>
        /// <para lang="ru">Наименование области действия.</para>
        /// </summary>
        string Name { get; }

        /// <summary>
        /// <para lang="en">Property owner scope.</para>
        /// <para lang="ru">Область действия.</para>
        /// </summary>
        IPropertyOwnerScope Scope { get; }
    }
}
#pragma warning restore 1591
