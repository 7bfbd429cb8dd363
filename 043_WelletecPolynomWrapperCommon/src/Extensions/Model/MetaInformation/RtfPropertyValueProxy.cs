/*
 * Keeps an RTF value in two forms, the markup and its plain text, and builds whichever form the
 * caller did not supply. Pattern matching works on the plain text only, so formatting never
 * affects Suited. Equality instead compares Hash and signature rather than either text. Ordering
 * and byte form come from RtfValueTools.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using StringComparison = System.StringComparison;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
  public class RtfPropertyValueProxy : PropertyValueProxy,
    IRtfValue
  {
    /// <summary>
    /// PropertyValue filled by empty text
    /// </summary>
    public RtfPropertyValueProxy(ICommonModelRegistry commonModelRegistry) : this(string.Empty, commonModelRegistry)
    {
    }

    /// <summary>
    /// A null value sets IsNull and leaves both Value and PlainText null. Otherwise
    /// RtfValueTools.IsRtf decides which form was given: markup is kept and converted to plain
    /// text, and anything else is kept as plain text and converted to markup.
    /// </summary>
    public RtfPropertyValueProxy(string value, ICommonModelRegistry commonModelRegistry,
      ValueHash? hash = null) : base(PropertyDefinitionType.Rtf, commonModelRegistry, hash)
    {
      if (null == value)
      {
        IsNull = true;
      }
      else
      {
        if (RtfValueTools.IsRtf(value))
        {
          Value = value;
          PlainText = RtfValueTools.ToPlainText(value);
        }
        else
        {
          PlainText = value;
          Value = RtfValueTools.ToRtf(value);
        }
      }
    }


    /// <summary>
    /// Both forms are taken as given, with no check that they correspond and no call to
    /// RtfValueTools.
    /// </summary>
    public RtfPropertyValueProxy(string rtfValue, ICommonModelRegistry commonModelRegistry, string plainText,
      ValueHash? hash = null)
      : base(PropertyDefinitionType.Rtf, commonModelRegistry, hash)
    {
      Value = rtfValue;
      PlainText = plainText;
    }

    public string Value { get; }

    public string PlainText { get; }

    /// <summary>
    /// Get create parameters for new property value object
    /// </summary>
    /// <returns>Dictionary of parameters</returns>
    public override Dictionary<string, object> GetPropValueCreateParameters()
    {
      // Only the Hash and the signature are returned, not the text itself.
      return new()
      {
        { "Hash", Hash },
        { "Signature", GetSignature() }
      };
    }

    public static bool Suited(IPropertyValueCommon propValue, int operation, int options,
      IPropertyValueCommon pattern, ICommonModelRegistry commonModelRegistry)
    {
      var op = (StringBasedComparisonOperation)operation;
      // A null pattern matches only under AnyValue; every other operation, including NullValue,
      // returns false.
      if (null == pattern)
      {
        return op == StringBasedComparisonOperation.AnyValue;
      }

      var comparisonOptions = (StringBasedComparisonOptions)options;
      var patternRtfText = (IRtfValue)pattern;
      var property = (IRtfValue)propValue;

      // Ordinal comparison is used only when the CaseSensitive flag is set; otherwise the
      // comparison is OrdinalIgnoreCase.
      var ignoreCase = comparisonOptions.HasFlag(StringBasedComparisonOptions.CaseSensitive)
        ? StringComparison.Ordinal
        : StringComparison.OrdinalIgnoreCase;

      var patternText = patternRtfText.PlainText;
      var actualText = property.PlainText;

      switch (op)
      {
        case StringBasedComparisonOperation.None:
          return false;
        case StringBasedComparisonOperation.Equal:
          return string.Equals(actualText, patternText, ignoreCase);
        case StringBasedComparisonOperation.NotEqual:
          return !string.Equals(actualText, patternText, ignoreCase);
        case StringBasedComparisonOperation.Contains:
          // With a null actualText, the lifted comparison yields false for both Contains and
          // NotContains. Example: with actual "Steel plate", pattern "STEEL" and no CaseSensitive
          // flag, IndexOf returns 0, so Contains is true; IsContained with actual "plate" and
          // pattern "Steel plate" is also true.
          return actualText?.IndexOf(patternText, ignoreCase) >= 0;
        case StringBasedComparisonOperation.IsContained:
          return actualText != null && patternText?.IndexOf(actualText, ignoreCase) >= 0;
        case StringBasedComparisonOperation.NotContains:
          return actualText?.IndexOf(patternText, ignoreCase) < 0;
        case StringBasedComparisonOperation.IsNotContained:
          return actualText != null && patternText?.IndexOf(actualText, ignoreCase) < 0;
        case StringBasedComparisonOperation.StartsWith:
          return actualText != null && actualText.StartsWith(patternText, ignoreCase);
        case StringBasedComparisonOperation.EndsWith:
          return actualText != null && actualText.EndsWith(patternText, ignoreCase);
        // The pattern text is used as a regular expression, case-sensitive whatever the options. A
        // null text or a bad expression throws, and the exception is rethrown as
        // BasePropertiesException with the cause kept in OriginalException.
        case StringBasedComparisonOperation.Match:
          try
          {
            return Regex.Match(actualText, patternText).Success;
          }
          catch (Exception e)
          {
            // Регулярное выражение в шаблоне не валидно.
            throw new BasePropertiesException(StringResources.MetaInformationPropertyValueProxyException,
              StringResources.MetaInformationExceptionsForMoreDetailsSee) {OriginalException = e};
          }

        // Any exception from the ISO 13399 comparison is swallowed and counts as no match.
        case StringBasedComparisonOperation.Iso13399:
          try
          {
            return ComparisonOperationIso13399.ISO13399(actualText, patternText);
          }
          catch (Exception)
          {
            return false;
          }

        case StringBasedComparisonOperation.NullValue:
          return false;
        case StringBasedComparisonOperation.AnyValue:
          return true;
        default:
          throw new ArgumentOutOfRangeException();
      }
    }

    public override bool Suited(
      int operation, int options,
      IPropertyValueCommon pattern)
    {
      return Suited(this, operation, options, pattern, CommonModelRegistry);
    }

    public override string AsString()
    {
      return PlainText;
    }

    #region PropertyValue member overrides

    public static int CompareTo(IPropertyValueCommon propValue, IPropertyValueCommon otherValue)
    {
      var other = (IRtfValue)otherValue;
      if (null == other)
      {
        return 1;
      }

      return RtfValueTools.Compare((IRtfValue)propValue, other);
    }

    public override int CompareTo(IPropertyValueCommon otherValue)
    {
      return CompareTo(this, otherValue);
    }

    public override bool Equal(IPropertyValueCommon otherValue)
    {
      var otherRtfValue = otherValue as IRtfValue;
      // Two RTF values are equal when both Hash and signature match; neither text is compared
      // here.
      return otherRtfValue != null && Hash == otherValue.Hash && GetSignature() == otherValue.GetSignature();
    }

    public override byte[] ToBytes()
    {
      return RtfValueTools.GetBytes(this);
    }

    #endregion
  }
}
