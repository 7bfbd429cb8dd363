#pragma warning disable 1591
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.TreeView
{
    /// <summary>
    /// <para lang="en"> Options for getting the scopes tree. </para>
    /// <para lang="ru"> Опции получения для дерева областей действия. </para>
    /// </summary>
    [System.Flags]
    public enum ScopesTreeViewOptions : uint
    {
        /// <summary>
        /// <para lang="en"> Do not fetch any optional data. </para>
        /// <para lang="ru"> Не извлекать никакие из опциональных данных. </para>
        /// </summary>
        None                                          = 0x0000,

        /// <summary>
        /// <para lang="en"> Get catalogs. </para>
        /// <para lang="ru"> Получать список классификаторов. </para>
        /// </summary>
        Catalogs                                      = 0x0001,

        /// <summary>
        /// <para lang="en"> Get catalog nodes. </para>
        /// <para lang="ru"> Получать список подгрупп классификаторов. </para>
        /// </summary>
        CatalogNodes                                  = 0x0002,

        /// <summary>
        /// <para lang="en"> Get scope members. </para>
        /// <para lang="ru"> Получать элементы областей действия. </para> 
        /// </summary>
        ScopeMembers =                                  0x0004,

        /// <summary>
        /// <para lang="en"> Default: catalogs and scope members. </para>
        /// <para lang="ru"> По умолчанию: классификаторы и элементы областей действия. </para>
        /// </summary>
        Default = Catalogs | ScopeMembers,
    }
}
#pragma warning restore 1591
