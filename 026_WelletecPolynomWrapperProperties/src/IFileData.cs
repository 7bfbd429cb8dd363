/*
 * Declares file data that combines location, id, name and property-value contracts, with settable
 * links to a files owner and to an inner file object.
 */
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common;

namespace Welletec.Polynom.Wrapper.Properties
{
    public interface IFileData : ILocationableObjectData, IAbleToHaveIdData, IAbleToHaveNameData, IPropertyOwnerData, IPropertyValueOwnerData, ICustomPropertyValueOwnerData
    {
        IFilesOwnerData FilesOwner {get; set;}

        IInnerFileData InnerFile {get; set;}

    }
}
