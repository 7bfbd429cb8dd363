using System.Collections.Concurrent;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Objects;

namespace Welletec.Polynom.Api.Objects;

/// <summary>
/// This is the shared base for compatibility conditions. It caches the link definition end and the
/// collection of comparing conditions, which are read from the server on demand.
/// </summary>
internal abstract class CompatibilityCondition : Condition, ICompatibilityCondition
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="CompatibilityCondition" /> class.
    /// </summary>
    /// <param name="apiObjectMeta">Reference to the meta.</param>
    /// <param name="objectId">The object id.</param>
    protected CompatibilityCondition(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
    {
    }

    #region ICompatibilityCondition Members

    /// <summary>
    ///     Определение конца связи на которую распространяется критерий совместимости.
    ///     Обязательно для заполнения в том случае, если критерий совместимости сложный или на основе свойства.
    ///     <note type="note">Свойство имеет право read.</note>
    /// </summary>
    public ILinkDefinitionEnd? LinkDefinitionEnd => RequestData(Meta.CompatibilityCondition.LinkDefinitionEnd, ref _linkDefinitionEnd);

    /// <summary>
    ///     Коллекция условий сравнения.
    ///     <note type="note">Свойство имеет право read.</note>
    /// </summary>
    public IApiReadOnlyCollection<IComparingCondition> ComparingConditions => EnsureManagedCollection<IComparingCondition>(Meta.CompatibilityCondition.ComparingConditions, ref _comparingConditions);

    /// <summary>
    ///     Set the value.
    /// </summary>
    /// <param name="index">Index of member in meta.</param>
    /// <param name="value">The value.</param>
    /// <returns>True if found member.</returns>
    protected override bool SetValue(byte index, object value)
    {
        // The base class gets the first chance at each index, so members of Condition are never
        // handled here.
        if (base.SetValue(index, value))
            return true;
        
        // The link end is cached only when it is pushed. It is read-only on this level, so there
        // is no matching GetValue override.
        if (Meta.CompatibilityCondition.LinkDefinitionEnd.Match(index))
        {
            _linkDefinitionEnd = (ILinkDefinitionEnd?)(value);
            return true;
        }
        
        return false;
    }

    #endregion

    #region Private Fields

    /// <summary>
    /// Both fields are filled lazily and stay null until the first read.
    /// </summary>
    private ILinkDefinitionEnd? _linkDefinitionEnd;
    private ManagedApiCollection? _comparingConditions;

    #endregion
}
