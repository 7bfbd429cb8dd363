/*
 * Wraps a classification tree for the service's index-driven model and adds a readable Options
 * property on top of TreeImpl. Reads, writes and change notifications all defer to the base first.
 * Options is reported as an int, and its change is queued as a property event.
 */
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal class ClassificationTreeImpl : TreeImpl, IClassificationTreeImpl
{
    /// <summary>
    /// This constructor takes the metadata from the caller; the constructor at the end of the class
    /// fixes it to the classification tree metadata.
    /// </summary>
    internal ClassificationTreeImpl(ObjectManager objectManager, Metadata.Metas.ApiObjectMeta apiObjectMeta, Welletec.Polynom.Api.IClassificationTree fullMdmClassificationTree)
        : base(objectManager, apiObjectMeta, fullMdmClassificationTree)
    {
        ClassificationTree = fullMdmClassificationTree;
    }

    public Welletec.Polynom.Api.IClassificationTree ClassificationTree { get; }

    protected override bool GetValue(byte index, out object? value)
    {
        if (base.GetValue(index, out value))
        {
            return true;
        }

        if (Metadata.Meta.Meta.ClassificationTree.Options.Match(index))
        {
            // The enum is converted to its underlying int, so the value travels as a plain number.
            value = (int)ClassificationTree.Options;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Options has no write branch here, so only base members can be set.
    /// </summary>
    protected override bool SetValue(byte index, object? value)
    {
        if (base.SetValue(index, value))
        {
            return true;
        }

        return false;
    }

    protected override void ProcessPropertyChangedEvent(Common.Subscriptions.IPublisher publisher, string propertyName)
    {
        base.ProcessPropertyChangedEvent(publisher, propertyName);
        // The match uses nameof, so the compared string is exactly "Options".
        if (propertyName == nameof(ClassificationTree.Options))
        {
            EnqueuePropertyEvent(Metadata.Meta.Meta.ClassificationTree.Options);
        }
    }

    internal ClassificationTreeImpl(ObjectManager objectManager, Welletec.Polynom.Api.IClassificationTree fullMdmClassificationTree)
        : base(objectManager, Metadata.Meta.Meta.ClassificationTree, fullMdmClassificationTree)
    {
        ClassificationTree = fullMdmClassificationTree;
    }
}
