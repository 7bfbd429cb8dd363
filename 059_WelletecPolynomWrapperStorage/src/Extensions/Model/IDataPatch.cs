/*
 * Contract for a named, described, identified and storable patch record with a changeable name. It
 * carries whether and when it was applied, its creation date and a product version, and offers
 * Apply and Delete.
 */
using System;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;

namespace Welletec.Polynom.Wrapper.Storage.Extensions.Model
{
    public interface IDataPatch : IModelObject, IAbleToHaveChangeableName, IAbleToHaveDescription, IStoreable, IAbleToDie, IAbleToHaveId
    {
        bool Applied
        {
            get;
            set;
        }

        DateTime DateOfApplied
        {
            get;
            set;
        }

        DateTime DateOfCreation
        {
            get;
            set;
        }

        string ProductVersion
        {
            get;
            set;
        }

        void Apply();

        void Delete();
    }
}
