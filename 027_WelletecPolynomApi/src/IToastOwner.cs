namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Toast owner
    /// </summary>
    public interface IToastOwner : IApiObject
    {
        /// <summary>
        /// Contains all toast notifications that belongs to owner
        /// </summary>
        IApiReadOnlyCollection<IToastMessage> Toasts { get; }
    }
}
