namespace Welletec.Polynom.Engine.Common.Interfaces
{
    /// <summary>
    /// An object whose read and write rights for the current session are known.
    /// </summary>
    public interface IAccessable
    {
        bool AccessRead { get; }

        bool AccessWrite { get; }
    }
}
