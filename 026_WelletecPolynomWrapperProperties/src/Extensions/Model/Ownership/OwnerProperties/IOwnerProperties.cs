/*
 * Publishes one owner's property set. Properties can be looked up by definition code and contract,
 * by contract property source, by qualifier or list of qualifiers, or by formula.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using System.Collections.Generic;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;

public interface IOwnerProperties : IPublisher
{
    List<IProperty> Properties { get; }


    IProperty GetProperty(string propDefCode, IContract concept);

    IProperty GetConceptualProperty(IContractPropertySource contractPropertySource);

    /// <summary>
    /// canAdd and subscribe both default to true, so a caller who wants neither must pass false
    /// explicitly.
    /// </summary>
    IProperty GetProperty(IPropertyQualifier propertyQualifier, bool canAdd = true, bool subscribe = true);
    List<IProperty> GetAllSuitableProperties(IPropertyQualifier qualifier);

    IList<IProperty> GetProperties(IList<IPropertyQualifier> propertyQualifiers, bool canAdd = true, bool subscribe = true);

    /// <summary>
    /// forceFull defaults to false, so a plain Refresh() call never asks for a full refresh.
    /// </summary>
    void Refresh(bool forceFull = false);
    IList<IProperty> GetFormulaProperties(IFormula formula);
}
