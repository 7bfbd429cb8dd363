/*
 * Client-side proxy for a concept object held by a remote Polynom API: its properties and methods
 * forward to ProxyClient or to base ApiObject helpers, keyed by metadata entries on Meta.Concept
 * or on the interface metadata it implements. Scalar values live in private backing fields that
 * RequestData and SendData receive by ref, and collection fields are passed by ref to
 * EnsureManagedCollection. SetValue and GetValue let the base class write or read those backing
 * fields by a byte index. Scope operations wrap this concept and another scope in a
 * DynamicPropertyOwnerScope instead of computing anything locally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Enumerators;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using ApiM = Welletec.Polynom.Api.Metadata.Meta.Meta;

namespace Welletec.Polynom.Api.Objects
{
	/// <summary>
	/// Besides its own members, the concept answers contract calls (IntfContract keys) and
	/// property-owner scope calls (IntfPropertyOwnerScope keys), all typed as IConcept when sent
	/// through ProxyClient.
	/// </summary>
	internal class Concept: ApiObject, IConcept, IAbleToHaveChangeableName, IAbleToHaveId
	{
		private string _name;
		private string _code;
		private RtfString _description;
		private IReadOnlyList<IStatisticItem> _statistic;
		private ManagedApiCollection _allPropertySources;
		private ManagedApiCollection _contractPropertySources;
		private ManagedApiCollection _propertySources;
		private ManagedApiCollection _appointers;
		private ManagedApiCollection _linkDefinitionEnds;
		private IConcept _superConcept;
		private ManagedApiCollection _subConcepts;
		private ManagedApiCollection _conceptPropertySources;
		private string _absoluteCode;
		private ManagedApiCollection _allSuperConcepts;
		private ManagedApiCollection _allSubConcepts;
		private Guid _id;

		/// <summary>
		/// The RtfString is created here, before any request, because the Description getter and
		/// SetValue both write its InnerValue directly and would hit a null reference without it.
		/// </summary>
		public Concept(ApiObjectMeta apiObjectMeta, int objectId): base(apiObjectMeta, objectId)
		{
			_description = new RtfString(this, Meta.Concept, Meta.IntfAbleToHaveDescription.Description);
		}


		/// <summary>
		/// The key pairs Meta.Concept with the interface member; _name goes by ref so RequestData
		/// can fill it and SendData can update the same field on assignment.
		/// </summary>
		public string Name
		{
			get { return this.RequestData(Meta.Concept, Meta.IntfAbleToHaveChangeableName.Name, ref _name); }
			set { this.SendData(Meta.Concept, Meta.IntfAbleToHaveChangeableName.Name, ref _name, value); }
		}

		public string Code
		{
			get { return this.RequestData(Meta.Concept, Meta.IntfCodeableApiObject.Code, ref _code); }
			set { this.SendData(Meta.Concept, Meta.IntfCodeableApiObject.Code, ref _code, value); }
		}

		public IRtfString Description
		{
			get
			{
				// RequestData writes the text into the wrapper's InnerValue by ref, and the same
				// RtfString instance is returned on every read.
				this.RequestData(Meta.Concept, Meta.IntfAbleToHaveDescription.Description, ref _description.InnerValue);
				return _description;
			}
		}

		// The description's text as IAbleToHaveDescription gives it: the rich text's value.
		string IAbleToHaveDescription.Description
		{
			get => Description.Value;
			set => Description.Value = value;
		}

		/// <summary>
		/// Not cached in a managed collection: each read asks ProxyClient for a fresh read-only
		/// collection of statistic items.
		/// </summary>
		public IReadOnlyList<IStatisticItem> Statistic
		{
			get { return ProxyClient.GetReadOnlyCollection<IStatisticItem, IConcept>(this, Meta.Concept.Statistic); }
		}

		/// <summary>
		/// Each collection getter hands its field by ref to EnsureManagedCollection together with
		/// the metadata member naming the remote list; this one and ContractPropertySources use
		/// IntfContract members, most of the others use Concept members.
		/// </summary>
		public IApiReadOnlyCollection<IPropertySource> AllPropertySources
		{
			get { return this.EnsureManagedCollection<IPropertySource>(ApiM.IntfContract.AllPropertySources, ref _allPropertySources); }
		}

		public IApiReadOnlyCollection<IContractPropertySource> ContractPropertySources
		{
			get { return this.EnsureManagedCollection<IContractPropertySource>(ApiM.IntfContract.ContractPropertySources, ref _contractPropertySources); }
		}

		public IApiReadOnlyCollection<IPropertySource> PropertySources
		{
			get { return this.EnsureManagedCollection<IPropertySource>(ApiM.Concept.PropertySources, ref _propertySources); }
		}

		public IApiReadOnlyCollection<IConceptAppointer> Appointers
		{
			get { return this.EnsureManagedCollection<IConceptAppointer>(ApiM.Concept.Appointers, ref _appointers); }
		}

		public IApiReadOnlyCollection<ILinkDefinitionEnd> LinkDefinitionEnds
		{
			get { return this.EnsureManagedCollection<ILinkDefinitionEnd>(ApiM.IntfLinkScope.LinkDefinitionEnds, ref _linkDefinitionEnds); }
		}

		/// <summary>
		/// Single-key RequestData overload: SuperConcept is a Concept member itself, so no owning
		/// type is passed, unlike Name or AbsoluteCode.
		/// </summary>
		public IConcept SuperConcept
		{
			get { return this.RequestData(ApiM.Concept.SuperConcept, ref _superConcept); }
		}

		public IApiReadOnlyCollection<IConcept> SubConcepts
		{
			get { return this.EnsureManagedCollection<IConcept>(ApiM.Concept.SubConcepts, ref _subConcepts); }
		}

		public IApiReadOnlyCollection<IConceptPropertySource> ConceptPropertySources
		{
			get { return this.EnsureManagedCollection<IConceptPropertySource>(ApiM.Concept.ConceptPropertySources, ref _conceptPropertySources); }
		}

		public string AbsoluteCode
		{
			get { return this.RequestData(ApiM.Concept, ApiM.IntfAbsoluteCodeableApiObject.AbsoluteCode, ref _absoluteCode); }
		}

		public IApiReadOnlyCollection<IConcept> AllSuperConcepts
		{
			get { return this.EnsureManagedCollection<IConcept>(ApiM.Concept.AllSuperConcepts, ref _allSuperConcepts); }
		}

		public IApiReadOnlyCollection<IConcept> AllSubConcepts
		{
			get { return this.EnsureManagedCollection<IConcept>(ApiM.Concept.AllSubConcepts, ref _allSubConcepts); }
		}
		
		/// <summary>
		/// Read-only here; SetValue is the other place that writes _id.
		/// </summary>
		public Guid Id
		{
			get { return this.RequestData(ApiM.Concept, ApiM.IntfAbleToHaveId.Id, ref _id); }
		}

		/// <summary>
		/// The three GetConceptPropertySource overloads each use a distinct metadata method, so the
		/// argument type decides which remote lookup runs: by code, by property definition or by
		/// property source.
		/// </summary>
		public IConceptPropertySource GetConceptPropertySource(string propDefCode)
		{
			return ProxyClient.Execute<IConceptPropertySource, IConcept>(this, ApiM.Concept.GetConceptPropertySourceByPropDefCode, propDefCode);
		}

		public IPropertySource GetPropertySource(string propDefCode)
		{
			return ProxyClient.Execute<IPropertySource, IConcept>(this, ApiM.IntfContract.GetPropertySourceByPropDefCode, propDefCode);
		}

		public IConceptPropertySource GetConceptPropertySource(IPropertyDefinition propertyDefinition)
		{
			return ProxyClient.Execute<IConceptPropertySource, IConcept>(this, ApiM.Concept.GetConceptPropertySourceByPropertyDefinition, propertyDefinition);
		}

		/// <summary>
		/// Optional arguments are forwarded as given, nulls included; the storage type enum is
		/// narrowed to byte before sending, so with the default the remote side receives the
		/// numeric value of Persistent.
		/// </summary>
		public IConcept CreateSubConcept(string name, string code = null, string description = null, Guid? id = null, ObjectStorageType storageType = ObjectStorageType.Persistent)
		{
			return ProxyClient.Execute<IConcept, IConcept>(this, ApiM.Concept.CreateSubConceptByNameAndCodeAndDescriptionAndIdAndStorageType, name,
				code, description, id, (byte)storageType);
		}

		/// <summary>
		/// CanCreatePropertySource and CreatePropertySource overloads share names but each argument
		/// set maps to its own metadata method, so keep every overload paired with its key.
		/// </summary>
		public bool CanCreatePropertySource(IPropertyDefinition definition, ILinkDefinitionEnd linkDefinitionEnd)
		{
			return ProxyClient.Execute<bool, IConcept>(this, ApiM.IntfContract.CanCreatePropertySourceByDefinitionAndLinkDefinitionEnd, definition, linkDefinitionEnd);
		}

		public IPropertySource CreatePropertySource(IPropertyDefinition definition, Guid? id = null, ObjectStorageType storageType = ObjectStorageType.Persistent)
		{
			return ProxyClient.Execute<IPropertySource, IConcept>(this, ApiM.IntfContract.CreatePropertySourceByDefinitionAndIdAndStorageType, definition, id,
				(byte)storageType);
		}

		public IPropertySource CreatePropertySource(IPropertyDefinition definition, ILinkDefinitionEnd linkDefinitionEnd, Guid? id = null,
			ObjectStorageType storageType = ObjectStorageType.Persistent)
		{
			return ProxyClient.Execute<IPropertySource, IConcept>(this, ApiM.IntfContract.CreatePropertySourceByDefinitionAndLinkDefinitionEndAndIdAndStorageType,
				definition, linkDefinitionEnd, id, (byte)storageType);
		}

		public IPropertySource CreatePropertySource(ILinkDefinitionEnd linkDefinitionEnd, IConceptPropertySource linkedConceptPropertySource, Guid? id = null,
			ObjectStorageType storageType = ObjectStorageType.Persistent)
		{
			return ProxyClient.Execute<IPropertySource, IConcept>(this, ApiM.IntfContract.CreatePropertySourceByLinkDefinitionEndAndLinkedConceptPropertySourceAndIdAndStorageType,
				linkDefinitionEnd, linkedConceptPropertySource, id, (byte)storageType);
		}

		/// <summary>
		/// The type code is resolved now from T and cast to int, while the remote collection
		/// request sits inside the lambda, so it runs only when DirectEnumerable invokes the
		/// factory, not when this method returns.
		/// </summary>
		public IEnumerable<T> GetEnumerable<T>() where T : class, IPropertyOwner
		{
			var objectType = (int)ProxyClient.GetApiObjectType(typeof(T));
			return new DirectEnumerable<T>(() =>
				new DirectEnumerator<T>(ProxyClient, ProxyClient.ExecuteApiDataCollection<T, IConcept>(this, ApiM.IntfPropertyOwnerScope.GetEnumerableWithTypesT,
					objectType)));
		}

		/// <summary>
		/// Unlike GetEnumerable, the object type is passed as GetApiObjectType returns it, with no
		/// int cast, alongside the simplify flag.
		/// </summary>
		public IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T>(bool simplify = false) where T : class, IPropertyOwner
		{
			var objectType = ProxyClient.GetApiObjectType(typeof(T));
			return new DirectEnumerable<IPropertyOwnerScopeItem>(() =>
				new DirectEnumerator<IPropertyOwnerScopeItem>(ProxyClient, ProxyClient.CreatePropertyOwnerScopeItemsEnumerator<IPropertyOwnerScopeItem>(this, simplify, objectType)));
		}

		/// <summary>
		/// Except, Intersect and Union always pass LinkedWithOptions.Any; only LinkedWith forwards
		/// the caller's options.
		/// </summary>
		public IPropertyOwnerScope Except(IPropertyOwnerScope scope)
		{
			return DynamicPropertyOwnerScope.Create(ProxyClient, this, scope, ApiM.ExceptPropertyOwnerScope, LinkedWithOptions.Any);
		}

		public IPropertyOwnerScope Intersect(IPropertyOwnerScope scope)
		{
			return DynamicPropertyOwnerScope.Create(ProxyClient, this, scope, ApiM.IntersectPropertyOwnerScope, LinkedWithOptions.Any);
		}

		public IPropertyOwnerScope Union(IPropertyOwnerScope scope)
		{
			return DynamicPropertyOwnerScope.Create(ProxyClient, this, scope, ApiM.UnionPropertyOwnerScope, LinkedWithOptions.Any);
		}

		public IPropertyOwnerScope LinkedWith(IPropertyOwnerScope scope, LinkedWithOptions options)
		{
			return DynamicPropertyOwnerScope.Create(ProxyClient, this, scope, ApiM.LinkedWithPropertyOwnerScope, options);
		}

		/// <summary>
		/// Goes through the base DeleteThis, whereas DeleteWithSubConcepts runs its own remote
		/// method with no arguments and returns nothing.
		/// </summary>
		public void Delete()
		{
			DeleteThis();
		}

		public bool DeletePropertySource(IPropertySource propertySource)
		{
			return ProxyClient.Execute<bool, IConcept>(this, ApiM.IntfContract.DeletePropertySourceByPropertySource, propertySource);
		}

		public void DeleteWithSubConcepts()
		{
			ProxyClient.Execute<IConcept>(this, ApiM.Concept.DeleteWithSubConcepts);
		}

		public bool Contains(IPropertyOwner propertyOwner)
		{
			return ProxyClient.Execute<bool, IConcept>(this, ApiM.IntfPropertyOwnerScope.ContainsByPropertyOwner, propertyOwner);
		}

		public bool CanCreatePropertySource(IPropertyDefinition definition)
		{
			return ProxyClient.Execute<bool, IConcept>(this, ApiM.IntfContract.CanCreatePropertySourceByDefinition, definition);
		}

		public bool CanCreatePropertySource(ILinkDefinitionEnd linkDefinitionEnd, IConceptPropertySource linkedConceptPropertySource)
		{
			return ProxyClient.Execute<bool, IConcept>(this, ApiM.IntfContract.CanCreatePropertySourceByLinkDefinitionEndAndLinkedConceptPropertySource,
				linkDefinitionEnd, linkedConceptPropertySource);
		}

		public IConceptPropertySource GetConceptPropertySource(IPropertySource propertySource)
		{
			return ProxyClient.Execute<IConceptPropertySource, IConcept>(this, ApiM.Concept.GetConceptPropertySourceByPropertySource, propertySource);
		}

		public IContractRealization GetContractRealization(IPropertyOwner propertyOwner)
		{
			return ProxyClient.Execute<IContractRealization, IConcept>(this, ApiM.IntfContract.GetContractRealizationByPropertyOwner, propertyOwner);
		}

		public bool IsKindOf(IConcept otherConcept)
		{
			return ProxyClient.Execute<bool, IConcept>(this, ApiM.Concept.IsKindOfByOtherConcept, otherConcept);
		}

		public IAppointedConcept GetAppointedConcept(IGroup group)
		{
			return ProxyClient.Execute<IAppointedConcept, IConcept>(this, ApiM.Concept.GetAppointedConceptByGroup, group);
		}

		public IContractPropertySource GetContractPropertySource(IPropertySource propertySource)
		{
			return ProxyClient.Execute<IContractPropertySource, IConcept>(this, ApiM.IntfContract.GetContractPropertySourceByPropertySource, propertySource);
		}

		/// <summary>
		/// Same type-code lookup as GetEnumerable, but ExecuteCollection is called at once and its
		/// collection returned, rather than a deferred enumerable.
		/// </summary>
		public IApiReadOnlyCollection<T> ToCollection<T>() where T : class, IPropertyOwner
		{
			var objectType = (int)ProxyClient.GetApiObjectType(typeof(T));
			return ProxyClient.ExecuteCollection<T, IConcept>(this, ApiM.IntfPropertyOwnerScope.ToCollectionWithTypesT, objectType);
		}

		#region ApiObject implementation
		/// <summary>
		/// The base gets the first chance; then each known member is matched in turn and its
		/// backing field overwritten. False means no member matched this index. The casts throw if
		/// the value has another type, and for Id a null value fails on unboxing.
		/// </summary>
		protected override bool SetValue(byte index, object value)
		{
			if (base.SetValue(index, value))
				return true;

			if (ApiM.IntfAbleToHaveChangeableName.Name.Match(ApiM.Concept, index))
			{
				_name = (string)value;
				return true;
			}

			if (ApiM.IntfCodeableApiObject.Code.Match(ApiM.Concept, index))
			{
				_code = (string)value;
				return true;
			}

			if (ApiM.IntfAbleToHaveDescription.Description.Match(ApiM.Concept, index))
			{
				// The text goes into the existing RtfString instead of replacing it, so instances
				// already returned by Description see the new value.
				_description.InnerValue = (string)value;
				return true;
			}

			if (ApiM.Concept.SuperConcept.Match(index))
			{
				_superConcept = (IConcept)value;
				return true;
			}

			if (ApiM.IntfAbsoluteCodeableApiObject.AbsoluteCode.Match(ApiM.Concept, index))
			{
				_absoluteCode = (string)value;
				return true;
			}

			if (ApiM.IntfAbleToHaveId.Id.Match(ApiM.Concept, index))
			{
				_id = (Guid)value;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Mirrors SetValue for reading but, after the base, covers only name, code and
		/// description; indexes for super concept, absolute code or id return false with value as
		/// the base left it.
		/// </summary>
		protected override bool GetValue(byte index, out object value)
		{
			if (base.GetValue(index, out value))
				return true;

			if (ApiM.IntfAbleToHaveChangeableName.Name.Match(ApiM.Concept, index))
			{
				value = _name;
				return true;
			}

			if (ApiM.IntfCodeableApiObject.Code.Match(ApiM.Concept, index))
			{
				value = _code;
				return true;
			}

			if (ApiM.IntfAbleToHaveDescription.Description.Match(ApiM.Concept, index))
			{
				value = _description.InnerValue;
				return true;
			}

			return false;
		}
		#endregion
	}
}
