/*
 * Narrows the described-enum property value contract to strings and exposes the matching
 * wrapper-layer value through a dedicated getter.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface IEnumStringPropertyValueImpl : IEnumWithDescriptionPropertyValueImpl
{
    IEnumStringPropertyValue EnumStringPropertyValue { get; }

}
