/*
 * Word-matching kinds for full-text search. Match's value 5 equals StartWith | EndWith, without
 * Contains.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.FullText
{
    using System;

    [Flags]
    public enum FtsWordKind : byte
    {
        None = 0,

        StartWith = 1,

        Contains = 2,

        EndWith = 4,

        Match = 5
    }
}
