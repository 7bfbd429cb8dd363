#pragma warning disable 1591
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes
{
    /// <summary>
    /// <para lang="en"> Linked with options</para>
    /// <para lang="ru"> Опции связанности области действия </para>
    /// </summary>
    public enum LinkedWithOptions : uint
    {
        /// <summary>
        /// <para lang="en"> Any </para>
        /// <para lang="ru"> Любой </para>
        /// </summary>
        Any = 0x000,

        /// <summary>
        /// <para lang="en"> All </para>
        /// <para lang="ru"> Все </para>
        /// </summary>
        All = 0x001,
        // Members the application server's callers use.
        None = 0x002,
        WithNested = 0x004
    }
}
#pragma warning restore 1591
