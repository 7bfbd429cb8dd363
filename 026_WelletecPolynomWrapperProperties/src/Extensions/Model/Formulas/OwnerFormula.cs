/*
 * Wraps an owner-formula data record as a model object, with each property reading or writing that
 * record. Properties that return model objects ask a registry factory for a wrapper of the stored
 * data on every get, and nothing is cached here. Setters store only the given object's data, or
 * null when given null. Member-change events from the data are raised again as property-changed
 * notifications under the same member names.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas
{
	public class OwnerFormula : ModelObject, IOwnerFormula
	{
		private readonly IPropertiesModelRegistry _registry;

		public OwnerFormula(IOwnerFormulaData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
			: base(data, subscriptionsManager, registry)
		{
			_registry = registry;
		}
        public IOwnerFormulaData Data => (IOwnerFormulaData)base.Data;

        public bool UsePropValue
		{
			get { return Data.UsePropValue; }
			set { Data.UsePropValue = value; }
		}

		public IContractPropertySource DirectFormulaSource
		{
			get { return (IContractPropertySource)_registry.ModelObjectsFactory.Create(Data.DirectFormulaSource); }
			set { Data.DirectFormulaSource = value?.Data; }
		}

		public IFormula Formula
		{
			// Formulas come from the formulas package's own factory, not the general factory used
			// by the other getters.
			get { return _registry.FormulasPackageRegistry.ModelObjectsFactory.CreateFormula(Data.Formula); }
			set { Data.Formula = value?.Data; }
		}

		public IPropertyOwner FormulaOwner
		{
			get { return (IPropertyOwner)_registry.ModelObjectsFactory.Create(Data.FormulaOwner); }
			set { Data.FormulaOwner = value?.Data; }
		}

		public void Delete()
		{
			Data.PrivateDelete();
		}

		/// <summary>
		/// Only the four member names below raise a notification here; any other name is handled by
		/// the base handler alone.
		/// </summary>
		protected override void ProcessMemberChangedEvent(string memberName)
		{
			base.ProcessMemberChangedEvent(memberName);

			switch (memberName)
			{
				case nameof(UsePropValue):
					OnPropertyChanged(nameof(UsePropValue));
					break;
				case nameof(DirectFormulaSource):
					OnPropertyChanged(nameof(DirectFormulaSource));
					break;
				case nameof(Formula):
					OnPropertyChanged(nameof(Formula));
					break;
				case nameof(FormulaOwner):
					OnPropertyChanged(nameof(FormulaOwner));
					break;
			}
		}
	}
}
