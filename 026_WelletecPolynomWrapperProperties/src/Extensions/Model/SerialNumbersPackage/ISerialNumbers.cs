/*
 * Declares a model object that pairs each of three numbering levels (catalog, group and reference)
 * with an object and an int number. It adds a vault number that has no object beside it, and keeps
 * a settable link back to the ISerialNumberOwner it numbers.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.SerialNumbersPackage
{
    public interface ISerialNumbers : IModelObject, IObjectWithCalculatableRight
    {
        ISerialNumbersData Data { get; }
        Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization.IBaseCatalog Catalog { get; set; }
        int CatalogNumber { get; set; }
        Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization.IBaseGroup Group { get; set; }
        int GroupNumber { get; set; }
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IReference Reference { get; set; }
        int ReferenceNumber { get; set; }
        int VaultNumber { get; set; }
        ISerialNumberOwner SerialNumberOwner { get; set; }
    }
}
