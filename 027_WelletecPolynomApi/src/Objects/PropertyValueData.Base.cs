/*
 * Base for typed property values. It stores the definition and type, sends both CompareTo
 * overloads to the subclass's InnerCompare, and makes SameAs fall back to Equals unless a subclass
 * overrides it.
 */
namespace Welletec.Polynom.Api.Objects;

internal abstract class PropertyValueData : IPropertyValueData
{
    #region properties

    public IPropertyDefinition Definition { get; }

    public abstract bool IsNull { get; }

    public PropertyType Type { get; }

    #endregion

    #region methods

    public bool SameAs(IPropertyValueData other)
    {
        return InnerSameAs(other);
    }

    public abstract byte[] ToBytes();

    protected abstract int InnerCompare(IPropertyValueData other);

    protected PropertyValueData(IPropertyDefinition propertyDefinition, PropertyType type)
    {
        Definition = propertyDefinition;
        Type = type;
    }

    #endregion

    /// <summary>
    /// Routes through the virtual object Equals, so each subclass's override decides.
    /// </summary>
    public bool Equals(IPropertyValueData other)
    {
        return Equals((object) other);
    }

    public int CompareTo(IPropertyValueData other)
    {
        return InnerCompare(other);
    }

    /// <summary>
    /// Any argument that is not a property value, null included, returns 1 and so sorts before this
    /// value.
    /// </summary>
    public int CompareTo(object obj)
    {
        if (obj is not IPropertyValueData other)
        {
            return 1;
        }
        return InnerCompare(other);
    }

    /// <summary>
    /// A subclass can override this to change SameAs without touching Equals.
    /// </summary>
    protected virtual bool InnerSameAs(IPropertyValueData other)
    {
        return Equals(other);
    }
}
