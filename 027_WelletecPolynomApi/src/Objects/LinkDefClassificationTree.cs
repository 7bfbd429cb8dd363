/*
 * Client-side proxy for a classification tree of link definitions. It exposes which link end
 * multiplicities are shown and the tree options. Both are read through RequestData and written by
 * SetValue when values arrive by metadata index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects;

[ApiObjectContainer(typeof(ILinkDefClassificationTree))]
internal class LinkDefClassificationTree : Tree, ILinkDefClassificationTree
{
    private ISet<LinkEndMultiplicity> _showMultiplicities;
    private LinkDefClassificationTreeOptions _options;
    
    public LinkDefClassificationTree(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
    {
    }
    
    /// <inheritdoc />
    public ISet<LinkEndMultiplicity> ShowMultiplicities => RequestData(Meta.LinkDefClassificationTree.ShowMultiplicities, ref _showMultiplicities);

    /// <inheritdoc />
    public LinkDefClassificationTreeOptions Options => RequestData(Meta.LinkDefClassificationTree.Options, ref _options);

    protected override bool SetValue(byte index, object value)
    {
        if (base.SetValue(index, value))
        {
            return true;
        }

        if (Meta.LinkDefClassificationTree.ShowMultiplicities.Match(index))
        {
            // The value arrives as a read-only list of boxed items. Each item is unboxed to
            // LinkEndMultiplicity, so an item of another type throws. The HashSet collapses
            // duplicates; for example, the items One, Many, One give a set of two.
            _showMultiplicities = new HashSet<LinkEndMultiplicity>(Array.ConvertAll(((IReadOnlyList<object>)value).ToArray(), item => (LinkEndMultiplicity)item));
            return true;
        }

        if (Meta.LinkDefClassificationTree.Options.Match(index))
        {
            // The options are stored by a direct cast, with no conversion.
            _options = (LinkDefClassificationTreeOptions)value;
            return true;
        }

        return false;
    }
}
