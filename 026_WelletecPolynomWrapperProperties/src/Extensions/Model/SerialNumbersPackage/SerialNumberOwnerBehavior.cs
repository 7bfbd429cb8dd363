/*
 * Assigns group, catalog, reference and vault serial numbers to one owner. The numbers come from
 * counters in the common registry, kept under the id of each group, catalog or reference and under
 * the package's fixed vault counter id. SetSerialNumbers fills the numbers selected by the flags
 * from those counters, and registers the owner for automatic numbering unless it is taking next
 * values. DirectSetSerialNumbers stores given numbers after checking them and raises each counter
 * to at least that number. The four single-number setters accept only numbers the counter has
 * already reached, and both manual paths register the owner as manually numbered.
 */
using System;
using Welletec.Polynom.Engine.Sequences.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.SerialNumbersPackage
{
    public class SerialNumberOwnerBehavior : ISerialNumberOwnerBehavior
    {
        private readonly ISerialNumberOwner _owner;

        private readonly ICommonModelRegistry _commonModelRegistry;

        private readonly ISerialNumbersPackageRegistry _serialNumbersRegistry;

        public SerialNumberOwnerBehavior(ISerialNumberOwner owner, IPropertiesModelRegistry registry)
        {
            _owner = owner;

            _commonModelRegistry = registry.CommonModelRegistry;

            _serialNumbersRegistry = registry.SerialNumbersPackageRegistry;
        }

        /// <summary>
        /// Each of the group, catalog and reference blocks looks up or creates the counter for its
        /// target, stores the target on the owner's serial numbers and then sets the number. The
        /// vault block uses the existing vault counter and stores only the number.
        /// </summary>
        public void SetSerialNumbers(SerialNumberContent content, bool next, SerialNumberFlags flags = SerialNumberFlags.All)
        {
            var serialNumbers = _owner.SerialNumbers;

            if (flags.HasFlag(SerialNumberFlags.Group))
            {
                var group = content.Group;

                var groupId = group.Id;

                var groupSequence = _commonModelRegistry.GetSequence(groupId) ?? _commonModelRegistry.CreateSequence(groupId);

                serialNumbers.Group = group;

                // With next true the number comes from GetNextValue. Otherwise it is the counter's
                // Value plus one, and GetNextValue is not called. Example: a group counter at 30
                // with next false gives GroupNumber 31, and the counter stays at 30.
                serialNumbers.GroupNumber = (int)(next ? groupSequence.GetNextValue() : (groupSequence.Value + 1));
            }

            if (flags.HasFlag(SerialNumberFlags.Catalog))
            {
                var catalog = content.Catalog;

                var catalogId = catalog.Id;

                var catalogSequence = _commonModelRegistry.GetSequence(catalogId) ?? _commonModelRegistry.CreateSequence(catalogId);

                serialNumbers.Catalog = catalog;

                serialNumbers.CatalogNumber = (int)(next ? catalogSequence.GetNextValue() : (catalogSequence.Value + 1));
            }

            if (flags.HasFlag(SerialNumberFlags.Reference))
            {
                var reference = content.Reference;

                var referenceId = reference.Id;

                var referenceSequence = _commonModelRegistry.GetSequence(referenceId) ?? _commonModelRegistry.CreateSequence(referenceId);

                serialNumbers.Reference = reference;

                serialNumbers.ReferenceNumber = (int)(next ? referenceSequence.GetNextValue() : (referenceSequence.Value + 1));
            }

            if (flags.HasFlag(SerialNumberFlags.Vault))
            {
                var vaultSequence = _commonModelRegistry.GetSequence(_serialNumbersRegistry.VaultSequenceId);

                serialNumbers.VaultNumber = (int)(next ? vaultSequence.GetNextValue() : (vaultSequence.Value + 1));
            }

            // Only the path with next false registers the owner for automatic numbering, passing
            // on the same flags.
            if (next)
                return;

            _serialNumbersRegistry.RegisterAutoSerialNumberOwner(_owner, flags);
        }

        public void DirectSetSerialNumbers(SerialNumberContent content, int vaultNumber, int referenceNumber, int catalogNumber, int groupNumber)
        {
            // With int.MaxValue as the limit only the lower bound matters: any number below 1
            // throws before the owner is changed at all.
            InnerValidateSerialNumber(vaultNumber, int.MaxValue, SerialNumberFlags.Vault);

            InnerValidateSerialNumber(referenceNumber, int.MaxValue, SerialNumberFlags.Reference);

            InnerValidateSerialNumber(catalogNumber, int.MaxValue, SerialNumberFlags.Catalog);

            InnerValidateSerialNumber(groupNumber, int.MaxValue, SerialNumberFlags.Group);

            var serialNumbers = _owner.SerialNumbers;

            var group = content.Group;

            var catalog = content.Catalog;

            var reference = content.Reference;

            serialNumbers.Group = group;

            serialNumbers.Catalog = catalog;

            serialNumbers.Reference = reference;

            serialNumbers.GroupNumber = groupNumber;

            serialNumbers.CatalogNumber = catalogNumber;

            serialNumbers.ReferenceNumber = referenceNumber;

            serialNumbers.VaultNumber = vaultNumber;

            // Each counter is raised to the manual number but never lowered, so later automatic
            // numbers follow it. Example: a group counter at 10 with groupNumber 25 becomes 25,
            // while groupNumber 5 leaves it at 10.
            var groupSequence = _commonModelRegistry.GetSequence(group.Id) ?? _commonModelRegistry.CreateSequence(group.Id);

            groupSequence.Value = Math.Max(groupSequence.Value, (ulong)groupNumber);

            var catalogSequence = _commonModelRegistry.GetSequence(catalog.Id) ?? _commonModelRegistry.CreateSequence(catalog.Id);

            catalogSequence.Value = Math.Max(catalogSequence.Value, (ulong)catalogNumber);

            var referenceSequence = _commonModelRegistry.GetSequence(reference.Id) ?? _commonModelRegistry.CreateSequence(reference.Id);

            referenceSequence.Value = Math.Max(referenceSequence.Value, (ulong)referenceNumber);

            var vaultSequence = _commonModelRegistry.GetSequence(_serialNumbersRegistry.VaultSequenceId);

            vaultSequence.Value = Math.Max(vaultSequence.Value, (ulong)vaultNumber);

            _serialNumbersRegistry.RegisterManualSerialNumberOwner(_owner);
        }

        public void SetSerialNumberInGroup(IBaseGroup group, int groupNumber)
        {
            SetSerialNumber(group.Id, groupNumber, SerialNumberFlags.Group);
        }

        public void SetSerialNumberInCatalog(IBaseCatalog catalog, int catalogNumber)
        {
            SetSerialNumber(catalog.Id, catalogNumber, SerialNumberFlags.Catalog);
        }

        public void SetSerialNumberInReference(IReference reference, int referenceNumber)
        {
            SetSerialNumber(reference.Id, referenceNumber, SerialNumberFlags.Reference);
        }

        public void SetSerialNumberInVault(int vaultNumber)
        {
            SetSerialNumber(_serialNumbersRegistry.VaultSequenceId, vaultNumber, SerialNumberFlags.Vault);
        }

        private void InnerValidateSerialNumber(int number, int maxNumber, SerialNumberFlags flags)
        {
            // The accepted range is 1 through maxNumber, both ends included.
            if (number >= 1 && number <= maxNumber)
                return;

            var displayName = _serialNumbersRegistry.GetNumberDisplayName(flags);

            // A positive limit selects the message that names the limit; a limit of 0 or below
            // selects the message without it.
            throw new ArgumentException(maxNumber > 0 ? string.Format(StringResources.SerialNumberOwnerMaxNumber, number, displayName, maxNumber) : string.Format(StringResources.SerialNumberOwner, number, displayName));
        }

        /// <summary>
        /// The limit is the counter's current value, so a single number may only reuse a value
        /// already issued. With the counter at 30, 1..30 is accepted and 31 is rejected; with no
        /// counter yet, no number is accepted.
        /// </summary>
        private void ValidateSerialNumber(Guid sequenceId, int number, SerialNumberFlags flags)
        {
            // A missing counter gives a limit of 0.
            var maxNumber = (int)(_commonModelRegistry.GetSequence(sequenceId)?.Value ?? 0);

            InnerValidateSerialNumber(number, maxNumber, flags);
        }

        private void SetSerialNumber(Guid sequenceId, int number, SerialNumberFlags flags)
        {
            ValidateSerialNumber(sequenceId, number, flags);

            // Only the four single flag values are handled here. Any other value, such as a
            // combination, throws, but only after validation has passed.
            switch (flags)
            {
                case SerialNumberFlags.Vault:
                    _owner.SerialNumbers.VaultNumber = number;
                    break;
                case SerialNumberFlags.Group:
                    _owner.SerialNumbers.GroupNumber = number;
                    break;
                case SerialNumberFlags.Catalog:
                    _owner.SerialNumbers.CatalogNumber = number;
                    break;
                case SerialNumberFlags.Reference:
                    _owner.SerialNumbers.ReferenceNumber = number;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(flags), flags, null);
            }

            // The owner is registered as manually numbered only after the number has been stored.
            _serialNumbersRegistry.RegisterManualSerialNumberOwner(_owner);
        }
    }
}
