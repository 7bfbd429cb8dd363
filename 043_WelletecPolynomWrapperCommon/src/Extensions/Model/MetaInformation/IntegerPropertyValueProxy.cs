/*
 * Wraps one int as a typed property value and answers the ordering, equality, byte-form and
 * pattern-matching questions of the PropertyValueProxy base. Each instance override forwards to a
 * static method of the same name that takes the value as IPropertyValueCommon, so the logic also
 * serves any IIntegerValue reached through that interface. The actual comparison and byte
 * conversion come from IntegerValueTools. The value is fixed at construction.
 */
using System;

using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.Integer;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
  public class IntegerPropertyValueProxy : PropertyValueProxy,
    IIntegerValue, IComparable
  {
    /// <summary>
    /// PropertyValue filled by zeroes
    /// </summary>
    public IntegerPropertyValueProxy(ICommonModelRegistry commonModelRegistry) : this(0, commonModelRegistry)
    {
    }

    public IntegerPropertyValueProxy(int value, ICommonModelRegistry commonModelRegistry,
      ValueHash? hash = null) : base(PropertyDefinitionType.Integer, commonModelRegistry, hash)
    {
      Value = value;
    }

    public int Value { get; }

    public override string AsString()
    {
      return Value.ToString();
    }

    /// <summary>
    /// A null other returns 1, so any value ranks above a missing one. A non-null other that is not
    /// IIntegerValue makes the cast throw InvalidCastException, and propValue must be
    /// integer-valued for the same reason.
    /// </summary>
    public static int CompareTo(IPropertyValueCommon propValue, IPropertyValueCommon otherValue)
    {
      var other = (IIntegerValue)otherValue;
      if (null == other)
      {
        return 1;
      }

      return IntegerValueTools.Compare((IIntegerValue)propValue, other);
    }

    public override int CompareTo(IPropertyValueCommon otherValue)
    {
      return CompareTo(this, otherValue);
    }

    public override bool Equal(IPropertyValueCommon otherValue)
    {
      // Unlike CompareTo, a value of another kind is not an error here: the as-cast yields null
      // and the result is false.
      var other = otherValue as IIntegerValue;
      return (null != other) && IntegerValueTools.Equal(this, other);
    }

    public override byte[] ToBytes()
    {
      return IntegerValueTools.GetBytes(this);
    }

    /// <summary>
    /// For integers the containment operations reduce to equality: Contains and IsContained act as
    /// Equal, and NotContains and IsNotContained act as NotEqual. The ordering operations test the
    /// sign of Compare, so Greater holds only when Compare returns a positive number.
    /// </summary>
    public static bool Suited(IPropertyValueCommon propValue, int operation, int options,
      IPropertyValueCommon pattern)
    {
      var patternValue = (IIntegerValue)pattern;
      var op = (IntegerComparisonOperation)operation;
      var intVal = (IIntegerValue)propValue;
      switch (op)
      {
        case IntegerComparisonOperation.Equal:
          return IntegerValueTools.Equal(intVal, patternValue);
        case IntegerComparisonOperation.NotEqual:
          return !IntegerValueTools.Equal(intVal, patternValue);
        case IntegerComparisonOperation.Greater:
          return IntegerValueTools.Compare(intVal, patternValue) > 0;
        case IntegerComparisonOperation.LessOrEqual:
          return IntegerValueTools.Compare(intVal, patternValue) <= 0;
        case IntegerComparisonOperation.Less:
          return IntegerValueTools.Compare(intVal, patternValue) < 0;
        case IntegerComparisonOperation.GreaterOrEqual:
          return IntegerValueTools.Compare(intVal, patternValue) >= 0;
        case IntegerComparisonOperation.Contains:
          return IntegerValueTools.Equal(intVal, patternValue);
        case IntegerComparisonOperation.NotContains:
          return !IntegerValueTools.Equal(intVal, patternValue);
        case IntegerComparisonOperation.IsContained:
          return IntegerValueTools.Equal(intVal, patternValue);
        case IntegerComparisonOperation.IsNotContained:
          return !IntegerValueTools.Equal(intVal, patternValue);
        // None and NullValue never match and AnyValue always matches; an int outside the handled
        // members throws ArgumentOutOfRangeException.
        case IntegerComparisonOperation.None:
          return false;
        case IntegerComparisonOperation.NullValue:
          return false;
        case IntegerComparisonOperation.AnyValue:
          return true;
        default:
          throw new ArgumentOutOfRangeException();
      }
    }

    public override bool Suited(
      int operation, int options,
      IPropertyValueCommon pattern)
    {
      return Suited(this, operation, options, pattern);
    }

    /// <summary>
    /// obj must be null or an IPropertyValueCommon, otherwise the cast throws; null gives 1.
    /// </summary>
    public int CompareTo(object obj)
    {
      return CompareTo(this, (IPropertyValueCommon)obj);
    }
  }
}
