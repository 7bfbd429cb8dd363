/*
 * Defines a named, coded comparison between a source end and a destination end, with an integer
 * operation, integer options and a mandatory flag. Both ends start as new instances, so they are
 * not null unless replaced.
 */
#region using

using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;

#endregion

namespace Welletec.Polynom.Web.Api.Data.Definition;

public class ComparingConditionDefinition : NamedObject, IHaveCode
{
    public string Code { get; set; } = null!;

    public int Operation { get; set; }

    public ComparingConditionDefinitionEnd Source { get; set; } = new();

    public ComparingConditionDefinitionEnd Destination { get; set; } = new();

    public int Options { get; set; }

    public bool IsMandatory { get; set; }
}
