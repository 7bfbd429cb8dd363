/*
 * Declares a property value whose payload is a single settable int.
 */
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties
{
    public interface IIntegerPropertyValueData : IPropValueData
    {
        int Value {get; set;}
    }
}
