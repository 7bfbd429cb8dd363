/*
 * Declares the contract for a table column definition that carries an id, exposing the
 * ITableColumnDefinition.
 */
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface ITableColumnDefinitionImpl : IAbleToHaveIdImpl
	{
		ITableColumnDefinition TableColumnDefinition { get; }
	}
}
