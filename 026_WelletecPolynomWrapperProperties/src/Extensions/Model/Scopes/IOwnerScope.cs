#pragma warning disable 1591
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes
{
    /// <summary>
    /// <para lang="en">Interface of property owner scope.</para> 
    /// <para lang="ru">Интерфейс области действия владельца свойств.</para>
    /// </summary>
    public interface IOwnerScope : IPropertyOwnerScope
        , Common.Extensions.Model.IModelObject
        , Welletec.Polynom.Common.Subscriptions.IPublisher
        , Common.Extensions.Model.IAbleToDie
    {
        /// <summary>
        /// <para lang="en">Scope data</para>
        /// <para lang="ru">Данные области действия</para>
        /// </summary>
        IOwnerScopeData Data { get; }
    }
}
#pragma warning restore 1591
