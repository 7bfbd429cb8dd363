/*
 * Property column of an all-part-sizes table: absolute code, name and its values as strings.
 */
using System.Collections.Generic;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification
{
    public interface IAllPartProperty
    {
        string AbsolutePropertyCode { get; set; }
        string Name { get; set; }
        
        List<string> Values { get; set; }
    }
}
