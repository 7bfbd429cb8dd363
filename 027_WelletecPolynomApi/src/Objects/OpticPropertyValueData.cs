/*
 * Stores six optic coefficients in one OpticValueData field and exposes each as a read-only
 * property. Byte conversion, equality and ordering go to OpticValueTools. The value never reports
 * null, and its hash combines all six numbers.
 */
using Welletec.Polynom.Api.DataContract.Struct;
using Welletec.Polynom.Common.Values.Optic;

namespace Welletec.Polynom.Api.Objects;

internal class OpticPropertyValueData : PropertyValueData, IOpticPropertyValueData
{
    #region fields

    private readonly OpticValueData _opticValueData;

    #endregion

    public OpticPropertyValueData(IPropertyDefinition propertyDefinition, double ambient, double diffuse,
        double emission, double shininess, double specularity, double transparency) : base(
        propertyDefinition,
        PropertyType.Optic)
    {
        // The field is filled one member at a time, which the constructor may do because the
        // readonly field is still assignable there.
        _opticValueData.Ambient = ambient;
        _opticValueData.Diffuse = diffuse;
        _opticValueData.Emission = emission;
        _opticValueData.Shininess = shininess;
        _opticValueData.Specularity = specularity;
        _opticValueData.Transparency = transparency;
    }

    #region properties

    internal OpticValueData OpticValueData => _opticValueData;

    public bool Equals(IOpticPropertyValueData other)
    {
        return EqualData(this, other);
    }

    public double Ambient => _opticValueData.Ambient;
    public double Diffuse => _opticValueData.Diffuse;
    public double Emission => _opticValueData.Emission;
    public double Shininess => _opticValueData.Shininess;
    public double Specularity => _opticValueData.Specularity;
    public double Transparency => _opticValueData.Transparency;
    public override bool IsNull => false;

    public override byte[] ToBytes()
    {
        return OpticValueTools.GetBytes(this);
    }

    #endregion

    /// <summary>
    /// Returns false when either side is null, even if both are.
    /// </summary>
    internal static bool EqualData(IOpticPropertyValueData lhsData, IOpticPropertyValueData rhsData)
    {
        return lhsData != null && rhsData != null && OpticValueTools.Equal(lhsData, rhsData);
    }

    /// <summary>
    /// The cast throws InvalidCastException if other does not implement IOpticValue, so only optic
    /// values should be compared here.
    /// </summary>
    protected override int InnerCompare(IPropertyValueData other)
    {
        return OpticValueTools.Compare(this, (IOpticValue) other);
    }

    #region override methods

    public override bool Equals(object obj)
    {
        return Equals(obj as IOpticPropertyValueData);
    }

    /// <summary>
    /// Weights each component's hash by its own prime, from 31 to 53, and sums the results. The
    /// same numbers placed in different fields therefore usually give different hashes. For
    /// example, Ambient 1 with the rest 0 gives 31 times the hash of 1.0 plus 37 to 53 times the
    /// hash of 0.0. An overflowing sum wraps under the default unchecked arithmetic.
    /// </summary>
    public override int GetHashCode()
    {
        return 31 * Ambient.GetHashCode() +
               37 * Diffuse.GetHashCode() +
               41 * Emission.GetHashCode() +
               43 * Shininess.GetHashCode() +
               47 * Specularity.GetHashCode() +
               53 * Transparency.GetHashCode();
    }

    #endregion
}
