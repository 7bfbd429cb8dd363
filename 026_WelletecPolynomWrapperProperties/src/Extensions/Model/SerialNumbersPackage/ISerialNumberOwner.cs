/*
 * Declares an object that carries serial numbers. They can be set from flags, set one at a time by
 * number, or set directly as vault, reference, catalog and group numbers, and can be read back as
 * identifiers.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.SerialNumbersPackage
{
    public interface ISerialNumberOwner : IModelObject
    {
        ISerialNumberOwnerData Data { get; }
        ISerialNumbers SerialNumbers { get; set; }

        void SetSerialNumbers(SerialNumberFlags flags, bool next = false);
        void SetSerialNumber(SerialNumberFlags flags, int number);
        void DirectSetSerialNumbers(
            int vaultNumber,
            int referenceNumber,
            int catalogNumber,
            int groupNumber);

        SerialNumberContent GetSerialNumberIdentifiers();
    }
}
