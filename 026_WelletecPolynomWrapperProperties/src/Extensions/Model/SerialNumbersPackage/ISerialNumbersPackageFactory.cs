/*
 * Declares a disposable factory for the serial-number package. It wraps an ISerialNumbersData
 * record in an ISerialNumbers model object and builds an ISerialNumberOwnerBehavior for a given
 * owner.
 */
using System;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.SerialNumbersPackage
{
    public interface ISerialNumbersPackageFactory : IModelObjectsFactory, IDisposable
    {
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.SerialNumbersPackage.ISerialNumbers CreateSerialNumbers(Welletec.Polynom.Wrapper.Properties.ISerialNumbersData data);
        /// <summary>
        /// Takes an existing owner model object rather than a data record.
        /// </summary>
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.SerialNumbersPackage.ISerialNumberOwnerBehavior CreateSerialNumberOwnerBehavior(Welletec.Polynom.Wrapper.Properties.Extensions.Model.SerialNumbersPackage.ISerialNumberOwner owner);
    }
}
