/*
 * Exposes a favorites tree's options, read through RequestData with the cached _options field
 * passed by reference, and stores option values arriving through SetValue in that field.
 */
using Welletec.Polynom.Api.Metadata.Metas;

using Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Objects
{
    class FavoritesTree : Tree, IFavoritesTree
    {
        private FavoritesTreeOptions _options;

        public FavoritesTree(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId) { }
            
        public FavoritesTreeOptions Options => RequestData(Meta.FavoritesTree.Options, ref _options);
            
        protected override bool SetValue(byte index, object value)
        {
            // The base tree gets each index first; only indices it rejects are matched against
            // Options, and a value of another type makes the cast throw.
            if (base.SetValue(index, value))
                return true;
            if (Meta.FavoritesTree.Options.Match(index))
            {
                _options = (FavoritesTreeOptions)value;
                return true;
            }
            return false;
        }
    }
}
