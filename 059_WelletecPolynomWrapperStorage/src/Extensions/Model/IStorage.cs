/*
 * Contract for the storage-wide options object, whose settable options mirror IStorageData,
 * reached through Data. It adds a read-only creation date and version, per-subject write rights
 * and the collection of data patches. The three CanDoEnum settings each take Yes, No or AskUser.
 */
using System;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Storage.Extensions.Model
{
    public interface IStorage : IAbleToHaveId, IModelObject
    {
        IStorageData Data
        {
            get;
        }

        CanDoEnum CanCreateClassificationItemDuplicate
        {
            get;
            set;
        }

        CanDoEnum CanCreatePropertyDefinitionDuplicate
        {
            get;
            set;
        }

        CanDoEnum DoAutoCreatePart
        {
            get;
            set;
        }

        bool DoRecalculateDoubleAfterMeasureUnitChanged
        {
            get;
            set;
        }

        string ProductModelLibrary
        {
            get;
            set;
        }

        string ElementFactoryConnectionSettings
        {
            get;
            set;
        }

        DateTime DateOfCreation
        {
            get;
        }

        string Version
        {
            get;
        }

        void SetWriteRight(ISecurityAccessSubject subject, bool writeRight);

        void ClearAllPermissions();

        IModelCollection<IDataPatch> AllDataPatches
        {
            get;
        }
    }
}
