/*
 * Kind of item a filter targets; the zero and default value is All.
 */
using System;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Enums
{
    [Flags]
    public enum FilterType
    {
        All = 0,
        Groups = 1,
        Objects = 2,
        Documents = 3,
        Viewpoints = 4,
        Links = 5
    }
}
