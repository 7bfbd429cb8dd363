using System.Collections.Concurrent;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Objects;

namespace Welletec.Polynom.Api.Objects;

/// <summary>
/// Client proxy for one end of a comparing condition definition. Reads are fetched from the server
/// on first use and cached in the fields below, and edits to the qualifier list are executed on the
/// server.
/// </summary>
internal class ComparingConditionDefinitionEnd : ApiObject, IComparingConditionDefinitionEnd
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="ComparingConditionDefinitionEnd" /> class.
    /// </summary>
    /// <param name="apiObjectMeta">Reference to the meta.</param>
    /// <param name="objectId">The object id.</param>
    public ComparingConditionDefinitionEnd(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
    {
    }

    #region IComparingConditionDefinitionEnd Members

    /// <summary>
    ///     Родительское определение условия сравнения.
    ///     Для условия сравнения, определенного на Link, всегда присутствует.
    ///     Для условия сравнения, определенного на Element, присутствует, если условие сравнения входит в составное определение
    ///     условия сравнения. <note type="note">Свойство имеет право read.</note>
    /// </summary>
    public IComparingConditionDefinition? ComparingConditionDefinition => RequestData(Meta.ComparingConditionDefinitionEnd.ComparingConditionDefinition, ref _comparingConditionDefinition);

    /// <summary>
    ///     Коллекция модификаторов свойств.
    ///     <note type="note">Свойство имеет право read.</note>
    /// </summary>
    public IApiReadOnlyCollection<IPropertyQualifier> PropertyQualifiers => EnsureManagedCollection<IPropertyQualifier>(Meta.ComparingConditionDefinitionEnd.PropertyQualifiers, ref _propertyQualifiers);

    /// <summary>
    ///     Определение конца связи.
    ///     <note type="note">Свойство имеет право read.</note>
    /// </summary>
    public ILinkDefinitionEnd? LinkDefinitionEnd => RequestData(Meta.ComparingConditionDefinitionEnd.LinkDefinitionEnd, ref _linkDefinitionEnd);

    /// <summary>
    ///     Добавить модификатор свойства.
    /// </summary>
    /// <param name="propertyQualifier">Модификатор свойства, который надо добавить.</param>
    /// <returns>Признак добавлено ли.</returns>
    public bool AddPropertyQualifier(IPropertyQualifier propertyQualifier) => ProxyClient.Execute<bool, IComparingConditionDefinitionEnd>(this, Meta.ComparingConditionDefinitionEnd.AddPropertyQualifierByPropertyQualifier, propertyQualifier);
    
    /// <summary>
    ///     Удалить модификатор свойства.
    /// </summary>
    /// <param name="propertyQualifier">Модификатор свойства, который надо удалить.</param>
    /// <returns>Признак удалено ли.</returns>
    public bool RemovePropertyQualifier(IPropertyQualifier propertyQualifier) => ProxyClient.Execute<bool, IComparingConditionDefinitionEnd>(this, Meta.ComparingConditionDefinitionEnd.RemovePropertyQualifierByPropertyQualifier, propertyQualifier);

    /// <summary>
    ///     Определить возможность добавления модификатора свойства.
    /// </summary>
    /// <param name="propertyQualifier">Модификатор свойства, который надо проверить.</param>
    /// <returns>Возможно ли добавление.</returns>
    public bool CanAddPropertyQualifier(IPropertyQualifier propertyQualifier) => ProxyClient.Execute<bool, IComparingConditionDefinitionEnd>(this, Meta.ComparingConditionDefinitionEnd.CanAddPropertyQualifierByPropertyQualifier, propertyQualifier);

    #endregion

    #region Other Members

    /// <summary>
    ///     Set the value.
    /// </summary>
    /// <param name="index">Index of member in meta.</param>
    /// <param name="value">The value.</param>
    /// <returns>True if found member.</returns>
    protected override bool SetValue(byte index, object value)
    {
        // The base class handles shared members first, so only indices it did not claim reach the
        // checks below.
        if (base.SetValue(index, value))
            return true;
        
        // This runs when the server pushes a value, so it fills the cache directly and does not
        // send anything back.
        if (Meta.ComparingConditionDefinitionEnd.ComparingConditionDefinition.Match(index))
        {
            // A non-nullable cast is used here even though the property is nullable, so a pushed
            // null is stored as null without an exception.
            _comparingConditionDefinition = (IComparingConditionDefinition)(value);
            return true;
        }
        
        // Returning false for an unknown index lets a derived class or the caller tell that this
        // member belongs to no level of the hierarchy.
        if (Meta.ComparingConditionDefinitionEnd.LinkDefinitionEnd.Match(index))
        {
            _linkDefinitionEnd = (ILinkDefinitionEnd?)(value);
            return true;
        }
        
        return false;
    }

    #endregion

    #region Private Fields
    /// <summary>
    /// These caches stay empty until the matching property is read or the server pushes the value.
    /// </summary>
    private IComparingConditionDefinition? _comparingConditionDefinition;
    /// <summary>
    /// The qualifier collection is created lazily by EnsureManagedCollection and is then reused on
    /// later reads.
    /// </summary>
    private ManagedApiCollection? _propertyQualifiers;
    private ILinkDefinitionEnd? _linkDefinitionEnd;
    #endregion
}
