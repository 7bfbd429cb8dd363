#pragma warning disable 1591
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes
{
    /// <summary>
    /// <para lang="en">Union property owner scope interface.</para>
    /// <para lang="ru">Интерфейс объединения области действия.</para>
    /// </summary>
    public interface IUnionPropertyOwnerScope : IPropertyOwnerScope
        , Common.Extensions.Model.IStoreable
    {
        /// <summary>
        /// Области действия, задействованные в объединении.
        /// </summary>
        System.Collections.Generic.ISet<IPropertyOwnerScope> Scopes { get; }
    }
}
#pragma warning restore 1591
