/*
 * Stored record behind a data patch. Its name, description and id come from the base interfaces,
 * plus the applied flag and date, the creation date and the product version that IDataPatch
 * mirrors.
 */
using System;
using Welletec.Polynom.Wrapper.Common;

namespace Welletec.Polynom.Wrapper.Storage
{
    public interface IDataPatchData : IAbleToHaveDescriptionData, IAbleToHaveNameData, IAbleToHaveIdData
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
    }
}
