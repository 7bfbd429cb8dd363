/*
 * Exposes a tickets category to the API: one operation that creates a table, plus two collections,
 * all tickets and unread tickets, each built over the wrapped ITicketsCategory. Value reads,
 * writes and property change events are left entirely to the base class, and each override still
 * gives the base the first chance at the index.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
	/// <summary>TicketsCategoryImpl.</summary>
	internal class TicketsCategoryImpl : ModelObjectImpl, ITicketsCategoryImpl
	{
		/// <summary>
		/// The wrapped category is passed to the base and kept in TicketsCategory, so both refer to
		/// the same object.
		/// </summary>
		internal TicketsCategoryImpl(ObjectManager objectManager, ITicketsCategory fullMdmTicketsCategory) : base(objectManager, 
			Meta.TicketsCategory, fullMdmTicketsCategory, true)
		{
			this.TicketsCategory = fullMdmTicketsCategory;
		}

        /// <summary>Обертываемый объект.</summary>
		public ITicketsCategory TicketsCategory { get; }
		
		#region ModelObjectImpl Members
		public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
		{
			if (base.ExecuteOperation(operationImpl, index))
				return true;
			
			#region ITicketsCategoryImpl Members
			if (Meta.TicketsCategory.CreateTableAsync.Match(index))
			{
				// The result of CreateTableAsync is converted with ObjectManager.GetData, not the
				// GetApiObjectData used for model objects elsewhere.
				return operationImpl.ReturnResult(this.ObjectManager.GetData(this.TicketsCategory.CreateTableAsync()));
			}
			#endregion ITicketsCategoryImpl Members

			return false;
		}

		public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
		{
			if (base.GetMemberCollection(operationImpl, index, collectionId))
                return true;

            #region ITicketsCategoryImpl Members
			// Tickets and UnreadTickets are served the same way: a new CollectionImpl over the
			// category's list under the caller's identifier, returning whether that wrapper is
			// alive.
			if (Meta.TicketsCategory.Tickets.Match(index))
			{

				return new Collections.CollectionImpl(this.ObjectManager,
				                                     this.ObjectManager.PropertiesModelRegistry,
				                                     this,
				                                     this.TicketsCategory.Tickets,
				                                     collectionId).IsAlive();
			}

			if (Meta.TicketsCategory.UnreadTickets.Match(index))
			{

				return new Collections.CollectionImpl(this.ObjectManager,
				                                     this.ObjectManager.PropertiesModelRegistry,
				                                     this,
				                                     this.TicketsCategory.UnreadTickets,
				                                     collectionId).IsAlive();
			}
			#endregion ITicketsCategoryImpl Members


			return false;
		}

		/// <summary>
		/// No category members are readable here, so the result is whatever the base produced.
		/// </summary>
		protected override bool GetValue(byte index, out object value)
		{
			if (base.GetValue(index, out value))
                return true;

            return false;
		}

		protected override bool SetValue(byte index, object value)
		{
			if (base.SetValue(index, value))
				return true;
			return false;
		}
		/// <summary>
		/// Only base handling runs, so no change name queues an extra event from this class.
		/// </summary>
		protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
		{
			base.ProcessPropertyChangedEvent(publisher, propertyName);
		}
		#endregion ModelObjectImpl Members
	}
}
