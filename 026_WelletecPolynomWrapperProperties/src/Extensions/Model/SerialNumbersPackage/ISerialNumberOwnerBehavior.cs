/*
 * Declares the operations an owner of serial numbers offers for filling a SerialNumberContent,
 * either for several numbering levels at once, chosen by flags, or one level at a time: vault,
 * reference, catalog and group.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.SerialNumbersPackage
{
    public interface ISerialNumberOwnerBehavior
    {
        /// <summary>
        /// When flags is omitted it defaults to All, so every numbering level in SerialNumberFlags
        /// is selected.
        /// </summary>
        void SetSerialNumbers(SerialNumberContent content, bool next, SerialNumberFlags flags = SerialNumberFlags.All);
        /// <summary>
        /// All four numbers are passed in directly, so the caller supplies every level's value.
        /// </summary>
        void DirectSetSerialNumbers(SerialNumberContent content, int vaultNumber, int referenceNumber, int catalogNumber,
            int groupNumber);
        void SetSerialNumberInGroup(Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization.IBaseGroup group, int groupNumber);
        void SetSerialNumberInCatalog(Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization.IBaseCatalog catalog, int catalogNumber);
        void SetSerialNumberInReference(Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IReference reference, int referenceNumber);
        void SetSerialNumberInVault(int vaultNumber);
    }
}
