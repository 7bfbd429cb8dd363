/*
 * Wraps an in-process concept property source tree for API clients, leaving operations, reads and
 * events to the tree base. The constructor passes the inner tree and the ConceptPropertySourceTree
 * metadata to the base, and also keeps the tree under its own typed property.
 */
using System.Linq.Expressions;
using Welletec.Polynom.Api.DataContract;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Meta = Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

/// <inheritdoc cref="IConceptPropertySourceTreeImpl" />
internal class ConceptPropertySourceTreeImpl : TreeImpl, IConceptPropertySourceTreeImpl
{
    #region Constructors
    /// <summary>
    /// Конструктор для создания имплементации IConceptPropertySourceTree.
    /// </summary>
    /// <param name="objectManager">Объект-менеджер, который контролирует данную ApiСущность.</param>
    /// <param name="fullMdmConceptPropertySourceTree">Внутренняя сущность IConceptPropertySourceTree.</param>
    internal ConceptPropertySourceTreeImpl(ObjectManager objectManager, IConceptPropertySourceTree fullMdmConceptPropertySourceTree)
    : base(objectManager, Meta.Meta.ConceptPropertySourceTree, fullMdmConceptPropertySourceTree)
    {
        // Same object the base holds, kept typed so callers that need tree-specific members need
        // not cast.
        ConceptPropertySourceTree = fullMdmConceptPropertySourceTree;
    }

    #endregion

    #region Properties

    #region Internal
    /// <summary>
    /// Получить внутреннюю сущность IConceptPropertySourceTree.
    /// </summary>
    public IConceptPropertySourceTree ConceptPropertySourceTree { get; }

    #endregion Internal
    #endregion Properties

    #region override methods

    /// <inheritdoc />
    protected override bool SetValue(byte index, object value)
    {
        // Writes are left entirely to the base; any index it does not handle is reported as
        // unhandled, so this type adds no writable members of its own.
        if (base.SetValue(index, value))
            return true;
        return false;
    }

    #endregion

}
