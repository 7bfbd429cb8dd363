/*
 * Adapts a wrapped IElementFactory to the API layer, resolving operations, collections and
 * properties by a byte index matched against Meta.Meta.ElementFactory or shared interface
 * descriptors. Every handler gives ModelObjectImpl the first chance at the index and returns false
 * when nothing matches, so the caller can tell an unknown index apart. Operations read their
 * arguments from the operation by position, call the wrapped factory, and convert any returned
 * object with ObjectManager.GetApiObjectData. Member collections are wrapped in CollectionImpl
 * instances, Code is the only writable member here, and change notifications from the wrapped
 * factory are translated into queued property events.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Meta = Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal class ElementFactoryImpl : ModelObjectImpl, IElementFactoryImpl
	{
        /// <summary>
        /// Keeps a typed reference to the wrapped factory, which every member below reads from.
        /// </summary>
        internal ElementFactoryImpl( ObjectManager objectManager, 
                                   IElementFactory fullMdmElementFactory ) 
            : base( objectManager, Meta.Meta.ElementFactory, fullMdmElementFactory, true )
        {
            this.ElementFactory = fullMdmElementFactory;
        }
        
        public IElementFactory ElementFactory { get; }

        /// <summary>
        /// These three views return the same wrapped object as different interfaces, so code that
        /// works with codeable or deleteable objects in general can reach it.
        /// </summary>
        public IAbsoluteCodeableApiObject AbsoluteCodeableApiObject => this.ElementFactory;

        public ICodeableApiObject CodeableApiObject => this.ElementFactory;

        public IDeleteableApiObject DeleteableApiObject => this.ElementFactory;

        /// <summary>
        /// Returns true once the index is handled and the result or void has been reported on the
        /// operation; false when no operation matches.
        /// </summary>
        public override bool ExecuteOperation( SyncOverAsyncOperationImpl operationImpl, byte index )
		{
            if( base.ExecuteOperation( operationImpl, index ) )
                return true;

            var meta = Meta.Meta.ElementFactory;

            if ( meta.CreateElementFactoryTableByNameTable.Match( index ) )
            {
                // The table name is parameter 0, read as a string and passed on unchanged.
                var nameTable = operationImpl.GetParam<string>( 0 );
                var result = this.ElementFactory.CreateElementFactoryTable( nameTable );
                return operationImpl.ReturnResult( this.ObjectManager.GetApiObjectData( result ) );
            }

            // Delete is matched against the deleteable-object interface descriptor instead of the
            // element factory's own metadata.
            if( Meta.Meta.IntfDeleteableApiObject.Delete.Match( index ) )
            {
                this.DeleteableApiObject.Delete();
                return operationImpl.ReturnVoid();
            }
            
            if( meta.CreateTemplateViewpointTableDefinitionById.Match( index ) )
            {
                // The template id is read as a nullable Guid, so a missing value is forwarded to
                // the wrapped factory as null.
                var templateGuid = operationImpl.GetParam<System.Guid?>( 0 );
                var result = this.ElementFactory.CreateTemplateViewpointTableDefinition( templateGuid );
                return operationImpl.ReturnResult( this.ObjectManager.GetApiObjectData( result ) );
            }

            if ( meta.AddLocationContractPropertySourceByCps.Match( index ) )
            {
                // The argument may be null; validation runs only for a non-null value, and the
                // null-conditional access then passes null as the source, as does the remove
                // branch below.
                var cpsImpl = operationImpl.GetParamImpl<IContractPropertySourceImpl>( 0 );

                if ( cpsImpl != null )
                    cpsImpl.EnsureValidOrNull( "cps" );

                this.ElementFactory.AddLocationContractPropertySource( cpsImpl?.ContractPropertySource );
                return operationImpl.ReturnVoid();
            }

            if ( meta.RemoveLocationContractPropertySourceByCps.Match( index ) )
            {
                var cpsImpl = operationImpl.GetParamImpl<IContractPropertySourceImpl>( 0 );

                if ( cpsImpl != null )
                    cpsImpl.EnsureValidOrNull( "cps" );

                this.ElementFactory.RemoveLocationContractPropertySource( cpsImpl?.ContractPropertySource );
                return operationImpl.ReturnVoid();
            }

            return false;
		}

        /// <summary>
        /// Builds a CollectionImpl over the matching wrapped collection, owned by this object,
        /// registered with PropertiesModelRegistry and identified by collectionId; the result is
        /// whatever IsAlive reports, not a fixed true.
        /// </summary>
        public override bool GetMemberCollection( AsyncOperationImpl operationImpl, byte index, 
                                                  ApiObjectIdentifier collectionId )
        {
            if ( base.GetMemberCollection( operationImpl, index, collectionId ) )
                return true;

            var meta = Meta.Meta.ElementFactory;

            if ( meta.ElementFactoryTables.Match( index ) )
                return new CollectionImpl( this.ObjectManager, 
                                           this.ObjectManager.PropertiesModelRegistry, 
                                           this, 
                                           this.ElementFactory.ElementFactoryTables,
                                           collectionId ).IsAlive();

            if ( meta.TemplateViewpointTableDefinitions.Match( index ) )
                return new CollectionImpl( this.ObjectManager, 
                                           this.ObjectManager.PropertiesModelRegistry, 
                                           this, 
                                           this.ElementFactory.TemplateViewpointTableDefinitions,
                                           collectionId ).IsAlive();

            if ( meta.LocationContractPropertySources.Match( index ) )
                return new CollectionImpl( this.ObjectManager, 
                                           this.ObjectManager.PropertiesModelRegistry, 
                                           this, 
                                           this.ElementFactory.LocationContractPropertySources,
                                           collectionId ).IsAlive();

        	return false;
		}

        protected override bool GetValue( byte index, out object value )
        {
            if( base.GetValue( index, out value ) )
                return true;

            var meta = Meta.Meta.ElementFactory;

            if( meta.Group.Match( index ) )
			{
				// Group is an object, so it is converted with GetApiObjectData before being
				// returned.
				value = this.ObjectManager.GetApiObjectData( ElementFactory.Group );
				return true;
			}

            // AbsoluteCode and Code are matched through their interface descriptors together with
            // the factory metadata, so the index is resolved in the context of this type.
            if ( Meta.Meta.IntfAbsoluteCodeableApiObject.AbsoluteCode.Match( meta, index ) )
            {
                value = this.ElementFactory.AbsoluteCode;
                return true;
            }

			if ( Meta.Meta.IntfCodeableApiObject.Code.Match( meta, index ) )
			{
                value = this.ElementFactory.Code;
                return true;
			}

			return false;
		}

        protected override bool SetValue( byte index, object value )
        {
            if( base.SetValue( index, value ) )
                return true;
            
            // The value is cast directly to string, so null is accepted but a non-string value
            // throws InvalidCastException.
            if ( Meta.Meta.IntfCodeableApiObject.Code.Match( Meta.Meta.ElementFactory, index ) )
            {
                var code = (string)value;

                // The wrapped Code is written only when it differs, yet the index counts as
                // handled in either case and returns true.
                if( this.ElementFactory.Code != code )
                    this.ElementFactory.Code = code;

                return true;
            }

            return false;
        }

        /// <summary>
        /// AbsoluteCode and Code events are queued with both the factory metadata and the interface
        /// member, matching how GetValue resolves them; other names queue nothing here.
        /// </summary>
        protected override void ProcessPropertyChangedEvent( IPublisher publisher, string propertyName )
        {
            base.ProcessPropertyChangedEvent( publisher, propertyName );

            switch ( propertyName )
            {
                case nameof( this.ElementFactory.Group ):
                    EnqueuePropertyEvent( Meta.Meta.ElementFactory.Group );
                    break;
                case nameof( this.ElementFactory.AbsoluteCode ):
                    EnqueuePropertyEvent( Meta.Meta.ElementFactory, Meta.Meta.IntfAbsoluteCodeableApiObject.AbsoluteCode );
                    break;
                case nameof( this.ElementFactory.Code ):
                    EnqueuePropertyEvent( Meta.Meta.ElementFactory, Meta.Meta.IntfCodeableApiObject.Code );
                    break;
            }
        }        
    }
}
