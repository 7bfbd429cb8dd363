/*
 * Exposes an IDocumentData record as a model document: stored fields such as applicability, unique
 * id, creation date and serial numbers are read from Data, and their setters write to Data and
 * then mirror any real change into a conceptual property under the document concept. In the other
 * direction, OnPropertyValueChanged copies property edits back into Data through the private
 * direct setters rather than the public ones. Behaviors built in the constructor handle unique
 * ids, serial numbers and files. Owner links are role objects kept on Data, from which filtered
 * owner and element collections are derived and recalculated through subscriptions. Moving to
 * another group recalculates serial numbers level by level, and copying can carry over property
 * values and files and pick a free name.
 */
using Polynom.Values;
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Helpers;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.DateTimeProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Enum;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TextBasedProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ClassIds;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents.Exceptions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.SerialNumbersPackage;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Security;
using Welletec.Polynom.Wrapper.Security.Extensions.Model.Recent;
using Members = Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Subscriptions = Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents
{
	public class Document :
		GroupPropertyOwner,
		IDocument,
		ISecuritableElement, ILocateableApiObject,
		ISerialNumberOwner,
		IAbleToHaveUniqueId,
		IAbleToBeRecent,
		IObjectWithCalculatableRight,
		IFilesOwner,
		IInNeedToCompleteCreate
	{
		/// <summary>
		/// Each behavior field below is created once by the constructor from a registry factory, is
		/// handed this document, and receives the calls that the matching public members delegate
		/// to it.
		/// </summary>
		private readonly IAbleToHaveUniqueIdBehavior _ableToHaveUniqueIdBehavior;
		private readonly IFilesOwnerBehavior _filesOwnerBehavior;
		private readonly IPropertiesModelRegistry _registry;
		private readonly ISerialNumberOwnerBehavior _serialNumberOwnerBehavior;
		/// <summary>
		/// Designation member and property are created on first access and then cached for the
		/// document's lifetime.
		/// </summary>
		private Members.ICalculatedMember<string> _designationMember;
		private IConceptualProperty _designationProperty;
		/// <summary>
		/// Collection members are held through weak references that the MembersFactory Ensure calls
		/// receive by ref, so each access either reuses the member or creates a new one.
		/// </summary>
		private WeakReference<Members.IStoredCollectionMember<IDocumentOwner>> _documentOwnerMember;
		private WeakReference<Members.ICalculatedCollectionMember<IDocumentOwner>> _documentOwnersMember;
		private IElementSecurity _elementSecurity;
		private WeakReference<Members.ICalculatedCollectionMember<IElement>> _elementsMember;
		private WeakReference<Members.IStoredCollectionMember<IOwnedDocument>> _ownerDocumentsDataMember;

		public static string LocationClassId => "DocumentData";

		public static Engine.Runtimemodel.Interfaces.IRunTimeClass LocationDataRunTimeClass => DocumentData.RunTimeClass();

		/// <summary>
		/// The base constructor runs first; _registry must be assigned before the three behaviors,
		/// because each factory is reached through it.
		/// </summary>
		public Document(IDocumentData data, IPropertiesModelRegistry registry, Subscriptions.ISubscriptionsManager subscriptionsManager) : base(data, registry, subscriptionsManager)
		{
			_registry = registry;
			_ableToHaveUniqueIdBehavior = _registry.ClassIdsPackageRegistry.ModelObjectsFactory.CreateAbleToHaveUniqueIdBehavior(this, _registry.ClassIdsPackageRegistry);
			_serialNumberOwnerBehavior = _registry.SerialNumbersPackageRegistry.ModelObjectsFactory.CreateSerialNumberOwnerBehavior(this);
			_filesOwnerBehavior = _registry.DocumentsPackageRegistry.ModelObjectsFactory.CreateFilesOwnerBehavior(this);
		}

		private IConcept DocumentConcept => _registry.ConceptsPackageRegistry.DocumentConcept;

		private IEnumPropertyDefinition DocumentTypePropertyDefinition => _registry.PropertyDefinitionsPackageRegistry.DocumentTypePropDef;

		private IDateTimePropertyDefinition DateOfCreationPropertyDefinition => _registry.PropertyDefinitionsPackageRegistry.DateOfCreationPropDef;

		/// <summary>
		/// Built on first use with three callbacks: DeriveDesignation reads the string out of
		/// DesignationProperty, SubscribeDesignation makes that property the change source, and
		/// ReverseDeriveDesignation turns an assignment to Designation into a property assignment.
		/// </summary>
		private Members.ICalculatedMember<string> DesignationMember => _designationMember ?? (_designationMember = MembersFactory.CreateCalculatedMember(this, DeriveDesignation, $"{nameof(Designation)}", SubscribeDesignation, ReverseDeriveDesignation));

		public new IDocumentData Data => (IDocumentData)base.Data;

		public IModelCollection<IFile> Files => _filesOwnerBehavior.Files;

		public IFile AddFile(byte[] body, string name, Guid id)
		{
			return _filesOwnerBehavior.AddFile(body, name, id);
		}

		public void DeleteFile(IFile file)
		{
			_filesOwnerBehavior.DeleteFile(file);
		}

		public ApplicabilityKind Applicability
		{
			get { return Data.Applicability; }
			// The stored value is compared before and after the write, so assigning the current
			// value again leaves ApplicabilityProperty untouched.
			set
			{
				var previousValue = Applicability;
				SetApplicabilityDirectly(value);

				var currentValue = Applicability;
				if (previousValue != currentValue)
					ApplicabilityProperty.Assign(_registry.ApplicablePackageRegistry.GetEnumPropertyValueProxy(currentValue));
			}
		}

		public string UniqueId
		{
			get => Data.UniqueId;
			set
			{
				var oldValue = UniqueId;
				// BeforeSetValueUniqueId may alter the incoming value; the stored result, not the
				// argument, is compared with the old id, and AfterSetValueUniqueId runs only when
				// it differs.
				Data.UniqueId = _ableToHaveUniqueIdBehavior.BeforeSetValueUniqueId(value);
				var newValue = UniqueId;
				if (oldValue != newValue)
					_ableToHaveUniqueIdBehavior.AfterSetValueUniqueId(newValue);
			}
		}

		public DateTime CreationDate
		{
			get => Data.DateOfCreation;
			// Same pattern as Applicability: Data is written first, and DateOfCreationProperty is
			// assigned only when the stored date actually changed.
			set
			{
				var oldValue = CreationDate;
				SetDateOfCreationDirect(value);
				var newValue = CreationDate;
				if (oldValue != newValue)
				{
					DateOfCreationProperty.Assign(new DateTimePropertyValueProxy(newValue, true, _registry.CommonModelRegistry));
				}
			}
		}

		public string Designation
		{
			get => DesignationMember.Value;
			set => DesignationMember.Value = value;
		}

		public new IDocumentGroup OwnerGroup
		{
			get => (IDocumentGroup)base.OwnerGroup;
			set => base.OwnerGroup = value;
		}

		/// <summary>
		/// Owners from the stored DocumentOwner collection that pass the main objects filter;
		/// recalculated when any publisher from SubscribeDocumentOwners fires.
		/// </summary>
		public IModelCollection<IDocumentOwner> DocumentOwners => MembersFactory.EnsureCalculatedCollectionMember(ref _documentOwnersMember, this, DeriveDocumentOwners, SubscribeDocumentOwners).Collection;

		/// <summary>
		/// Derived from DocumentOwners, so filtered-out owners never appear here either; only
		/// IElement owners, ordered by Name.
		/// </summary>
		public IModelCollection<IElement> Elements => MembersFactory.EnsureCalculatedCollectionMember(ref _elementsMember, this, DeriveElements, SubscribeElements).Collection;

		/// <summary>
		/// Unfiltered stored owner collection taken straight from Data.DocumentOwner.
		/// </summary>
		public IModelCollection<IDocumentOwner> DocumentOwner => MembersFactory.EnsureStoredCollectionMember(ref _documentOwnerMember, Data.DocumentOwner, this).Collection;

		/// <summary>
		/// The role data returned by Data is wrapped in a new model object by the documents
		/// factory; a null owner passes null down to Data.
		/// </summary>
		public IOwnedDocument EnsureRoleDocumentOwner(IDocumentOwner obj)
		{
			return _registry.DocumentsPackageRegistry.ModelObjectsFactory.CreateOwnerDocuments(Data.EnsureRoleDocumentOwner(obj?.Data));
		}

		public IOwnedDocument GetRoleDocumentOwner(IDocumentOwner obj)
		{
			return _registry.DocumentsPackageRegistry.ModelObjectsFactory.CreateOwnerDocuments(Data.GetRoleDocumentOwner(obj?.Data));
		}

		public bool RemoveRoleDocumentOwner(IDocumentOwner obj)
		{
			return Data.RemoveRoleDocumentOwner(obj?.Data);
		}

		/// <summary>
		/// Created on first access and cached; the rights methods further down delegate to it.
		/// </summary>
		public IElementSecurity ElementSecurity => _elementSecurity ?? (_elementSecurity = _registry.CatalogizationPackageRegistry.ModelObjectsFactory.CreateElementSecurity(this));

		public IModelCollection<IOwnedDocument> OwnerDocumentsData => MembersFactory.EnsureStoredCollectionMember(ref _ownerDocumentsDataMember, Data.OwnedDocumentData, this).Collection;

		ISerialNumberOwnerData ISerialNumberOwner.Data => Data;

		public ISerialNumbers SerialNumbers
		{
			// Every read builds a new wrapper around Data.SerialNumbers; the setter stores only
			// the wrapped data, and null clears it.
			get => _registry.SerialNumbersPackageRegistry.ModelObjectsFactory.CreateSerialNumbers(Data.SerialNumbers);
			set => Data.SerialNumbers = value?.Data;
		}

		/// <summary>
		/// Создаются серийные номера, пересчитывается уникальный идентификатор и устанавливается первоначальное значение типа документа
		/// </summary>
		public void CompleteCreate()
		{
			// Serial numbers are created and stored before the unique id is recalculated; the
			// document type then defaults to the first item of its enum definition, and First
			// throws InvalidOperationException if that definition has no items.
			SerialNumbers = _registry.SerialNumbersPackageRegistry.CreateSerialNumbers(this);

			RecalculateUniqueId();
			var firstItem = DocumentTypePropertyDefinition.Items.First();
			DocumentTypeProperty.Assign(new EnumPropertyValueProxy(new EnumItem(firstItem.Value), _registry.CommonModelRegistry));
		}

		/// <summary>
		/// Помечает привязанные элементы и группы как изменённые
		/// </summary>
		public void PrepareDelete()
		{
			// Walks the unfiltered stored owners; only elements and groups are registered as
			// auto-modified, and other owner kinds are skipped.
			foreach (var documentOwner in DocumentOwner)
			{
				if (documentOwner is IElement || documentOwner is IGroup)
					_registry.RegisterAutoModifiedObject(documentOwner);
			}
		}

		public override IProperty TileImage => null;

		/// <summary>
		/// Runs after property values change, including those assigned by the setters above, and
		/// writes the value back into Data without going through those setters again.
		/// </summary>
		public override void OnPropertyValueChanged(IPropertyValue oldPropertyValue, IPropertyValue newPropertyValue,
			IContract concept, IPropertyDefinition propDef)
		{
			base.OnPropertyValueChanged(oldPropertyValue, newPropertyValue, concept, propDef);

			// Creation date is taken only from the document's builtin concepts; a null new value
			// stores default(DateTime), and the return skips the applicability check.
			if (_registry.ConceptsPackageRegistry.GetDocumentBuiltinConcepts().Contains(concept) &&
			    propDef == DateOfCreationPropertyDefinition)
			{
				SetDateOfCreationDirect(((IDateTimePropertyValue)newPropertyValue)?.Value ?? new DateTime());
				return;
			}

			// Applicability is matched by definition alone, whatever the concept.
			if (propDef == _registry.PropertyDefinitionsPackageRegistry.ApplicabilityPropDef)
			{
				SetApplicabilityDirectly(_registry.ApplicablePackageRegistry.GetApplicabilityKind(newPropertyValue));
			}
		}

		/// <summary>
		/// The only conceptual property here that is cached and built with
		/// OwnerPropertyOptions.Default; the others are rebuilt on each access with
		/// DefaultNoEvents.
		/// </summary>
		public IConceptualProperty DesignationProperty => _designationProperty ?? (_designationProperty = CreateDocumentConceptualProperty(_registry.PropertyDefinitionsPackageRegistry.DesignationPropDef, OwnerPropertyOptions.Default));

		public IConceptualProperty DateOfCreationProperty => CreateDocumentConceptualProperty(DateOfCreationPropertyDefinition, OwnerPropertyOptions.DefaultNoEvents);

		public IConceptualProperty DocumentTypeProperty => CreateDocumentConceptualProperty(_registry.PropertyDefinitionsPackageRegistry.DocumentTypePropDef, OwnerPropertyOptions.DefaultNoEvents);

		/// <summary>
		/// Idempotent: an existing role means nothing is created and the owner is not marked
		/// modified.
		/// </summary>
		public void LinkDocumentToOwner(IDocumentOwner documentOwner)
		{
			var doc = GetRoleDocumentOwner(documentOwner);
			if (doc != null) return;

			EnsureRoleDocumentOwner(documentOwner);
			if (documentOwner is IElement || documentOwner is IGroup)
				_registry.RegisterAutoModifiedObject(documentOwner);
		}

		/// <summary>
		/// Returns false when no role links this owner; otherwise it deletes the role object, marks
		/// an element or group owner modified and returns true.
		/// </summary>
		public bool UnlinkDocumentFromOwner(IDocumentOwner documentOwner)
		{
			var doc = GetRoleDocumentOwner(documentOwner);
			if (doc == null) return false;

			doc.Delete();
			if (documentOwner is IElement || documentOwner is IGroup)
				_registry.RegisterAutoModifiedObject(documentOwner);
			return true;
		}

		/// <summary>
		/// Identifiers come from the current group, so this must run after OwnerGroup is set; next
		/// defaults to false.
		/// </summary>
		public void SetSerialNumbers(SerialNumberFlags flags, bool next = false)
		{
			_serialNumberOwnerBehavior.SetSerialNumbers(GetSerialNumberIdentifiers(), next, flags);
		}

		/// <summary>
		/// Sets a single level; any flags value other than these four exact cases, including a
		/// combination of them, throws ArgumentOutOfRangeException.
		/// </summary>
		public void SetSerialNumber(SerialNumberFlags flags, int number)
		{
			var serialNumberContent = GetSerialNumberIdentifiers();
			switch (flags)
			{
				case SerialNumberFlags.Vault:
					_serialNumberOwnerBehavior.SetSerialNumberInVault(number);
					break;
				case SerialNumberFlags.Group:
					_serialNumberOwnerBehavior.SetSerialNumberInGroup(serialNumberContent.Group, number);
					break;
				case SerialNumberFlags.Catalog:
					_serialNumberOwnerBehavior.SetSerialNumberInCatalog(serialNumberContent.Catalog, number);
					break;
				case SerialNumberFlags.Reference:
					_serialNumberOwnerBehavior.SetSerialNumberInReference(serialNumberContent.Reference, number);
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(flags), flags, null);
			}
		}

		public void DirectSetSerialNumbers(int vaultNumber, int referenceNumber, int catalogNumber, int groupNumber)
		{
			_serialNumberOwnerBehavior.DirectSetSerialNumbers(GetSerialNumberIdentifiers(), vaultNumber, referenceNumber,
				catalogNumber, groupNumber);
		}

		/// <summary>
		/// Перемещение документа в другую группу
		/// </summary>
		/// <param name="value">Новая группа</param>
		public override void MoveTo(IMultiGroup value)
		{
			// Only document groups are accepted; any other IMultiGroup throws before anything
			// changes.
			if (!(value is IDocumentGroup group))
				throw new CannotMoveDocumentToDocumentGroupException(ExceptionMessagesResources
						.CannotMoveDocumentToDocumentGroup);

			var oldGroup = OwnerGroup;
			if (oldGroup == group)
				return;

			// Both comparisons are taken before OwnerGroup is replaced, because afterwards they
			// would read the new group. Example: moving between two groups of the same catalog
			// leaves both false, so only the group-level serial number is recalculated.
			var changeCatalog = oldGroup?.ParentCatalog != group.ParentCatalog; // сравнение каталога старой группы с каталогом новой
			var changeReference = oldGroup?.ParentCatalog?.Reference != group.ParentCatalog?.Reference; // сравнение номенклатуры в старом каталоге с номенклатурой в новом 

			OwnerGroup = group;

			// Перерасчет серийных номеров
			SetSerialNumbers(SerialNumberFlags.Group);
			OwnerGroup.RealizeMandatoryContractsFor(this); // ссылается на OwnerGroup, поэтому расположен после его установки
			if (changeCatalog)
				SetSerialNumbers(SerialNumberFlags.Catalog);
			if (changeReference)
				SetSerialNumbers(SerialNumberFlags.Reference);

			// The document itself is marked modified after the move.
			_registry.RegisterAutoModifiedObject(this);
		}

		/// <summary>
		/// Проверить настройки перемещения документа в заданную группу
		/// </summary>
		/// <param name="value">Новая группа</param>
		public override bool CanMoveTo(IMultiGroup value)
		{
			// Same checks as MoveTo, but reported as false instead of thrown; the target group
			// then decides whether it accepts this document.
			if (!(value is IDocumentGroup group))
				return false;

			var currentGroup = OwnerGroup;
			if (currentGroup == group)
				return false;

			return currentGroup == group || group.CanMoveElementToThisGroup(this);
		}

		public override Right GetRightForPropertyByContractPropertySource(IContractPropertySource contractPropertySource)
		{
			return ElementSecurity.GetRightForPropertyByContractPropertySource(contractPropertySource);
		}

		public override IReadOnlyCollection<Subscriptions.IPublisher>
			GetRightByContractPropertySourceChangedEventPublishers(IContractPropertySource contractPropertySource)
		{
			return ElementSecurity.GetRightByContractPropertySourceChangedEventPublishers(contractPropertySource);
		}

		/// <summary>
		/// Casts the owner group; a null group stays null, and a group that does not implement
		/// IGroupWithSecurity throws InvalidCastException.
		/// </summary>
		public IGroupWithSecurity GroupWithSecurity => (IGroupWithSecurity)OwnerGroup;

		public ISecuritableElement ParentSecuritableElement => null;

		/// <summary>
		/// Files are the document's child securitable elements, and it has no securitable parent.
		/// </summary>
		public IModelCollection<ISecuritableElement> ChildSecuritableElements => Files;

		public Right Right => Data.Right;

		public IConceptualProperty UniqueIdProperty => CreateDocumentConceptualProperty(_registry.PropertyDefinitionsPackageRegistry.UniqueIdPropDef, OwnerPropertyOptions.DefaultNoEvents);

		public void RecalculateUniqueId()
		{
			_ableToHaveUniqueIdBehavior.RecalculateUniqueId();
		}

		LocationableObjectInfo ILocateableApiObject.LocationableObjectInfo => new DocumentLocationableObjectInfo(this);

		/// <summary>
		/// Deletes only the data; marking linked owners as modified is left to PrepareDelete.
		/// </summary>
		public void Delete()
		{
			Data.PrivateDelete();
		}

		/// <summary>
		/// Chain group → catalog → reference; with no owner group, all three parts are null.
		/// </summary>
		public SerialNumberContent GetSerialNumberIdentifiers()
		{
			var group = OwnerGroup;
			var catalog = group?.ParentCatalog;
			return new SerialNumberContent(catalog?.Reference, catalog, group);
		}

		IAbleToBeRecentData IAbleToBeRecent.Data => Data;

		IFilesOwnerData IFilesOwner.Data => Data;

		private void SetApplicabilityDirectly(ApplicabilityKind value)
		{
			Data.Applicability = value;
		}

		private void SetDateOfCreationDirect(DateTime value)
		{
			Data.DateOfCreation = value;
		}

		private IEnumerable<IDocumentOwner> DeriveDocumentOwners()
		{
			// Where is deferred, so the filter is applied when the derived collection is
			// enumerated.
			return DocumentOwner.Where(t => _registry.MainObjectsFilter.ShouldBeShown(t));
		}

		/// <summary>
		/// Null when the designation property has no value.
		/// </summary>
		private string DeriveDesignation()
		{
			return ((IStringPropertyValue)DesignationProperty.Value)?.Value;
		}

		private Subscriptions.IPublisher SubscribeDesignation()
		{
			return DesignationProperty;
		}

		private IEnumerable<IElement> DeriveElements()
		{
			return DocumentOwners.OfType<IElement>().OrderBy(t => t.Name);
		}

		/// <summary>
		/// Order of scopes: parent groups and catalog nodes with their ancestor groups (duplicates
		/// removed by Union), then catalogs of the document groups found, then their references,
		/// then realized contracts with their ancestors.
		/// </summary>
		protected override IEnumerable<IOwnerScope> DeriveScopes()
		{
			var result = new List<IOwnerScope>();
			// Сначала все родительские группы
			result.AddRange(
				AllParentNodes.Union(MultiCatalogNode).Union(MultiCatalogNode.SelectMany(t => t.AllParentNodes.OfType<IMultiGroup>())).OfType<IOwnerScope>());

			// Затем каталоги
			var catalogs = result.OfType<IDocumentGroup>().Select(t => t.ParentCatalog).Distinct().ToList();
			result.AddRange(catalogs);

			// Затем номенклатуры
			result.AddRange(catalogs.Select(t => t.Reference).Distinct());
			result.AddRange(PropertyValueOwnerBehavior.GetRealizedContractsAndAllAncestorsForConcepts());
			return result;
		}

		/// <summary>
		/// Always reports success after assigning the new string to the designation property.
		/// </summary>
		private bool ReverseDeriveDesignation(string value)
		{
			DesignationProperty.Assign(new StringPropertyValueProxy(value, _registry.CommonModelRegistry));
			return true;
		}

		/// <summary>
		/// Recalculates on changes to the stored owner collection, to the filter options and to the
		/// filter state of each current owner that is a model object.
		/// </summary>
		private IList<Subscriptions.IPublisher> SubscribeDocumentOwners()
		{
			var res = new List<Subscriptions.IPublisher> { DocumentOwner };
			res.AddRange(_registry.MainObjectsFilter.GetFilterOptionsPublishers());
			res.AddRange(_registry.MainObjectsFilter.GetFilteredObjectsPublishers(DocumentOwner.OfType<IModelObject>().ToList()));
			return res;
		}

		private Subscriptions.IPublisher SubscribeElements()
		{
			return DocumentOwners;
		}

		/// <summary>
		/// Publishers for the same inputs that DeriveScopes reads; the MemberProxy on OwnerGroup
		/// makes a group change trigger recalculation.
		/// </summary>
		protected override IList<Subscriptions.IPublisher> SubscribeScopes()
		{
			var res = new List<Subscriptions.IPublisher>
			{
				MultiCatalogNode
			};
			// Adds the AllParentNodes collection of each catalog node, captured as they are at
			// this moment.
			res.AddRange(MultiCatalogNode.Select(t => t.AllParentNodes));
			res.Add(AllParentNodes);
			res.Add(new MemberProxy(this, nameof(OwnerGroup)));
			res.Add(RealizedContracts);
			return res;
		}

		/// <summary>
		/// Maps data member names to the matching model property names so that listeners of this
		/// document see the change.
		/// </summary>
		protected override void ProcessMemberChangedEvent(string memberName)
		{
			base.ProcessMemberChangedEvent(memberName);
			switch (memberName)
			{
				case nameof(Data.Applicability):
					OnPropertyChanged("Applicability");
					break;
				case nameof(Data.UniqueId):
					OnPropertyChanged(nameof(UniqueId));
					break;
				case nameof(Data.DateOfCreation):
					OnPropertyChanged(nameof(CreationDate));
					break;
				case nameof(Data.SerialNumbers):
					OnPropertyChanged(nameof(SerialNumbers));
					break;
			}
		}

		protected override IConceptualProperty GetNameProperty()
		{
			return CreateDocumentConceptualProperty(_registry.PropertyDefinitionsPackageRegistry.NamePropDef, OwnerPropertyOptions.DefaultNoEvents);
		}

		protected override IConceptualProperty GetDescriptionProperty()
		{
			return CreateDocumentConceptualProperty(_registry.PropertyDefinitionsPackageRegistry.DescriptionPropDef, OwnerPropertyOptions.DefaultNoEvents);
		}

		/// <summary>
		/// Every document property is created under DocumentConcept; the default options suppress
		/// events.
		/// </summary>
		private IConceptualProperty CreateDocumentConceptualProperty(
			IPropertyDefinition propertyDefinition, OwnerPropertyOptions options = OwnerPropertyOptions.DefaultNoEvents)
		{
			return _registry.OwnershipPackageRegistry.ModelObjectsFactory.CreateConceptualProperty(this, _registry.ConceptsPackageRegistry.DocumentConcept, propertyDefinition, options);
		}

		/// <summary>
		/// Base copying runs first, and the target is treated as an IDocument.
		/// </summary>
		protected override void CopyGroupPropertyOwner(IGroupPropertyOwner copyOfGroupPropertyOwner,
			string nameOfTheCopy, ClassificationItemCopyingOptions options, ICheckProtectionCallback checkProtectionCallback, bool checkScopes)
		{
			base.CopyGroupPropertyOwner(copyOfGroupPropertyOwner, nameOfTheCopy, options, checkProtectionCallback, checkScopes);
			var element = (IDocument)copyOfGroupPropertyOwner;
			if (options.HasFlag(ClassificationItemCopyingOptions.PropertyValues))
			{
				// Copied through the target's setters, so its conceptual properties are updated as
				// well as its data.
				element.CreationDate = CreationDate;
				element.Designation = Designation;
				element.DocumentTypeProperty.Assign(DocumentTypeProperty.Value);
			}
			if (options.HasFlag(ClassificationItemCopyingOptions.Files))
			{
				foreach (var file in Files)
				{
					((IFilesOwner)element).AddFile(file.Body, file.Name, CombGuidHelper.NewGuid());
				}

			}
			// Tries the plain name first, then name(1), name(2) and so on. Example: if another
			// document already uses "Spec", the search finds it, and the next pass tries
			// "Spec(1)".
			if (options.HasFlag(ClassificationItemCopyingOptions.UniqueName))
			{
				var elementName = element.Name;
				var isCompleted = false;
				var i = 0;
				var uniqueName = elementName;
				while (!isCompleted)
				{
					if (i != 0)
					{
						uniqueName = $"{elementName}({i})";
					}

					var query = _registry.CreateSearchQuery(DocumentData.RunTimeClass());
					query.ConditionTree.Add(DocumentData.AttributeName, Engine.Common.Search.ComparisonMethod.Equal,
						uniqueName, Engine.Common.Search.LogicalOperator.And);
					var dataList = query.Execute<IDocumentData>().ToList();
					// The copy's own data is dropped from the results, so its current name does
					// not count as taken.
					dataList.Remove(element.Data);
					if (!dataList.Any())
					{
						isCompleted = true;
					}

					i++;
				}

				element.Name = uniqueName;
			}
		}
	}
}
