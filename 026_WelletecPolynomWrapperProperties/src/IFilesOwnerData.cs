/*
 * Declares an owner that exposes a read-only collection of file data wrappers.
 */
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties
{
    public interface IFilesOwnerData : ICoreObject
    {
        ICoreObjectWrapperCollection<IFileData> Files {get;}
    }
}
