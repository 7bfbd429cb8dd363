/*
 * Makes the link definition catalog a base catalog that owns link definition groups, with a getter
 * for its wrapper-layer object.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface ILinkDefCatalogImpl : IBaseCatalogImpl, ILinkDefGroupOwnerImpl
{
    ILinkDefCatalog LinkDefCatalog
    {
        get;
    }
}
