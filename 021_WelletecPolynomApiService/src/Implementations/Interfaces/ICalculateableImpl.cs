using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Something the calculate manager queues for recalculation.
/// </summary>
internal interface ICalculateableImpl
{
    /// <summary>
    /// The object space the recalculated object lives in, when known.
    /// </summary>
    IObjectSpace? ObjectSpace { get; }

    void Calculate();
}
