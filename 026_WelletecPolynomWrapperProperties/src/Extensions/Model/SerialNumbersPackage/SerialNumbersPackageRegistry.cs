/*
 * Acts as the model registry for serial-number objects. It holds the fixed vault counter id,
 * creates serial-number records and their wrappers, and finds owners by id or by data. Registering
 * an owner for automatic or manual numbering is forwarded to the transaction manager of the
 * wrappers data obtained through the properties registry. Init must therefore run before either
 * registration method. It also maps a single serial-number flag to the display name used in error
 * messages.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.SerialNumbersPackage
{
    public class SerialNumbersPackageRegistry : ModelRegistry, ISerialNumbersPackageRegistry
    {
        /// <summary>
        /// One fixed id names the vault counter shared by all owners. Group, catalog and reference
        /// counters use the id of their own object instead.
        /// </summary>
        public Guid VaultSequenceId { get; } = new Guid("12AF1A19-4227-447A-9452-54CD349C8DD1");

        private IPropertiesModelRegistry _propertiesModelRegistry;

        public SerialNumbersPackageRegistry(ISerialNumbersPackageFactory modelObjectsFactory, ICoreObjectManager objectManager)
            : base(modelObjectsFactory, objectManager)
        {
        }

        public new ISerialNumbersPackageFactory ModelObjectsFactory
        {
            get
            {
                return (ISerialNumbersPackageFactory)base.ModelObjectsFactory;
            }
        }

        public void Init(IPropertiesModelRegistry registry)
        {
            _propertiesModelRegistry = registry;
        }

        public void RegisterAutoSerialNumberOwner(ISerialNumberOwner owner, SerialNumberFlags flags)
        {
            // EnsureWrappersData receives the registry stored by Init.
            var wrappersData = _objectManager.EnsureWrappersData(_propertiesModelRegistry);

            var transactionManager = wrappersData.TransactionManager;

            transactionManager.RegisterAutoSerialNumberOwner(owner, flags);
        }

        public void RegisterManualSerialNumberOwner(ISerialNumberOwner owner)
        {
            var wrappersData = _objectManager.EnsureWrappersData(_propertiesModelRegistry);

            var transactionManager = wrappersData.TransactionManager;

            transactionManager.RegisterManualSerialNumberOwner(owner);
        }

        public string GetNumberDisplayName(SerialNumberFlags flags)
        {
            // Only the four single flags have names; All or any other combination throws.
            switch (flags)
            {
                case SerialNumberFlags.Vault:
                    return StringResources.SerialNumberPackageRegisrtyVault;
                case SerialNumberFlags.Group:
                    return StringResources.SerialNumberPackageRegisrtyGroup;
                case SerialNumberFlags.Catalog:
                    return StringResources.SerialNumberPackageRegisrtyCatalog;
                case SerialNumberFlags.Reference:
                    return StringResources.SerialNumberPackageRegisrtyReference;
                default:
                    throw new ArgumentOutOfRangeException(nameof(flags), flags, null);
            }
        }

        public ISerialNumbers CreateSerialNumbers(ISerialNumberOwner serialNumberOwner)
        {
            // The record is created as transient, with its SerialNumberOwner member set to the
            // owner's data from the start, and then wrapped by the package factory.
            var data = _objectManager.Create<SerialNumbersData>(
                CoreObjectStorageType.Transient,
                new Dictionary<string, object> { { nameof(ISerialNumbersData.SerialNumberOwner), serialNumberOwner.Data } });

            return ModelObjectsFactory.CreateSerialNumbers(data);
        }

        public ISerialNumberOwner GetSerialNumberOwner(Guid id)
        {
            // Looks the id up among the implementors of the owner data interface and casts the
            // result to the owner type.
            return (ISerialNumberOwner)GetAbleToHaveIdObject(id, ISerialNumberOwnerDataProxy.RunTimeInterface().Implementors);
        }

        public ISerialNumberOwner GetSerialNumberOwner(ISerialNumbersData data)
        {
            return (ISerialNumberOwner)ModelObjectsFactory.Create(data);
        }
    }
}
