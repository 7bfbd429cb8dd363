namespace Welletec.Polynom.Wrapper.FullMdm.Interfaces
{
    /// <summary>
    /// What the kind of client connected to the session allows.
    /// </summary>
    public interface IClientModeControl
    {
        bool IsAdminAndImportAllowed { get; }

        bool CheckLinkScopes { get; }
    }
}
