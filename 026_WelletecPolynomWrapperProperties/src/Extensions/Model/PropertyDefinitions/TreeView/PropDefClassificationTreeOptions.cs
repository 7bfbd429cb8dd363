/*
 * A flags set with a single option that turns on table property definition columns.
 */
#pragma warning disable 1591

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions.TreeView
{
    [System.Flags]
    public enum PropDefClassificationTreeOptions : uint
    {
        None                                          = 0x0000,
        ShowTablePropertyDefinitionColumns            = 0x0001,

        /// <summary>
        /// Default equals None (0), so those columns stay off unless a caller asks for them.
        /// </summary>
        Default = None
    }
}
#pragma warning restore 1591
