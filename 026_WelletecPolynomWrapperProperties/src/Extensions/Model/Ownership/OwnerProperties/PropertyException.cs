using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;

/// <summary>
///     Exception that is thrown by Property.
/// </summary>
public class PropertyException : WrappersException
{
    /// <iheritdoc cref="PropertyException" />
    public PropertyException(string message, params object[] args) : base(message, args)
    {
    }
}
