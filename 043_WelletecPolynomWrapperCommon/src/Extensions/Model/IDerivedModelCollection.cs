/*
 * Model collection, covariant in T, that adds a parameterless Calculate method to
 * IModelCollection.
 */
namespace Welletec.Polynom.Wrapper.Common.Extensions.Model
{
    /// <summary>
    /// Производная коллекция.
    /// </summary>
    public interface IDerivedModelCollection<out T> : IModelCollection<T>
    {
        void Calculate();
    }
}
