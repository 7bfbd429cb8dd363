namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Base contract of every served API object (ObjectImpl): an entity over an in-process object.
/// </summary>
internal interface IObjectImpl : IEntityImpl
{
    /// <summary>
    /// The in-process object this API object serves.
    /// </summary>
    object InnerObject { get; }
}
