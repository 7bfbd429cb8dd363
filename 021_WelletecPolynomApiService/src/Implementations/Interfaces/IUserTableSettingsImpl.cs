/*
 * Extends ITableSettingsImpl, so implementers expose both TableSettings and an IUserTableSettings
 * instance.
 */
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

// ReSharper disable CheckNamespace

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IUserTableSettingsImpl:
        ITableSettingsImpl
	{
		IUserTableSettings UserTableSettings { get; }
	}
}
