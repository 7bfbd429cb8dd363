/*
 * Groups comparing conditions for property values under one link definition end. The list and the
 * end are initialized non-null.
 */
namespace Welletec.Polynom.Web.Api.Data.Search;

using Base;

using System.Collections.Generic;

public class CompatibilityConditionForPropValue
{
	public IdentifiableObject LinkDefinitionEnd { get; set; } = new IdentifiableObject();
	public List<ComparingConditionForPropValue> ComparingConditions { get; set; } = [];
}
