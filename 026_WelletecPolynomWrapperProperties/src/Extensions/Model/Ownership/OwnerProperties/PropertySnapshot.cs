/*
 * Immutable value struct that records a property's display name, definition, value, unit and write
 * access, as Property.Snapshot builds it. Equality compares all five fields, and GetHashCode
 * combines the same fields. CheckDifference turns a comparison into PropertyValueDifference flags,
 * but it compares definition and unit by reference, so it can report a difference where Equals
 * reports none.
 */
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;

/// <summary>
///     Снимок свойства.
/// </summary>
public struct PropertySnapshot:IPropertySnapshot, IEquatable<IPropertySnapshot>
{
    /// <inheritdoc />
    public string Alias { get; }

    /// <inheritdoc />
    public IPropertyDefinition PropertyDefinition { get; }

    /// <inheritdoc />
    public IPropertyValue PropertyValue { get; }

    /// <inheritdoc />
    public IMeasureUnit MeasureUnit { get; }

    /// <inheritdoc />
    public bool WriteAccess { get; }

    /// <summary>
    /// Создает экземпляр объекта <see cref="PropertySnapshot"/>.
    /// </summary>
    /// <param name="alias">Псевдоним свойства.</param>
    /// <param name="propertyDefinition">Описание свойства.</param>
    /// <param name="propertyValue">Значение свойства.</param>
    /// <param name="measureUnit">Единица измерения.</param>
    /// <param name="writeAccess">Признак доступа на присвоение значения свойства.</param>
    public PropertySnapshot(string alias, IPropertyDefinition propertyDefinition, IPropertyValue propertyValue, IMeasureUnit measureUnit, bool writeAccess)
    {
        Alias = alias;
        PropertyDefinition = propertyDefinition;
        PropertyValue = propertyValue;
        MeasureUnit = measureUnit;
        WriteAccess = writeAccess;
    }

    /// <inheritdoc />
    public bool Equals(IPropertySnapshot other)
    {
        // Any IPropertySnapshot can be compared, not only this struct, as long as all five members
        // match.
        return other != null &&
               string.Equals(Alias, other.Alias) &&
               Equals(PropertyDefinition, other.PropertyDefinition) &&
               Equals(PropertyValue, other.PropertyValue) &&
               Equals(MeasureUnit, other.MeasureUnit) &&
               WriteAccess == other.WriteAccess;
    }

    /// <inheritdoc />
    public override bool Equals(object obj)
    {
        if (obj == null)
        {
            return false;
        }

        // Boxed snapshots and other IPropertySnapshot implementations compare member-wise through
        // the typed Equals.
        return obj is IPropertySnapshot other && Equals(other);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // Overflow wraps instead of throwing. Each field is folded in by multiplying the running
        // hash by 397 and XOR-ing in the next field's hash, and null members count as 0.
        unchecked
        {
            var hashCode = Alias?.GetHashCode() ?? 0;
            hashCode = (hashCode * 397) ^ (PropertyDefinition != null ? PropertyDefinition.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (PropertyValue != null ? PropertyValue.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (MeasureUnit != null ? MeasureUnit.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ WriteAccess.GetHashCode();
            return hashCode;
        }
    }

    /// <summary>
    ///     Сравнивает текущий <see cref="IPropertySnapshot" /> с заданным.
    /// </summary>
    /// <param name="other">Заданный <see cref="IPropertySnapshot" />.</param>
    /// <returns></returns>
    public PropertyValueDifference CheckDifference(IPropertySnapshot other)
    {
        // Flags accumulate, so, for example, a different alias and write access give DisplayName |
        // WriteAccess, while identical snapshots give None.
        var stateDifference = PropertyValueDifference.None;

        if (Alias != other.Alias)
        {
            stateDifference |= PropertyValueDifference.DisplayName;
        }

        // Definition and unit are compared by reference, while the value uses Equals.
        if (!ReferenceEquals(PropertyDefinition, other.PropertyDefinition))
        {
            stateDifference |= PropertyValueDifference.PropertyDefinition;
        }

        if (!Equals(PropertyValue, other.PropertyValue))
        {
            stateDifference |= PropertyValueDifference.PropValue;
        }

        if (!ReferenceEquals(MeasureUnit, other.MeasureUnit))
        {
            stateDifference |= PropertyValueDifference.MeasureUnit;
        }

        if (WriteAccess != other.WriteAccess)
        {
            stateDifference |= PropertyValueDifference.WriteAccess;
        }

        return stateDifference;
    }
}
