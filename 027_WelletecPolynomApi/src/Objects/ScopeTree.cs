/*
 * Client-side proxy for a scope tree. It adds three read-only members to Tree: a link definition
 * end, options and a kind. Each getter reads through RequestData into its backing field, and
 * SetValue is the only code that writes those fields. There is no GetValue override, so these
 * indexes are left to the base class.
 */
using Welletec.Polynom.Api.Collections;
using Meta = Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Objects
{
    internal class ScopeTree : Tree, IScopeTree
    {
        private ILinkDefinitionEnd _linkDefinitionEnd;
        private ScopeTreeOptions _options;
        private ScopeTreeKind _kind;

        public ScopeTree(Metadata.Metas.ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
        {
        }

        public ILinkDefinitionEnd LinkDefinitionEnd
        {
            get
            {
                return RequestData(Meta.Meta.ScopeTree.LinkDefinitionEnd, ref _linkDefinitionEnd);
            }
        }

        public ScopeTreeOptions Options
        {
            get
            {
                return RequestData(Meta.Meta.ScopeTree.Options, ref _options);
            }
        }

        public ScopeTreeKind Kind
        {
            get
            {
                return RequestData(Meta.Meta.ScopeTree.Kind, ref _kind);
            }
        }
        /// <summary>
        /// Tries the base first, then matches each index in turn. The casts throw if the server
        /// sends a value of another type, and a null value unboxed to either enum throws
        /// NullReferenceException.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;

            if (Meta.Meta.ScopeTree.LinkDefinitionEnd.Match(index))
            {
                _linkDefinitionEnd = (ILinkDefinitionEnd) value;
                return true;
            }

            if (Meta.Meta.ScopeTree.Options.Match(index))
            {
                _options = (ScopeTreeOptions) value;
                return true;
            }

            if (Meta.Meta.ScopeTree.Kind.Match(index))
            {
                _kind = (ScopeTreeKind) value;
                return true;
            }

            return false;
        }
    }
}
