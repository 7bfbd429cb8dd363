/*
 * Declares a property value whose payload is a single settable Guid.
 */
using Welletec.Polynom.Engine.Core.Interfaces;
using System;

namespace Welletec.Polynom.Wrapper.Properties
{
    public interface IGuidPropertyValueData : IPropValueData
    {
        Guid Value {get; set;}
    }
}
