/*
 * Declares an image property value holding raw bytes, with a Guid signature and an int size stored
 * as separate properties.
 */
using Welletec.Polynom.Engine.Core.Interfaces;
using System;

namespace Welletec.Polynom.Wrapper.Properties
{
    public interface IImagePropertyValueData : IPropValueData
    {
        Guid Signature {get; set;}

        int Size {get; set;}

        byte[] Value {get; set;}
    }
}
