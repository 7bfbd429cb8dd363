/*
 * Flags selecting query shape; Count and Identifiers combine as 3.
 */
namespace Welletec.Polynom.Engine.Core.Entity.Search
{
    using System;

    [Flags]
    internal enum BuildQueryOptions
    {
        None = 0,
        Count = 1,
        Identifiers = 2
    }
}
