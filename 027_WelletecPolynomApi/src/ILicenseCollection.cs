namespace Welletec.Polynom.Api
{
    public interface ILicenseCollection : IReadOnlyCollection<ILicense>
    {
    }
}
