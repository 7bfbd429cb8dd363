using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
namespace Welletec.Polynom.Web.Api.Data.Models.Properties.Values;

/// <inheritdoc cref="IDoubleValue"/>
public class DoubleValue : IDoubleValue
{
    /// <inheritdoc cref="IDoubleValue.Mode"/>
    public DoublePropertyMode Mode { get; set; }

    /// <inheritdoc cref="IDoubleValue.Value"/>
    public double? Value { get; set; }

    /// <inheritdoc cref="IDoubleValue.MinValue"/>
    public double? MinValue { get; set; }

    /// <inheritdoc cref="IDoubleValue.MaxValue"/>
    public double? MaxValue { get; set; }

    /// <inheritdoc cref="IDoubleValue.LowerTolerance"/>
    public double? LowerTolerance { get; set; }

    /// <inheritdoc cref="IDoubleValue.UpperTolerance"/>
    public double? UpperTolerance { get; set; }

    /// <inheritdoc cref="IDoubleValue.MeasureUnit"/>
    public IIdentifiableObject? MeasureUnit { get; set; }
}
