namespace Welletec.Polynom.Common.Internator
{
    /// <summary>
    /// Maps equal values to one shared instance.
    /// </summary>
    public abstract class Internator<T>
    {
        /// <summary>
        /// Returns the shared instance equal to value, storing value when none is held yet.
        /// </summary>
        public abstract T Add(T value);
    }
}
