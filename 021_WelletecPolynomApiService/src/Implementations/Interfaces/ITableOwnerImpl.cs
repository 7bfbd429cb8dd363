/*
 * Declares the contract for objects that own tables, giving callers their items and the concept
 * appointer that applies to the table owner.
 */
using System;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface ITableOwnerImpl : IObjectImpl
	{
		/// <summary>
		/// A delegate rather than a collection, so the items are fetched only when it is invoked,
		/// and each call can return a fresh collection.
		/// </summary>
		Func<IModelCollection<IModelObject>> Items { get; }
		IConceptAppointer TableOwnerAppointer { get; }
	}
}
