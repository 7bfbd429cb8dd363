namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider
{
    /// <summary>
    /// Интерфейс описания объекта по ClassID и ObjectID
    /// </summary>
    public interface IObjectInfo
    {
        /// <summary>
        /// Class and object identifiers are kept as strings. Together they identify one object.
        /// </summary>
        string ClassId { get; }
        string ObjectId { get; }
    }
}
