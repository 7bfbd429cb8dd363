namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.Numerators
{
    /// <summary>
    /// Обертка и владелец данных типа <see cref="INumeratorOwnerData"/>
    /// </summary>
    public interface INumeratorOwner : IModelObject
    {
        /// <summary>
        /// Данные этого объекта
        /// </summary>
        INumeratorOwnerData Data { get; }
        /// <summary>
        /// Свойство владельца
        /// </summary>
        INumerator Numerator { get; }
    }
}
