using Welletec.Polynom.Engine.Concurrency.Package;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model
{
    /// <summary>
    /// Объект с вычислением прав доступа. 
    /// </summary>
    public interface IObjectWithCalculatableRight
    {
        /// <summary>
        /// Вычислить право доступа. 
        /// </summary>
        Right? CalculateRight();    
    }
}
