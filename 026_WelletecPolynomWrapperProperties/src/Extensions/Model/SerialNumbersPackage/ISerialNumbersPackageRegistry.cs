/*
 * Declares the registry of the serial-number package. It exposes its factory and a vault sequence
 * id, registers owners as automatic (with the levels to number) or manual, creates ISerialNumbers
 * for an owner, and finds an owner again by Guid or by its data record.
 */
using System;
using System.Runtime.InteropServices;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.SerialNumbersPackage
{
    public interface ISerialNumbersPackageRegistry : IModelRegistry
    {
        /// <summary>
        /// Hides the base IModelRegistry factory property with the serial-number factory type, so
        /// callers get its Create methods without a cast.
        /// </summary>
        new Welletec.Polynom.Wrapper.Properties.Extensions.Model.SerialNumbersPackage.ISerialNumbersPackageFactory ModelObjectsFactory { get; }

        void Init(IPropertiesModelRegistry registry);
        /// <summary>
        /// Automatic registration takes the levels as SerialNumberFlags; manual registration takes
        /// none.
        /// </summary>
        void RegisterAutoSerialNumberOwner(ISerialNumberOwner owner, SerialNumberFlags flags);
        void RegisterManualSerialNumberOwner(ISerialNumberOwner owner);
        Guid VaultSequenceId { get; }
        string GetNumberDisplayName(SerialNumberFlags flags);
        ISerialNumbers CreateSerialNumbers(ISerialNumberOwner serialNumberOwner);
        ISerialNumberOwner GetSerialNumberOwner(Guid id);
        ISerialNumberOwner GetSerialNumberOwner(ISerialNumbersData data);
    }
}
