namespace Welletec.Polynom.Engine.Core.Interfaces
{
    /// <summary>
    /// Returns nothing, so an implementation can report failure only by throwing.
    /// </summary>
    public interface ICompleteCreator
    {
        /// <summary>
        /// Some logic after object creation in space
        /// </summary>
        void CompleteCreate(ICoreObject coreObject);
    }
}
