namespace Welletec.Polynom.Api
{
    public interface ILicense : IApiObject
    {
        string Description { get; }

        string Info { get; set; }

        bool CanReleased { get; }
    }
}
