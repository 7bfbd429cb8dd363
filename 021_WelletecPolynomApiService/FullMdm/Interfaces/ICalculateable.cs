namespace Welletec.Polynom.Wrapper.FullMdm.Interfaces
{
    /// <summary>
    /// An object that asked for recalculation (NeedCalculateEvent) and recalculates itself.
    /// </summary>
    public interface ICalculateable
    {
        void Calculate();
    }
}
