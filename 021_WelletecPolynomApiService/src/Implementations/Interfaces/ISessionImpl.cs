/*
 * Declares the contract for a session that carries an id, exposing the ISession.
 */
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface ISessionImpl : IAbleToHaveIdImpl
	{
		ISession Session { get; }
	}
}
