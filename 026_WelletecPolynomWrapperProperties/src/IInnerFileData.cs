/*
 * Declares file content: a byte body with int hash and size values, plus a read-only collection of
 * file data.
 */
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties
{
    public interface IInnerFileData : ICoreObject
    {
        byte[] Body {get; set;}

        int Hash {get; set;}

        int Size {get; set;}


        ICoreObjectWrapperCollection<IFileData> Files {get;}
    }
}
