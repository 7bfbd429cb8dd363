/*
 * Extends IObjectImpl with an ITableSettings property; IUserTableSettingsImpl builds on this
 * contract.
 */
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

// ReSharper disable CheckNamespace

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
    internal interface ITableSettingsImpl:
        IObjectImpl
    {
        ITableSettings TableSettings { get; }
    }
}
