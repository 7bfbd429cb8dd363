/*
 * Adapts an in-process favorites tree to the API service's index-based property access, adding the
 * Options value on top of the base tree class. Reads are tried against the base first, and changes
 * to Options are turned into queued property events.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal class FavoritesTreeImpl : TreeImpl, IFavoritesTreeImpl
    {


        /// <summary>
        /// The same wrapper object goes both to the base tree and into FavoritesTree.
        /// </summary>
        internal FavoritesTreeImpl(ObjectManager objectManager, IFavoritesTree fullMdmFavoritesTree) : base(objectManager, Meta.FavoritesTree, fullMdmFavoritesTree)
        {
            FavoritesTree = fullMdmFavoritesTree;
        }

        #region exposing underlying wrappers
        public IFavoritesTree FavoritesTree { get; }

        #endregion

        #region routine


        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;

            if (Meta.FavoritesTree.Options.Match(index))
            {
                // Options is returned as its int value.
                value = (int)FavoritesTree.Options;

                return true;
            }
        
            return false;
        }

        /// <summary>
        /// No writable property is added here, so writes either succeed through the base or return
        /// false.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }
  
            return false;
        }

        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            // Only a change to Options adds an event beyond those the base raises.
            switch (propertyName)
            {
                case nameof(FavoritesTree.Options):
                    EnqueuePropertyEvent(Meta.FavoritesTree.Options);
                    break;
            }

        }
        #endregion
    }
}
