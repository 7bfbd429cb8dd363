#pragma warning disable 1591
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.TreeView
{
    /// <summary>
    /// <para lang="en"> The type of scopes tree for which the tree is returned. </para>
    /// <para lang="ru"> Тип дерева областей действия, для которого возвращается дерево. </para>
    /// </summary>
    public enum ScopesTreeViewKind : uint
    {
        /// <summary>
        /// <para lang="en">Managed scopes.</para>
        /// <para lang="ru"> Ручная организация. </para>
        /// </summary>
        ManagedScopes = 0x000,

        /// <summary>
        /// <para lang="en">Concepts tree.</para>
        /// <para lang="ru"> Дерево концепций. </para>
        /// </summary>
        Concepts = 0x001,

        /// <summary>
        /// <para lang="en">Reference catalogs tree.</para>
        /// <para lang="ru"> Дерево справочников. </para>
        /// </summary>
        References = 0x002,

        /// <summary>
        /// <para lang="en">Named scopes tree.</para>
        /// <para lang="ru"> Дерево именованных областей действия. </para>
        /// </summary>
        NamedScopes = 0x003
    }
}
#pragma warning restore 1591
