/*
 * A comparable capture of a property's alias, definition, value, unit and write access.
 * CheckDifference reports which of these differ as PropertyValueDifference flags.
 */
using System;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;

public interface IPropertySnapshot : IEquatable<IPropertySnapshot>
{
    string Alias { get; }

    IPropertyDefinition PropertyDefinition { get; }

    IPropertyValue PropertyValue { get; }

    IMeasureUnit MeasureUnit { get; }

    bool WriteAccess { get; }

    PropertyValueDifference CheckDifference(IPropertySnapshot other);
}
