#pragma warning disable 1591
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes
{
    /// <summary>
    /// Фабрика объектов моделей пакета управления областями действия.
    /// </summary>
    public interface IScopesPackageFactory : Common.Extensions.Model.IModelObjectsFactory
        , System.IDisposable
    {
        #region PropertyValueOwnersScopeBehaviors
        /// <summary>
        /// Создать поведение области действия для владельцев значений свойств.
        /// </summary>
        /// <param name="scope"> Область действия </param>
        /// <returns><see cref="IPropertyValueOwnersScopeBehavior"/></returns>
        IPropertyValueOwnersScopeBehavior CreatePropertyValueOwnersScopeBehavior(IPropertyOwnerScope scope);
        #endregion

        #region LinkScopeBehavior
        /// <summary>
        /// Create behavior of property for link.
        /// </summary>
        /// <param name="linkScope"> Link scope </param>
        /// <returns></returns>
        ILinkScopeBehavior CreateLinkScopeBehavior(ILinkScope linkScope);
        #endregion LinkScopeBehavior
    }
}
#pragma warning restore 1591
