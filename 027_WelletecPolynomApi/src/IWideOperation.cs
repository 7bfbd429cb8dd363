namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Wide operation interface
    /// </summary>
    public interface IWideOperation
    {
        /// <summary>
        /// Runs the api operation
        /// </summary>
        void Run();
    }
}
