/*
 * Defines the base lifetime contract for API objects. It covers an identifier, a static flag, a
 * validity check, release members, an ObjectManager reference and the current ObjectState.
 */
using Welletec.Polynom.Api.Enums;
using Welletec.Polynom.Api.Service.Internal;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface IEntityImpl
{
    /// <summary>
    /// Идентификатор объекта. Для статических объектов — ApiObjectIdentifier.Empty.
    /// </summary>
    ApiObjectIdentifier Identifier { get; }
    /// <summary>
    /// Per the summary above, every static object reports ApiObjectIdentifier.Empty, so Identifier
    /// alone cannot tell two static objects apart.
    /// </summary>
    bool IsStatic { get; }
    bool IsValidObject();
    /// <summary>
    /// OnRelease and Release are separate members that each implementer must supply. This contract
    /// does not fix the order in which they are called.
    /// </summary>
    void OnRelease();
    ObjectManager ObjectManager { get; }
    void Release();
    ObjectState GetState();
}
