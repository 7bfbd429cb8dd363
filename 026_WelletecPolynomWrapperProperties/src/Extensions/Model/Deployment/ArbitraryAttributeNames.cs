namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Deployment;

/// <summary>
/// Codes of the property definitions the deployer creates for arbitrary (document) attributes.
/// </summary>
public static class ArbitraryAttributeNames
{
    /// <summary>
    /// Prefix of such a code; it keeps these codes apart from codes users give.
    /// </summary>
    public const string ArbitraryAttributePrefix = "Arbitrary.";
}
