namespace Welletec.Polynom.Wrapper.FullMdm.Interfaces
{
    /// <summary>
    /// An in-process API object built over a wrapper object (or another source object).
    /// </summary>
    public interface IWrapperHolder
    {
        object Wrapper { get; }
    }
}
