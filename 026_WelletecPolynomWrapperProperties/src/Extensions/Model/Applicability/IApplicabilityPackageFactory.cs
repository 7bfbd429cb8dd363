namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Applicability
{
    /// <summary>
    /// Factory of the applicability package's model objects (the package's registry exposes it).
    /// </summary>
    public interface IApplicabilityPackageFactory
    {
    }
}
