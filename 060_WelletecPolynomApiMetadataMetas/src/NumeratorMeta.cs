/*
 * Prepares the metadata for a numerator. The object type goes to ApiObjectMeta, then the
 * constructor registers an Owner role, three plain attributes for the counter, its start number
 * and its number template, and one operation.
 */
using System;
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	/// <summary>
	/// Мета-информация о типе <see cref="Polynom.Api.Numerator"/>.
	/// </summary>
	public class NumeratorMeta : ApiObjectMeta
	{
		public NumeratorMeta(ObjectType objectType)
			: base(objectType)
		{
			this.Owner = this.RegisterAttributeMeta("Owner", MemberTypes.Role);
			this.Counter = this.RegisterAttributeMeta("Counter", MemberTypes.Attribute);
			this.CounterStartNumber = this.RegisterAttributeMeta("CounterStartNumber", MemberTypes.Attribute);
			this.NumberTemplate = this.RegisterAttributeMeta("NumberTemplate", MemberTypes.Attribute);

			// ResetCounter is registered with OperationOptions.Unsafe rather than None.
			this.ResetCounter = this.RegisterOperationMeta("ResetCounter", OperationOptions.Unsafe);
		}

		public AttributeMeta Owner { get; }
		public AttributeMeta Counter { get; }
		public AttributeMeta CounterStartNumber { get; }
		public AttributeMeta NumberTemplate { get; }

		public OperationMeta ResetCounter { get; }
	}
}
