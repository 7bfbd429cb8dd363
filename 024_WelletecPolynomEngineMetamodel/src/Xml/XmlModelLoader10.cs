/*
 * Reads a model from an XML string into an existing IModel in two passes. The first pass walks the
 * XML forward through the shared reader Rd: each Create method builds an element, reads its
 * attributes, and hands off to a matching Load method. That Load method consumes child elements up
 * to the element's own end tag. Any reference to another element by Guid, which may appear later
 * in the document, is not resolved then; it is stored in one of the private maps. After the whole
 * document is read, LoadModelData runs the Apply methods in a fixed order to turn those stored ids
 * into real links.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine.Metamodel.Collections;
using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Engine.Metamodel.Resources;

namespace Welletec.Polynom.Engine.Metamodel.Xml
{
	internal class XmlModelLoader10 : BaseXmlModelLoader
	{
		/// <summary>
		/// The XML text is held until Load is called; the constructor does no parsing.
		/// </summary>
		private readonly string _xmlData;

		/// <summary>
		/// Sub-class id to super-class id. Like the other maps below, it is filled while reading
		/// and read back only by the matching Apply method. Dictionary.Add throws if the same
		/// element id is recorded twice.
		/// </summary>
		private readonly Dictionary<Guid, Guid> _superClasses = [];

		private readonly Dictionary<Guid, Guid> _superAssociations = [];

		private readonly Dictionary<Guid, Guid> _associationClasses = [];

		/// <summary>
		/// Holds every interface id listed for one classifier, in document order, so a classifier
		/// can realize several interfaces.
		/// </summary>
		private readonly Dictionary<Guid, List<Guid>> _superInterfaces = [];

		/// <summary>
		/// Typed-element id to classifier id. This is filled only when the classifier attribute
		/// parses as a Guid; primitive type names are set at once instead.
		/// </summary>
		private readonly Dictionary<Guid, Guid> _typedElements = [];

		/// <summary>
		/// This is a list rather than a map because one instance can carry many slots, and one slot
		/// can carry several value elements.
		/// </summary>
		private readonly List<SlotInfo> _slotInstances = [];

		private readonly Dictionary<Guid, Guid> _defaultValues = [];

		private readonly Dictionary<Guid, Guid> _superStereotypes = [];

		/// <summary>
		/// Stereotype ids are kept as raw strings and parsed only when applied.
		/// </summary>
		private readonly Dictionary<Guid, List<string>> _appliedStereotypes = [];

		private readonly Dictionary<Guid, Guid> _overrideOperations = [];

		private readonly Dictionary<Guid, Guid> _overrideAttributes = [];

		private readonly Dictionary<Guid, Guid> _overrideAssociationEnds = [];

		private readonly Dictionary<Guid, List<Guid>> _subsettedAssociations = [];

		/// <summary>
		/// One pending slot value. InstanceId and SlotIndex locate the slot, and PropertyId is the
		/// property it sets. For a literal, LiteralValue holds the text and ValueId is Guid.Empty.
		/// Otherwise ValueId names the referenced instance.
		/// </summary>
		private readonly struct SlotInfo
		{
			public readonly bool IsLiteral;

			public readonly Guid InstanceId;

			public readonly int SlotIndex;

			public readonly Guid PropertyId;

			public readonly string LiteralValue;

			public readonly Guid ValueId;

			public SlotInfo(bool isLiteral, Guid instanceId, int slotIndex, Guid propertyId, Guid valueId, string literalValue = null)
			{
				this.IsLiteral = isLiteral;
				this.InstanceId = instanceId;
				this.SlotIndex = slotIndex;
				this.PropertyId = propertyId;
				this.LiteralValue = literalValue;
				this.ValueId = valueId;
			}
		}

		public XmlModelLoader10(string xmlData)
		{
			_xmlData = xmlData;
		}

		/// <summary>
		/// The target is assigned even when it was not found, so the setter receives null. If the
		/// setter rejects the value with MetaModelException, the error message is recorded and
		/// loading goes on. A missing super-class therefore yields a warning and may also yield an
		/// error, but it never stops the load. The sub-class itself was created during this load.
		/// </summary>
		protected virtual void ApplySuperClasses()
		{
			foreach (var kvp in _superClasses)
			{
				var sub = (IClass)GetModelElement(kvp.Key);
				var super = (IClass)GetModelElement(kvp.Value);
				if (super is null)
				{
					Model.CreateMessage(ModelMessageType.Warning,
						string.Format(WarningStrings.XMLSuperClassNotFound, kvp.Value, sub.Name, sub.Id),
						sub);
				}

				try
				{
					sub.SuperClass = super;
				}
				catch (MetaModelException e)
				{
					var name = super != null ? super.Name : string.Empty;
					Model.CreateMessage(ModelMessageType.Error,
						string.Format(ErrorStrings.XMLWrongSuperClass, sub.Name, sub.Id, name, kvp.Value, e.Message),
						sub);
				}
			}
		}

		protected virtual void ApplySuperAssociations()
		{
			foreach (var kvp in _superAssociations)
			{
				// This uses the same warn-then-assign pattern as ApplySuperClasses, applied to
				// association generalization.
				var sub = (IAssociation)GetModelElement(kvp.Key);
				var super = (IAssociation)GetModelElement(kvp.Value);
				if (super is null)
				{
					Model.CreateMessage(ModelMessageType.Warning,
						string.Format(WarningStrings.XMLSuperAssociationNotFound, kvp.Value, sub.Name, sub.Id),
						sub);
				}

				try
				{
					sub.SuperAssociation = super;
				}
				catch (MetaModelException e)
				{
					var name = super != null ? super.Name : string.Empty;
					Model.CreateMessage(ModelMessageType.Error, string.Format(ErrorStrings.XMLWrongSuperAssociation, sub.Name,
						sub.Id, name, kvp.Value, e.Message), sub);
				}
			}
		}

		protected virtual void ApplyAssociationClasses()
		{
			// Unlike the other Apply methods, this one has no not-found warning and no
			// MetaModelException handling around the assignment.
			foreach (var kvp in _associationClasses)
			{
				var cls = (IClass)GetModelElement(kvp.Key);
				cls.Association = (IAssociation)GetModelElement(kvp.Value);
			}
		}

		protected virtual void ApplySuperInterfaces()
		{
			foreach (var kvp in _superInterfaces)
			{
				var sub = (IBehavioredClassifier)GetModelElement(kvp.Key);
				foreach (var interfaceId in kvp.Value)
				{
					var super = (IInterface)GetModelElement(interfaceId);
					if (super is null)
					{
						// The message text depends on whether the realizing classifier is a class
						// or an interface.
						var warnType = sub is IClass ? WarningStrings.XMLSuperInterfaceClassNotFound : WarningStrings.XMLSuperInterfaceInterfaceNotFound;
						Model.CreateMessage(ModelMessageType.Warning,
							string.Format(warnType, interfaceId, sub.Name, sub.Id),
							sub);
					}

					try
					{
						// Each listed interface is realized separately. A failure on one interface
						// is reported and does not skip the rest.
						sub.Realize(super);
					}
					catch (MetaModelException e)
					{
						var errType = sub is IClass ? ErrorStrings.XMLWrongSuperInterfaceClass : ErrorStrings.XMLWrongSuperInterfaceInterface;
						var name = super != null ? super.Name : string.Empty;
						Model.CreateMessage(ModelMessageType.Error, string.Format(errType, sub.Name,
							sub.Id, name, interfaceId, e.Message), sub);
					}
				}
			}
		}

		/// <summary>
		/// This runs first in LoadModelData because ApplySlotInstances reads
		/// slot.Property.TypeClassifier.Type to build literal values.
		/// </summary>
		protected virtual void ApplyTypes()
		{
			foreach (var kvp in _typedElements)
			{
				var te = (ITypedElement)GetModelElement(kvp.Key);
				var tc = (ITypeClassifier)GetModelElement(kvp.Value);
				if (tc is null)
				{
					Model.CreateMessage(ModelMessageType.Warning,
						string.Format(WarningStrings.XMLTypeClassifierNotFound, kvp.Value, te.Name, te.Id),
						te);
				}

				try
				{
					te.TypeClassifier = tc;
				}
				catch (MetaModelException e)
				{
					var name = tc != null ? tc.Name : string.Empty;
					Model.CreateMessage(ModelMessageType.Error,
						string.Format(ErrorStrings.XMLWrongTypeClassifier, te.Name, te.Id, name, kvp.Value, e.Message), te);
				}
			}
		}

		protected virtual void ApplySlotInstances()
		{
			foreach (var slotInfo in _slotInstances)
			{
				var instance = (IInstanceSpecification)GetModelElement(slotInfo.InstanceId);
				// SlotIndex was fixed while reading as the slot count minus one. For example,
				// while the second slot of an instance was being read, Count was 2, so the index
				// is 1.
				var slot = instance.Slots[slotInfo.SlotIndex];
				var property = (IProperty)GetModelElement(slotInfo.PropertyId);
				slot.Property = property;
				// Literal text is turned into a value of the property's type only now, after types
				// are resolved. For an instance reference, CreateSlotValue already placed an empty
				// instance value in the slot; here only its target is filled in.
				if (slotInfo.IsLiteral)
				{
					slot.ValueSpecification = Model.CreateLiteralValue(slot.Property.TypeClassifier.Type, slotInfo.LiteralValue);
				}
				else
				{
					((IInstanceValue)slot.ValueSpecification).Instance = (IInstanceSpecification)GetModelElement(slotInfo.ValueId);
				}
			}
		}

		protected virtual void ApplyDefaultInstanceValues()
		{
			// Instance-valued defaults are deferred because the instance may be declared later in
			// the document than the property.
			foreach (var kvp in _defaultValues)
			{
				var property = (IProperty)GetModelElement(kvp.Key);
				var value = (IInstanceSpecification)GetModelElement(kvp.Value);
				property.DefaultValue = Model.CreateInstanceValue(value);
			}
		}

		protected virtual void ApplySuperStereotypes()
		{
			foreach (var kvp in _superStereotypes)
			{
				var sub = (IStereotype)GetModelElement(kvp.Key);
				var super = (IStereotype)GetModelElement(kvp.Value);
				if (super is null)
				{
					Model.CreateMessage(ModelMessageType.Warning, string.Format(WarningStrings.XMLSuperStereotypeNotFound,
						kvp.Value, sub.Name, sub.Id), sub);
				}

				try
				{
					sub.SuperStereotype = super;
				}
				catch (MetaModelException e)
				{
					var name = super != null ? super.Name : string.Empty;
					Model.CreateMessage(ModelMessageType.Error, string.Format(ErrorStrings.XMLWrongSuperStereotype, sub.Name,
						sub.Id, name, kvp.Value, e.Message), sub);
				}
			}
		}

		protected virtual void ApplyStereotypes()
		{
			foreach (var kvp in _appliedStereotypes)
			{
				var element = GetModelElement(kvp.Key);
				foreach (var stereoId in kvp.Value)
				{
					// Each applied stereotype id is resolved to an instance specification and
					// applied to the element.
					var stereotypeInstance = (IInstanceSpecification)GetModelElement(Guid.Parse(stereoId));
					element.ApplyStereotype(stereotypeInstance);
				}
			}
		}

		protected virtual void ApplyRedifinedOperations()
		{
			foreach (var kvp in _overrideOperations)
			{
				var sub = (IOperation)GetModelElement(kvp.Key);
				var super = (IOperation)GetModelElement(kvp.Value);
				if (super is null)
				{
					Model.CreateMessage(ModelMessageType.Warning, string.Format(
							WarningStrings.XMLRedefinedOperationNotFound, kvp.Value, sub.Name, sub.Id),
						sub);
				}

				try
				{
					sub.RedefinedOperation = super;
				}
				catch (MetaModelException e)
				{
					var name = super != null ? super.Name : string.Empty;
					Model.CreateMessage(ModelMessageType.Error, string.Format(ErrorStrings.XMLWrongRedefiningOperation, sub.Name,
						sub.Id, name, kvp.Value, e.Message), sub);
				}
			}
		}

		protected virtual void ApplyRedefinedAttributes()
		{
			// There is no not-found check here; whatever GetModelElement returns is assigned
			// directly.
			foreach (var (subId, superId) in _overrideAttributes)
			{
				var sub = (IClassAttribute)GetModelElement(subId);
				var super = (IClassAttribute)GetModelElement(superId);
				sub.RedefinedAttribute = super;
			}
		}

		protected virtual void ApplyRedefinedAssociationEnds()
		{
			foreach (var (subId, superId) in _overrideAssociationEnds)
			{
				var sub = (IAssociationEnd)GetModelElement(subId);
				var super = (IAssociationEnd)GetModelElement(superId);
				sub.RedefinedAssociationEnd = super;
			}
		}

		protected virtual void ApplySubsettedAssociations()
		{
			foreach (var kvp in _subsettedAssociations)
			{
				var sub = (IAssociation)GetModelElement(kvp.Key);
				// An association can subset several others, and each one is added by its own
				// Subset call.
				foreach (var superId in kvp.Value)
				{
					var super = (IAssociation)GetModelElement(superId);
					sub.Subset(super);
				}
			}
		}

		protected virtual void LoadSuperInterfaces(IBehavioredClassifier intf)
		{
			var value = Rd["superInterfaces"];
			if (string.IsNullOrEmpty(value))
			{
				return;
			}

			// A comma list such as "a,b" yields two Guids. Any entry that is not a valid Guid
			// makes Guid.Parse throw a FormatException and aborts the load.
			var schemeIds = value.Split(',');
			_superInterfaces.Add(intf.Id, schemeIds.Select(Guid.Parse).ToList()); //-V3080
		}

		protected virtual void LoadAppliedStereotypes(IModelElement element, string[] appliedStereotypes)
		{
			if (appliedStereotypes != null)
			{
				// The array is copied into a new list. A missing attribute (null array) records
				// nothing.
				_appliedStereotypes.Add(element.Id, [.. appliedStereotypes]);
			}
		}

		protected virtual void LoadClass(IClass cls)
		{
			// Abstract (IsAbstract)
			var textValue = Rd["isAbstract"];
			// A missing or empty attribute falls back to the format default. Otherwise bool.Parse
			// accepts only "true" or "false", ignoring case, and throws a FormatException for
			// anything else.
			cls.IsAbstract = string.IsNullOrEmpty(textValue) ? XmlModelFormat.AttrIsAbstractDefVal : bool.Parse(textValue);

			// Leaf (IsLeaf)
			textValue = Rd["isLeaf"];
			cls.IsLeaf = string.IsNullOrEmpty(textValue) ? XmlModelFormat.AttrIsLeafDefVal : bool.Parse(textValue);

			// Persistent (isPersistent)
			textValue = Rd["isPersistent"];
			cls.IsPersistent = string.IsNullOrEmpty(textValue) ? XmlModelFormat.AttrIsPersistentDefVal : bool.Parse(textValue);

			// SuperClass
			textValue = Rd["superClass"];
			if (!string.IsNullOrEmpty(textValue))
			{
				_superClasses.Add(cls.Id, Guid.Parse(textValue));
			}

			// Association class
			textValue = Rd["association"];
			if (!string.IsNullOrEmpty(textValue))
			{
				_associationClasses.Add(cls.Id, Guid.Parse(textValue));
			}

			// Roles are stored as raw comma-separated strings without trimming. Roles is cast to
			// PureCollection<string> to reach its Add method.
			textValue = Rd["roles"];
			if (!string.IsNullOrEmpty(textValue))
			{
				var roles = textValue.Split(',');
				foreach (var role in roles)
				{
					((PureCollection<string>)cls.Roles).Add(role);
				}
			}

			// The attributes are all read before Rd.Read moves the reader past the start tag,
			// because attribute access only works while the reader is positioned on that start
			// tag.
			LoadSuperInterfaces(cls);

			if (Rd.IsEmptyElement)
			{
				return;
			}

			// Each child handler consumes its own subtree, so this loop only sees end tags that
			// belong to this class.
			while (Rd.Read())
			{
				if (Rd.IsEndOf("class"))
				{
					break;
				}

				if (Rd.IsStartOf("attribute"))
				{
					CreateClassAttribute(cls);
				}

				if (Rd.IsStartOf("description"))
				{
					LoadDescription(cls);
				}

				// Operation
				if (Rd.IsStartOf("operation"))
				{
					CreateOperation(cls);
				}
			}
		}

		protected virtual void LoadInterface(IInterface intf)
		{
			if (Rd.IsEmptyElement)
			{
				return;
			}

			while (Rd.Read())
			{
				if (Rd.IsEndOf("interface"))
				{
					break;
				}

				if (Rd.IsStartOf("attribute"))
				{
					CreateClassAttribute(intf);
				}

				if (Rd.IsStartOf("description"))
				{
					LoadDescription(intf);
				}

				// Operation
				if (Rd.IsStartOf("operation"))
				{
					CreateOperation(intf);
				}
			}
		}

		/// <summary>
		/// Multiplicity text is passed unchanged to Multiplicity.Change, which interprets it. An
		/// absent attribute leaves the existing multiplicity as it is.
		/// </summary>
		protected virtual void LoadMultiplicity(ITypedElement typedElement)
		{
			var value = Rd["multiplicity"];
			if (string.IsNullOrEmpty(value))
			{
				return;
			}

			typedElement.Multiplicity.Change(value);
		}

		protected virtual void LoadTypedElementContent(ITypedElement typedElement, string endElement)
		{
			if (Rd.IsEmptyElement)
			{
				return;
			}

			while (Rd.Read())
			{
				if (Rd.IsEndOf(endElement))
				{
					break;
				}

				if (Rd.IsStartOf("description"))
				{
					LoadDescription(typedElement);
				}

				if (Rd.IsStartOf("qualifier"))
				{
					// Only association ends are expected to contain qualifiers. A qualifier under
					// any other typed element fails this cast.
					CreateQualifier((IAssociationEnd)typedElement);
				}
			}
		}

		protected virtual void LoadTypedElement(ITypedElement typedElement, string endElement)
		{
			// Ordered (IsOrdered)
			var textValue = Rd["isOrdered"];
			typedElement.IsOrdered = string.IsNullOrEmpty(textValue) ? XmlModelFormat.AttrIsOrderedDefVal : bool.Parse(textValue);

			// Unique (IsUnique)
			textValue = Rd["isUnique"];
			typedElement.IsUnique = string.IsNullOrEmpty(textValue) ? XmlModelFormat.AttrIsUniqueDefVal : bool.Parse(textValue);

			// Классификатор (Classifier)
			var tcValue = Rd["classifier"];
			// A classifier value that parses as a Guid refers to a model element and is resolved
			// later by ApplyTypes. Any other value is looked up at once as a primitive type name.
			if (Guid.TryParse(tcValue, out var id))
			{
				_typedElements.Add(typedElement.Id, id);
			}
			else
			{
				typedElement.TypeClassifier = Model.ModelManager.GetPrimitiveTypeClassifier(tcValue);
			}

			// Множественность (Multiplicity)
			LoadMultiplicity(typedElement);

			LoadTypedElementContent(typedElement, endElement);
		}

		protected virtual void LoadProperty(IProperty property, string endElement)
		{
			// IsDerived
			var textValue = Rd["isDerived"];
			property.IsDerived = string.IsNullOrEmpty(textValue) ? XmlModelFormat.AttrIsDerivedDefVal : bool.Parse(textValue);

			// IsStatic
			textValue = Rd["isStatic"];
			property.IsStatic = string.IsNullOrEmpty(textValue) ? XmlModelFormat.AttrIsStaticDefVal : bool.Parse(textValue);

			// ReadOnly (IsReadOnly)
			textValue = Rd["isReadOnly"];
			property.IsReadOnly = string.IsNullOrEmpty(textValue) ? XmlModelFormat.AttrIsReadOnlyDefVal : bool.Parse(textValue);

			// The code distinguishes an absent literalValue attribute (null) from an empty one. An
			// empty string still becomes a literal default. The instanceValue attribute is
			// consulted only when no literal is present.
			var defaultValue = Rd["literalValue"];
			if (defaultValue is null)
			{
				var defaultValueInstance = Rd["instanceValue"];
				if (!string.IsNullOrEmpty(defaultValueInstance))
				{
					_defaultValues.Add(property.Id, Guid.Parse(defaultValueInstance));
				}
			}

			LoadTypedElement(property, endElement);
			// The literal default is built after LoadTypedElement, because a primitive
			// TypeClassifier has been assigned by then.
			if (defaultValue != null)
			{
				property.DefaultValue = Model.CreateLiteralValue(property.TypeClassifier.Type, defaultValue);
			}
		}

		protected virtual void CreateAssociationEnd(IAssociation association)
		{
			var elementInfo = new ElementInfo(Rd);
			var associationEnd = association.CreateAssociationEnd(elementInfo.Id, elementInfo.Name, elementInfo.Visibility);

			// Aggregation
			var textValue = Rd["aggregation"];
			// The aggregation text is converted by the GetAggregationKind extension. An absent
			// attribute leaves the end's initial aggregation unchanged.
			if (!string.IsNullOrEmpty(textValue))
			{
				associationEnd.Aggregation = textValue.GetAggregationKind();
			}

			// IsNavigable
			textValue = Rd["isNavigable"];
			associationEnd.IsNavigable = string.IsNullOrEmpty(textValue) ? XmlModelFormat.AttrIsNavigableDefVal : bool.Parse(textValue);

			var redifinedValue = Rd["redefinedAssociationEnd"];
			if (!string.IsNullOrEmpty(redifinedValue))
			{
				_overrideAssociationEnds.Add(associationEnd.Id, Guid.Parse(redifinedValue));
			}

			// LoadProperty reads the remaining attributes and then the child content up to the
			// associationEnd end tag.
			LoadProperty(associationEnd, "associationEnd");
			LoadAppliedStereotypes(associationEnd, elementInfo.AppliedStereotypes);
		}

		protected virtual void LoadDescription(IModelElement element)
		{
			// The loop reads up to the description end tag and keeps only CDATA content. Plain
			// text nodes are ignored, and if there are several CDATA sections the last one wins.
			while (Rd.Read())
			{
				if (Rd.NodeType == XmlNodeType.CDATA)
				{
					element.Description = Rd.Value;
				}

				if (Rd.IsEndOf("description"))
				{
					break;
				}
			}
		}

		protected virtual void LoadAssociation(IAssociation association)
		{
			if (Rd.IsEmptyElement)
			{
				return;
			}

			while (Rd.Read())
			{
				if (Rd.IsEndOf("association"))
				{
					break;
				}

				if (Rd.IsStartOf("description"))
				{
					LoadDescription(association);
				}

				if (Rd.IsStartOf("associationEnd"))
				{
					CreateAssociationEnd(association);
				}
			}
		}

		protected virtual void CreateParameter(IOperation operation)
		{
			var elementInfo = new ElementInfo(Rd);
			var direction = DirectionKind.In;
			var textValue = Rd["direction"];
			if (!string.IsNullOrEmpty(textValue))
			{
				direction = textValue.GetDirectionKind();
			}

			var parameter = operation.CreateParameter(elementInfo.Id, elementInfo.Name, direction);
			LoadTypedElement(parameter, "parameter");
			LoadAppliedStereotypes(parameter, elementInfo.AppliedStereotypes);
		}

		protected virtual void LoadOperation(IOperation operation, bool isRedefined)
		{
			if (Rd.IsEmptyElement)
			{
				return;
			}

			while (Rd.Read())
			{
				if (Rd.IsEndOf("operation"))
				{
					break;
				}

				if (Rd.IsStartOf("description"))
				{
					LoadDescription(operation);
				}

				// Only parameter elements get past this point. Descriptions are handled just
				// above, and everything else is skipped.
				if (!Rd.IsStartOf("parameter"))
				{
					continue;
				}

				// A redefining operation does not create its own parameters from the XML.
				if (!isRedefined)
				{
					CreateParameter(operation);
				}
			}
		}

		protected virtual void CreateOperation(IBehavioredClassifier intf)
		{
			var elementInfo = new ElementInfo(Rd);
			var operation = intf.CreateOperation(elementInfo.Id, elementInfo.Name, elementInfo.Visibility);

			// Static (IsStatic)
			var textValue = Rd["isStatic"];
			// For IsStatic and IsVirtual an absent attribute leaves the operation's initial value.
			// IsAbstract, by contrast, is always set, falling back to the format default.
			if (!string.IsNullOrEmpty(textValue))
			{
				operation.IsStatic = bool.Parse(textValue);
			}

			// IsAbstract
			textValue = Rd["isAbstract"];
			operation.IsAbstract = string.IsNullOrEmpty(textValue) ? XmlModelFormat.AttrIsAbstractDefVal : bool.Parse(textValue);

			// IsVirtual
			textValue = Rd["isVirtual"];
			if (!string.IsNullOrEmpty(textValue))
			{
				operation.IsVirtual = bool.Parse(textValue);
			}

			var overrideOperation = Rd["redefinedOperation"];
			var isRedefined = false;
			// The redefined operation is resolved later by ApplyRedifinedOperations. The flag also
			// controls parameter loading in LoadOperation.
			if (!string.IsNullOrEmpty(overrideOperation))
			{
				_overrideOperations.Add(operation.Id, Guid.Parse(overrideOperation));
				isRedefined = true;
			}

			LoadOperation(operation, isRedefined);
			LoadAppliedStereotypes(operation, elementInfo.AppliedStereotypes);
		}

		protected virtual void CreateAssociation(IPackage package)
		{
			var elementInfo = new ElementInfo(Rd);
			var association = package.CreateAssociation(elementInfo.Id, elementInfo.Name, elementInfo.Visibility);

			var textValue = Rd["isBinary"];
			if (!string.IsNullOrEmpty(textValue))
			{
				association.IsBinary = bool.Parse(textValue);
			}

			textValue = Rd["isUnion"];
			if (!string.IsNullOrEmpty(textValue))
			{
				association.IsUnion = bool.Parse(textValue);
			}

			textValue = Rd["superAssociation"];
			if (!string.IsNullOrEmpty(textValue))
			{
				_superAssociations.Add(association.Id, Guid.Parse(textValue));
			}

			textValue = Rd["subsettedAssociations"];
			if (!string.IsNullOrEmpty(textValue))
			{
				// Each comma-separated entry must be a Guid; all the subsetted associations are
				// resolved together in ApplySubsettedAssociations.
				var subsetted = textValue.Split(',');
				_subsettedAssociations.Add(association.Id, subsetted.Select(Guid.Parse).ToList());
			}

			LoadAssociation(association);
			LoadAppliedStereotypes(association, elementInfo.AppliedStereotypes);
		}

		protected virtual void CreateInterface(IPackage package)
		{
			var elementInfo = new ElementInfo(Rd);
			var intf = package.CreateInterface(elementInfo.Id, elementInfo.Name, elementInfo.Visibility);
			LoadSuperInterfaces(intf);

			LoadInterface(intf);
			LoadAppliedStereotypes(intf, elementInfo.AppliedStereotypes);
		}

		protected virtual void LoadEnumerationItem(IEnumerationItem item)
		{
			if (Rd.IsEmptyElement)
			{
				return;
			}

			while (Rd.Read())
			{
				if (Rd.IsEndOf("enumerationItem"))
				{
					break;
				}

				if (Rd.IsStartOf("description"))
				{
					LoadDescription(item);
				}
			}
		}

		protected virtual void CreateEnumerationItem(IEnumeration enumeration)
		{
			var elementInfo = new ElementInfo(Rd);
			var item = enumeration.CreateItem(elementInfo.Id, elementInfo.Name);
			LoadEnumerationItem(item);
			LoadAppliedStereotypes(item, elementInfo.AppliedStereotypes);
		}

		protected virtual void CreateQualifier(IAssociationEnd associationEnd)
		{
			var elementInfo = new ElementInfo(Rd);
			var qualifire = associationEnd.CreateQualifier(elementInfo.Id, elementInfo.Name, elementInfo.Visibility);
			LoadProperty(qualifire, "qualifier");
			LoadAppliedStereotypes(qualifire, elementInfo.AppliedStereotypes);
		}

		protected virtual void LoadEnumeration(IEnumeration enumeration)
		{
			if (Rd.IsEmptyElement)
			{
				return;
			}

			while (Rd.Read())
			{
				if (Rd.IsEndOf("enumeration"))
				{
					break;
				}

				if (Rd.IsStartOf("description"))
				{
					LoadDescription(enumeration);
				}

				if (Rd.IsStartOf("enumerationItem"))
				{
					CreateEnumerationItem(enumeration);
				}
			}
		}

		/// <summary>
		/// Returns true when the current element carries a literalValue or instanceValue attribute,
		/// and false when it has neither. CreateSlot calls it on the slot element itself;
		/// LoadSlotValues calls it on each nested value element. In both cases the value goes to
		/// the most recently created slot of the instance.
		/// </summary>
		protected bool CreateSlotValue(IInstanceSpecification instance, ISlot slot, Guid propertyId)
		{
			var slotIndex = instance.Slots.Count - 1;
			var value = Rd["literalValue"];
			if (value != null)
			{
				var slotInfo = new SlotInfo(true, instance.Id, slotIndex, propertyId, Guid.Empty, value);
				_slotInstances.Add(slotInfo);
				return true;
			}

			var instanceValue = Rd["instanceValue"];
			if (string.IsNullOrEmpty(instanceValue))
			{
				return false;
			}

			// This placeholder is what ApplySlotInstances later casts to IInstanceValue and fills
			// in.
			slot.ValueSpecification = Model.CreateInstanceValue(null);

			// The literal text "null" is stored as Guid.Empty instead of being parsed.
			var valueId = instanceValue != "null" ? Guid.Parse(instanceValue) : Guid.Empty;
			var instanceSlotInfo = new SlotInfo(false, instance.Id, slotIndex, propertyId, valueId);
			_slotInstances.Add(instanceSlotInfo);
			return true;
		}

		protected virtual void LoadSlotValues(IInstanceSpecification instance, ISlot slot, Guid propertyId)
		{
			if (Rd.IsEmptyElement)
			{
				return;
			}

			while (Rd.Read())
			{
				if (Rd.IsEndOf("slot"))
				{
					break;
				}

				if (Rd.IsStartOf("value"))
				{
					CreateSlotValue(instance, slot, propertyId);
				}
			}
		}

		protected virtual void CreateSlot(IInstanceSpecification instance)
		{
			var propertyValue = Rd["property"];
			if (string.IsNullOrEmpty(propertyValue))
			{
				// Every slot must name a property id.
				throw new ArgumentNullException();
			}

			var propertyId = Guid.Parse(propertyValue);

			var slot = instance.CreateSlot();
			// If the value is given as an attribute on the slot element, no child value elements
			// are read.
			if (CreateSlotValue(instance, slot, propertyId))
			{
				return;
			}

			LoadSlotValues(instance, slot, propertyId);
		}

		protected virtual void LoadSlots(IInstanceSpecification instance)
		{
			if (Rd.IsEmptyElement)
			{
				return;
			}

			while (Rd.Read())
			{
				if (Rd.IsEndOf("instance"))
				{
					break;
				}

				if (Rd.IsStartOf("description"))
				{
					LoadDescription(instance);
				}

				if (Rd.IsStartOf("slot"))
				{
					CreateSlot(instance);
				}
			}
		}

		protected virtual void CreateInstanceSpecification(IPackage package)
		{
			var elementInfo = new ElementInfo(Rd);
			var classifierValue = Rd["classifier"];
			if (string.IsNullOrEmpty(classifierValue))
			{
				throw new ArgumentNullException();
			}

			// The classifier is resolved immediately, not deferred. It must therefore already
			// exist when the instance is read, either earlier in this document or in a model added
			// through a using element.
			var classifier = (IClassifier)GetModelElement(Guid.Parse(classifierValue));
			if (classifier == null)
			{
				throw new InvalidOperationException(string.Format(ErrorStrings.InstanceClassifierNotFound, classifierValue));
			}

			var isEnumeration = classifier is IEnumeration;
			// No new instance is created for an enumeration. The instance is matched by id to an
			// item that CreateEnumerationItem built earlier, and First throws
			// InvalidOperationException if no item has that id.
			var instance = classifier is not IEnumeration
				? package.CreateInstance(elementInfo.Id, classifier)
				: ((IEnumeration)classifier).Items.First(item => item.Id == elementInfo.Id);

			if (elementInfo.Name != null)
			{
				instance.Name = elementInfo.Name;
			}

			instance.Visibility = elementInfo.Visibility;

			if (isEnumeration)
			{
				var literalValue = Rd["literalValue"];
				// For an enumeration item, literalValue is its integer value and is parsed with
				// int.Parse.
				if (!string.IsNullOrEmpty(literalValue))
				{
					((IEnumerationItem)instance).Value = int.Parse(literalValue);
				}
			}

			LoadSlots(instance);
			LoadAppliedStereotypes(instance, elementInfo.AppliedStereotypes);
		}

		protected virtual void CreateEnumeration(IPackage package)
		{
			var elementInfo = new ElementInfo(Rd);
			var enumeration = package.CreateEnumeration(elementInfo.Id, elementInfo.Name, elementInfo.Visibility);

			var textValue = Rd["areFlags"];
			if (!string.IsNullOrEmpty(textValue))
			{
				enumeration.AreFlags = bool.Parse(textValue);
			}

			LoadEnumeration(enumeration);
			LoadAppliedStereotypes(enumeration, elementInfo.AppliedStereotypes);
		}

		protected virtual void CreateClassAttribute(IBehavioredClassifier cls)
		{
			var elementInfo = new ElementInfo(Rd);
			var attribute = cls.CreateAttribute(elementInfo.Id, elementInfo.Name, elementInfo.Visibility);
			var textValue = Rd["isPersistent"];
			attribute.IsPersistent = string.IsNullOrEmpty(textValue) ? XmlModelFormat.AttrIsPersistentDefVal : bool.Parse(textValue);
			var overrideAttributes = Rd["redefinedAttribute"];
			if (!string.IsNullOrEmpty(overrideAttributes))
			{
				_overrideAttributes.Add(attribute.Id, Guid.Parse(overrideAttributes));
			}

			LoadProperty(attribute, "attribute");
			LoadAppliedStereotypes(attribute, elementInfo.AppliedStereotypes);
		}

		protected virtual void CreateClass(IPackage package)
		{
			var elementInfo = new ElementInfo(Rd);
			var cls = package.CreateClass(elementInfo.Id, elementInfo.Name, elementInfo.Visibility);
			LoadClass(cls);
			LoadAppliedStereotypes(cls, elementInfo.AppliedStereotypes);
		}

		protected virtual void CreatePackage(IPackage rootPackage)
		{
			var elementInfo = new ElementInfo(Rd);
			var package = rootPackage.CreatePackage(elementInfo.Id, elementInfo.Name, elementInfo.Visibility);
			LoadPackageableElement(package);
			LoadAppliedStereotypes(package, elementInfo.AppliedStereotypes);
		}

		protected virtual void CreateStereotypeAttribute(IStereotype stereotype)
		{
			var elementInfo = new ElementInfo(Rd);
			var attribute = stereotype.CreateAttribute(elementInfo.Id, elementInfo.Name);
			LoadProperty(attribute, "taggedValue");
			LoadAppliedStereotypes(attribute, elementInfo.AppliedStereotypes);
		}

		protected virtual void LoadStereotype(IStereotype stereotype)
		{
			if (Rd.IsEmptyElement)
			{
				return;
			}

			while (Rd.Read())
			{
				if (Rd.IsEndOf("stereotype"))
				{
					break;
				}

				if (Rd.IsStartOf("description"))
				{
					LoadDescription(stereotype);
				}

				// StereotypeAttribute
				if (Rd.IsStartOf("taggedValue"))
				{
					CreateStereotypeAttribute(stereotype);
				}
			}
		}

		protected virtual void CreateStereotype(IPackage rootPackage)
		{
			var elementInfo = new ElementInfo(Rd);
			var stereotype = rootPackage.CreateStereotype(elementInfo.Id, elementInfo.Name, elementInfo.Visibility);

			var superStereotype = Rd["superStereotype"];
			if (!string.IsNullOrEmpty(superStereotype))
			{
				_superStereotypes.Add(stereotype.Id, Guid.Parse(superStereotype));
			}

			var kinds = Rd["kinds"];
			if (!string.IsNullOrEmpty(kinds))
			{
				var kindsArr = kinds.Split(',');
				foreach (var item in kindsArr)
				{
					// ElementsNames and ElementsValues are treated as parallel lists. A kind name
					// is mapped through its index, and names not in the list are skipped silently.
					var i = ElementsNames.IndexOf(item);
					if (i >= 0)
					{
						stereotype.AddElementKind(ElementsValues[i]);
					}
				}
			}

			LoadStereotype(stereotype);
			LoadAppliedStereotypes(stereotype, elementInfo.AppliedStereotypes);
		}

		protected virtual void LoadUsingModel()
		{
			var modelValue = Rd["model"];
			if (string.IsNullOrEmpty(modelValue))
			{
				return;
			}

			// The referenced model is loaded through ModelManager by id and attached to this model
			// before later siblings are read.
			var usingModel = Model.ModelManager.LoadModel(Guid.Parse(modelValue));
			Model.UseModel(usingModel);
		}

		protected virtual void LoadPackageableElement(IPackage package)
		{
			if (Rd.IsEmptyElement)
			{
				return;
			}

			while (Rd.Read())
			{
				// Nested packages consume their own end tags inside CreatePackage. So the first
				// model or package end tag seen here closes the element that started this call.
				if (Rd.IsEndOf("model") || Rd.IsEndOf("package"))
				{
					break;
				}

				if (Rd.IsStartOf("description"))
				{
					LoadDescription(package);
				}

				if (Rd.IsStartOf("using"))
				{
					LoadUsingModel();
				}

				// Stereotype
				if (Rd.IsStartOf("stereotype"))
				{
					CreateStereotype(package);
				}

				if (Rd.IsStartOf("package"))
				{
					CreatePackage(package);
				}

				if (Rd.IsStartOf("class"))
				{
					CreateClass(package);
				}

				if (Rd.IsStartOf("interface"))
				{
					CreateInterface(package);
				}

				if (Rd.IsStartOf("association"))
				{
					CreateAssociation(package);
				}

				if (Rd.IsStartOf("enumeration"))
				{
					CreateEnumeration(package);
				}

				if (Rd.IsStartOf("instance"))
				{
					CreateInstanceSpecification(package);
				}
			}
		}

		protected virtual void LoadModel()
		{
			var idValue = Rd["id"];
			if (!string.IsNullOrEmpty(idValue))
			{
				Model.SetId(Guid.Parse(idValue));
			}

			// An absent name attribute sets Name to null.
			Model.Name = Rd["name"];

			LoadPackageableElement(Model);
		}

		protected virtual void LoadModelData(IModel model)
		{
			Model = model;

			if (Rd.IsEmptyElement)
			{
				return;
			}

			// This loop reads until a model end tag or the end of input, and loads each model
			// start element it finds. The reader is fresh at this point, so IsEmptyElement above
			// is checked before any node has been read.
			while (Rd.Read())
			{
				if (Rd.IsEndOf("model"))
				{
					break;
				}

				if (Rd.IsStartOf("model"))
				{
					LoadModel();
				}
			}

			// The order of these calls matters. ApplyTypes must run before ApplySlotInstances,
			// which needs property types to build literals. Stereotype applications run after slot
			// values have been filled in. Each Apply method looks ids up through GetModelElement,
			// so every element referenced here must exist by the end of the first pass.
			ApplyTypes();
			ApplySuperStereotypes();
			ApplySuperClasses();
			ApplyAssociationClasses();
			ApplySuperInterfaces();
			ApplySuperAssociations();
			ApplySlotInstances();
			ApplyDefaultInstanceValues();
			ApplyStereotypes();
			ApplyRedifinedOperations();
			ApplyRedefinedAttributes();
			ApplyRedefinedAssociationEnds();
			ApplySubsettedAssociations();
		}

		/// <inheritdoc/>
		public override void Load(IModel model)
		{
			if (model == null)
			{
				throw new InvalidArgument("model");
			}

			using var sr = new StringReader(_xmlData);
			// The reader is stored in Rd, which every Load and Create method reads from. It is
			// disposed when Load returns.
			using var reader = Rd = XmlReader.Create(sr);
			LoadModelData(model);
		}
	}
}
