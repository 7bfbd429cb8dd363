#pragma warning disable 1591


namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes
{
    /// <summary>
    /// <para lang="en">Interface of link instance scope.</para>
    /// <para lang="ru">Интерфейс области действия связи.</para>
    /// </summary>
    public interface ILinkScope : IOwnerScope
        , Common.Extensions.Model.IAbleToHaveId
    {
        #region ScopeData 1:1

        /// <summary>
        /// <para lang="en">Scope data</para>
        /// <para lang="ru">Данные области действия</para>
        /// </summary>
        IScopeData Data { get; }
        #endregion ScopeData 1:1

        #region LinkDefinitionEnds 0:m

        /// <summary>
        /// <para lang="en">Link definition ends</para>
        /// <para lang="ru">Концы определения связи</para>
        /// </summary>
        Common.Extensions.Model.IModelCollection<Links.ILinkDefinitionEnd> LinkDefinitionEnds { get; }
        #endregion LinkDefinitionEnds 0:m

        #region LinkDefinitionEndScopeData 1:m

        /// <summary>
        /// <para lang="en">Scope of link definition end</para>
        /// <para lang="ru">Область действия концов определения связи</para>
        /// </summary>
        Common.Extensions.Model.IModelCollection<Links.ILinkDefinitionEndScope> LinkDefinitionEndScopeData { get; }
        #endregion LinkDefinitionEndScopeData 1:m

        /// <summary>
        /// <para lang="en">Contains concept.</para> 
        /// <para lang="ru">Содержит концепцию.</para> 
        /// </summary>
        /// <param name="concept"> Концепция </param>
        /// <returns></returns>
        bool Contains(Concepts.IConcept concept);

        #region EnsureRoleLinkDefinitionEnds

        /// <summary>
        /// <para lang="en">Get scope on LinkDefinitionEnd. Create if not exist.</para> 
        /// <para lang="ru">Возвращает область действия конца определения связи. Создает, если не существует.</para> 
        /// </summary>
        /// <param name="obj"> Конец определения связи </param>
        /// <returns></returns>
        Links.ILinkDefinitionEndScope EnsureRoleLinkDefinitionEnds(Links.ILinkDefinitionEnd obj);
        #endregion EnsureRoleLinkDefinitionEnds

        #region GetRoleLinkDefinitionEnds

        /// <summary>
        /// <para lang="en">Get scopes on LinkDefinitionEnd.</para> 
        /// <para lang="ru">Возвращает область действия конца определения связи.</para> 
        /// </summary>
        /// <param name="obj"> Конец определения связи </param>
        /// <returns></returns>
        Links.ILinkDefinitionEndScope GetRoleLinkDefinitionEnds(Links.ILinkDefinitionEnd obj);
        #endregion GetRoleLinkDefinitionEnds

        #region RemoveRoleLinkDefinitionEnds
        /// <summary>
        /// <para lang="en">Remove role link definition end.</para>
        /// <para lang="ru">Удаляет конец определения связи.</para>
        /// </summary>
        /// <param name="obj"> Конец определения связи </param>
        /// <returns></returns>
        bool RemoveRoleLinkDefinitionEnds(Links.ILinkDefinitionEnd obj);
        #endregion RemoveRoleLinkDefinitionEnds
    }
}
#pragma warning restore 1591
