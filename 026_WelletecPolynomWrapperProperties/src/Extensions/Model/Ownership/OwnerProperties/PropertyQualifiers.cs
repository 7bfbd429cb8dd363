using System.Collections;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;

/// <summary>
///     Множество квалификаторов свойства (псевдоним).
/// </summary>
public class PropertyQualifiers : IEnumerable<IPropertyQualifier>
{
    private readonly HashSet<IPropertyQualifier> _qualifiers;

    /// <summary>
    ///     Создает экземпляр множества квалификаторов свойства.
    /// </summary>
    public PropertyQualifiers()
    {
		_qualifiers = new HashSet<IPropertyQualifier>();
    }

    /// <summary>
    ///     Создает экземпляр множества квалификаторов свойства.
    /// </summary>
    public PropertyQualifiers(IPropertyQualifier propertyQualifier)
    {
        // A null qualifier becomes a member of the set, because HashSet accepts null.
        _qualifiers = new HashSet<IPropertyQualifier> { propertyQualifier };
    }

    /// <summary>
    ///     Создает экземпляр множества квалификаторов свойства.
    /// </summary>
    public PropertyQualifiers(IEnumerable<IPropertyQualifier> propertyQualifiers)
    {
        // Throws ArgumentNullException on a null sequence; duplicates in the sequence are dropped.
        _qualifiers = new HashSet<IPropertyQualifier>(propertyQualifiers);
    }

    public IEnumerator<IPropertyQualifier> GetEnumerator()
    {
        return _qualifiers.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    /// <summary>
    ///     Определяет, содержит ли множество указанный квалификатор.
    /// </summary>
    /// <param name="qualifier">Квалификатор, который проверяет наличие.</param>
    /// <returns>true - если квалификатор содержится в множестве, иначе false.</returns>
    public bool Contains(IPropertyQualifier qualifier)
    {
		return _qualifiers.Contains(qualifier);
    }
}
