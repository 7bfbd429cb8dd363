/*
 * Table of part sizes: absolute code, name and a list of property value columns.
 */
using System.Collections.Generic;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification
{
    public interface IAllPartSizesTable
    {
        string AbsoluteTableCode { get; set; }
        string Name { get; set; }
        List<IAllPartProperty> TableValues { get; set; }
    }
}
