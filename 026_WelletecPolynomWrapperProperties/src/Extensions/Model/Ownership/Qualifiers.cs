/*
 * Splits a list of property qualifiers into contract property sources and property definitions,
 * and keeps each group beside a parallel list of its identifiers boxed as objects.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using System.Linq;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership
{
	/// <summary>
	/// This is a struct, so copies of it share the same four list instances.
	/// </summary>
	public struct Qualifiers
	{
		public Qualifiers(IList<IPropertyQualifier> qualifiers)
		{
			// Distinct drops repeated sources by their equality before the ids are taken, so
			// ContractPropertySourceIds lines up one-to-one with ContractPropertySources.
			ContractPropertySources = new List<IContractPropertySource>(qualifiers.OfType<IContractPropertySource>().Distinct());
			ContractPropertySourceIds = new List<Object>(ContractPropertySources.Select(t => (object)t.Identifier));


			PropertyDefinitions = new List<IPropertyDefinition>(qualifiers.OfType<IPropertyDefinition>());
			PropertyDefinitionIds = new List<object>(qualifiers.Select(t => (object)t.Identifier));
		}

		public List<IContractPropertySource> ContractPropertySources { get; }

		public List<object> ContractPropertySourceIds { get; }

		public List<IPropertyDefinition> PropertyDefinitions { get; }

		public List<object> PropertyDefinitionIds { get; }
	}
}
