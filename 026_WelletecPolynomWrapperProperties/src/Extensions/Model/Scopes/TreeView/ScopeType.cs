#pragma warning disable 1591
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.TreeView
{
    /// <summary>
    /// <para lang="en">Scope type.</para>
    /// <para lang="ru"> Тип области применения. </para>
    /// </summary>
    internal enum ScopeType : uint
    {
        /// <summary>
        /// <para lang="en">None.</para>
        /// <para lang="ru"> None. </para>
        /// </summary>
        None = 0x00,

        /// <summary>
        /// <para lang="en">Concept.</para>
        /// <para lang="ru"> Concept. </para>
        /// </summary>
        Concept,

        /// <summary>
        /// <para lang="en">Standard reference.</para>
        /// <para lang="ru"> Standard reference. </para>
        /// </summary>
        StandardReference,

        /// <summary>
        /// <para lang="en">Reference catalog.</para>
        /// <para lang="ru"> Reference catalog. </para>
        /// </summary>
        ReferenceCatalog,

        /// <summary>
        /// <para lang="en">Reference catalog node.</para>
        /// <para lang="ru"> Reference catalog node. </para>
        /// </summary>
        ReferenceCatalogNode,
    }
}
#pragma warning restore 1591
