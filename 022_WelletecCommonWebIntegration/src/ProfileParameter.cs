using Welletec.Common.Web.DataModels;

namespace Welletec.Common.Web.Integration;

/// <summary>
/// A parameter of a user's or product's profile as the Common web server stores it.
/// </summary>
public sealed class ProfileParameter
{
    internal ProfileParameter(ProfileParameterDto data)
    {
        Name = data.Name;
        ValueType = data.ValueType;
        Value = data.Value;
    }

    public string Name { get; }

    public ProfileParameterValueType ValueType { get; }

    public string Value { get; }
}
