/*
 * Is shared by the bool, double, int and string enum property values, and adds to the property
 * value contract a getter for the wrapper-layer described-enum value.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface IEnumWithDescriptionPropertyValueImpl : IPropertyValueImpl
{
    IEnumWithDescriptionPropertyValue EnumWithDescriptionPropertyValue { get; }
}
