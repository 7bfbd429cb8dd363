using System.Collections.Concurrent;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Objects;

namespace Welletec.Polynom.Api.Objects;

/// <summary>
/// This class adds no members of its own. Every member comes from ComparingCondition, and the
/// distinct type exists so that element conditions can be told apart from property-value
/// conditions.
/// </summary>
internal class ComparingConditionForElement : ComparingCondition, IComparingConditionForElement
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="ComparingConditionForElement" /> class.
    /// </summary>
    /// <param name="apiObjectMeta">Reference to the meta.</param>
    /// <param name="objectId">The object id.</param>
    public ComparingConditionForElement(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
    {
    }
}
