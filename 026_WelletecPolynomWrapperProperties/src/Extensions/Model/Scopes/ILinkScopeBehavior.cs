#pragma warning disable 1591


namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes
{
    /// <summary>
    /// <para lang="en">Link scope behavior.</para>
    /// <para lang="ru">Поведение области применения свойства для связи.</para>
    /// </summary>
    public interface ILinkScopeBehavior : IPropertyValueOwnersScopeBehavior
    {
        #region Объекты связи
        /// <summary>
        /// <para lang="en">Link definition ends</para>
        /// <para lang="ru">Концы определения связи</para>
        /// </summary>
        Common.Extensions.Model.IModelCollection<Links.ILinkDefinitionEnd> LinkDefinitionEnds { get; }
        #endregion

        #region Области действия концов определения связи.
        /// <summary>
        /// <para lang="en">Scope of link definition end.</para>
        /// <para lang="ru">Область действия концов определения связи.</para>
        /// </summary>
        Common.Extensions.Model.IModelCollection<Links.ILinkDefinitionEndScope> LinkDefinitionEndScopeData { get; }
        #endregion


        #region EnsureRoleLinkDefinitionEnds
        /// <summary>
        /// <para lang="en">Get scope on LinkDefinitionEnd. Create if not exist.</para>
        /// <para lang="ru">Возвращает область действия конца определения связи. Создает, если не существует.</para>
        /// </summary>
        /// <param name="obj"> Конец определения связи </param>
        /// <returns></returns>
        Links.ILinkDefinitionEndScope EnsureRoleLinkDefinitionEnds(Links.ILinkDefinitionEnd obj);
        #endregion

        #region GetRoleLinkDefinitionEnds
        /// <summary>
        /// <para lang="en">Get scopes on LinkDefinitionEnd.</para>
        /// <para lang="ru">Возвращает область действия конца определения связи.</para>
        /// </summary>
        /// <param name="obj"> Конец определения связи </param>
        /// <returns></returns>
        Links.ILinkDefinitionEndScope GetRoleLinkDefinitionEnds(Links.ILinkDefinitionEnd obj);
        #endregion

        #region RemoveRoleLinkDefinitionEnds
        /// <summary>
        /// <para lang="en">Remove role link definition end.</para>
        /// <para lang="ru">Удаляет конец определения связи.</para>
        /// </summary>
        /// <param name="obj"> Конец определения связи </param>
        /// <returns></returns>
        bool RemoveRoleLinkDefinitionEnds(Links.ILinkDefinitionEnd obj);
        #endregion
    }
}
#pragma warning restore 1591
