namespace Welletec.Polynom.Web.Exceptions;

/// <summary>
/// Exception that is thrown on products kit validation
/// </summary>
public class ProductsKitValidationException : UnauthorizedException
{
    /// <summary>
    /// Default constructor
    /// </summary>
    public ProductsKitValidationException() { }
    /// <summary>
    /// Constructor with exception message
    /// </summary>
    /// <param name="message"></param>
    public ProductsKitValidationException(string message)
        : base(message) { }
}
