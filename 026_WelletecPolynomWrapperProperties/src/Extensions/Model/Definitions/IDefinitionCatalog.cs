/*
 * Declares a catalog of definitions that also owns groups and has a calculatable right, exposing
 * its data record.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions;

public interface IDefinitionCatalog : IBaseCatalog, IBaseGroupOwner, ILocateableApiObject, IObjectWithCalculatableRight
{
    IDefinitionCatalogData Data { get; }
}
