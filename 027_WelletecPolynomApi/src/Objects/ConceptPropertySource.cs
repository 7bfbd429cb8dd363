/*
 * Extends the contract property source with statistics, an inheritance flag and an owning concept.
 * IsInherited and Concept are read through RequestData into private fields, which SetValue fills
 * when their index matches. Statistic comes from ProxyClient on every get rather than from a
 * field. The two methods send their arguments to ProxyClient.Execute under a meta entry for each
 * operation and return nothing.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects
{
	internal class ConceptPropertySource : ContractPropertySource, IConceptPropertySource, IContractPropertySource, ISinglePropertyValueOwner, IPropertyValueOwner, IApiObject, IApiEntity, INotifyPropertyChanged, IPropertyQualifier, IAbleToHaveId, IAbsoluteCodeableApiObject, IFormulaTargetQualifier, ISearchConditionTargetQualifier
	{
		private IReadOnlyList<IStatisticItem> _statistic;
		private bool _isInherited;
		private IConcept _concept;

		public ConceptPropertySource(ApiObjectMeta apiObjectMeta, int objectId)
			: base(apiObjectMeta, objectId)
		{
		}

		public IReadOnlyList<IStatisticItem> Statistic
		{
			get { return ProxyClient.GetReadOnlyCollection<IStatisticItem, IConceptPropertySource>(this, Meta.ConceptPropertySource.Statistic); }
		}

		public bool IsInherited
		{
			get { return RequestData(Meta.ConceptPropertySource.IsInherited, ref this._isInherited); }
		}

		public IConcept Concept
		{
			get { return RequestData(Meta.ConceptPropertySource.Concept, ref this._concept); }
		}

		public void AssignLinkedProperty(ILinkable otherEndLinkableItem, ILinkable thisEndLinkableItem)
		{
			ProxyClient.Execute<IConceptPropertySource>(this, Meta.ConceptPropertySource.AssignLinkedPropertyByOtherEndLinkableItemAndThisEndLinkableItem, otherEndLinkableItem, thisEndLinkableItem);
		}

		public void SetDisplayNameIncludingInheritors(string newDisplayName)
		{
			ProxyClient.Execute<IConceptPropertySource>(this, Meta.ConceptPropertySource.SetDisplayNameIncludingInheritorsByNewDisplayName, newDisplayName);
		}

		protected override bool SetValue(byte index, object value)
		{
			// Base indexes are checked first, so only indexes that no base class claims reach the
			// checks below.
			if (base.SetValue(index, value))
				return true;

			if (Meta.ConceptPropertySource.IsInherited.Match(index))
			{
				// Unboxing throws if value is null or is not a bool.
				this._isInherited = (bool)value;
				return true;
			}

			if (Meta.ConceptPropertySource.Concept.Match(index))
			{
				this._concept = (IConcept)value;
				return true;
			}

			// False tells the caller that neither this class nor its bases own a property at this
			// index.
			return false;
		}
	}
}
