/*
 * Assortment element that adds a has-parts flag and four designation text pieces to the inherited
 * Element members.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;

namespace Welletec.Polynom.Web.Api.Data.Models.Classification;

public class AssortmentInstance : Element, IAssortmentInstance
{
    public bool HasParts { get; set; }

    public string DesignationPrefix { get; set; }

    public string DesignationUpperPart { get; set; }

    public string DesignationLowerPart { get; set; }

    public string DesignationPostfix { get; set; }

    /// <summary>
    /// Each read builds a new empty instance with every property at its default, and hides any
    /// inherited DefaultObject.
    /// </summary>
    public static new IAssortmentInstance DefaultObject => new AssortmentInstance();
}
