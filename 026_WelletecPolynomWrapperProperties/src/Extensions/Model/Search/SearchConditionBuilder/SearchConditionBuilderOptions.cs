/*
 * Defines builder option flags; the only member, None, has the value 1 rather than 0.
 */
using System;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search.SearchConditionBuilder
{
    public enum SearchConditionBuilderOptions : UInt32
    {
        /// <summary>
        /// По умолчанию
        /// </summary>
        None = 1 << 0
    }
}
