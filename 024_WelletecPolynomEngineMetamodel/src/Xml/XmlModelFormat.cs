/*
 * Holds the names used by the XML model format: element names, attribute names, the separator for
 * list-valued attributes, and the default values assumed when an optional attribute is absent.
 * ModelInfo finds the model element and reads its id, name and version through these constants.
 * ElementInfo applies the separator and the visibility default when it reads an element's common
 * attributes.
 */
using Welletec.Polynom.Engine.Metamodel.Enums;

namespace Welletec.Polynom.Engine.Metamodel.Xml
{
	internal static class XmlModelFormat
	{
		#region Параметрические значения

		/// <summary>
		/// Separates entries in list-valued attributes; ElementInfo splits on each character of
		/// this string, so "A,B" gives "A" and "B".
		/// </summary>
		public const string StringsSeparator = ",";

		#endregion

		#region Элементы

		public const string NodeFormat = "format";

		/// <summary>
		/// ModelInfo reads its header only from the first element with this name.
		/// </summary>
		public const string NodeModel = "model";
		
		public const string NodePackage = "package";

		public const string NodeClass = "class";

		public const string NodeAttribute = "attribute";

		public const string NodeAssociation = "association";

		public const string NodeAssociationEnd = "associationEnd";
		
		public const string NodeInterface = "interface";

		public const string NodeOperation = "operation";
		
		public const string NodeParameter = "parameter";

		public const string NodeEnumeration = "enumeration";

		public const string NodeEnumerationItem = "enumerationItem";

		public const string NodeQualifier = "qualifier";

		public const string NodeInstance = "instance";

		public const string NodeSlot = "slot";
		
		public const string NodeValue = "value";

		public const string NodeUsing = "using";

		public const string NodeStereotype = "stereotype";

		public const string NodeTaggedValue = "taggedValue";

		public const string NodeDescription = "description";

		#endregion

		#region Атрибуты

		/// <summary>
		/// XmlModelLoader accepts only "1.0" in this attribute of the model element and throws for
		/// anything else, including a missing value.
		/// </summary>
		public const string AttrVersion = "version";

		public const string AttrId = "id";

		public const string AttrName = "name";

		public const string AttrIsAbstract = "isAbstract";

		/// <summary>
		/// Each DefVal field is the value assumed when the matching attribute is missing from an
		/// element.
		/// </summary>
		public static readonly bool AttrIsAbstractDefVal = false;

		public const string AttrIsVirtual = "isVirtual";

		public const string AttrIsStatic = "isStatic";

		public static readonly bool AttrIsStaticDefVal = false;

		public const string AttrIsDerived = "isDerived";

		public static readonly bool AttrIsDerivedDefVal = false;

		public const string AttrIsReadOnly = "isReadOnly";

		public static readonly bool AttrIsReadOnlyDefVal = false;

		public const string AttrIsOrdered = "isOrdered";

		public static readonly bool AttrIsOrderedDefVal = false;

		public const string AttrIsUnique = "isUnique";

		/// <summary>
		/// Uniqueness, navigability and persistence default to true; every other flag default here
		/// is false.
		/// </summary>
		public static readonly bool AttrIsUniqueDefVal = true;

		public const string AttrSuperClass = "superClass";

		public const string AttrAssociation = "association";

		public const string AttrVisibility = "visibility";

		/// <summary>
		/// ElementInfo falls back to this when the visibility attribute is missing or empty.
		/// </summary>
		public static readonly VisibilityKind AttrVisibilityDefVal = VisibilityKind.Public;

		public const string AttrClassifier = "classifier";

		public const string AttrAggregation = "aggregation";

		public const string AttrDirection = "direction";

		public const string AttrProperty = "property";

		public const string AttrLiteralValue = "literalValue";

		public const string AttrInstanceValue = "instanceValue";

		public const string AttrModel = "model";

		public const string AttrIsNavigable = "isNavigable";

		public static readonly bool AttrIsNavigableDefVal = true;

		public const string AttrIsBinary = "isBinary";

		public const string AttrIsUnion = "isUnion";

		public const string AttrIsLeaf = "isLeaf";

		public static readonly bool AttrIsLeafDefVal = false;

		public const string AttrAreFlags = "areFlags";

		public const string AttrMultiplicity = "multiplicity";

		public const string AttrSuperStereotype = "superStereotype";

		public const string AttrSuperInterfaces = "superInterfaces";

		/// <summary>
		/// Holds stereotype names joined by StringsSeparator; ElementInfo leaves the list null when
		/// the attribute is empty.
		/// </summary>
		public const string AttrStereotypes = "stereotypes";

		public const string AttrKinds = "kinds";

		public const string AttrIsPersistent = "isPersistent";

		public static readonly bool AttrIsPersistentDefVal = true;

		public const string AttrRedefinedOperation = "redefinedOperation";

		public const string AttrRedefinedAttribute = "redefinedAttribute";

		public const string AttrRedefinedAssociationEnd = "redefinedAssociationEnd";

		public const string AttrSuperAssociation = "superAssociation";

		public const string AttrSubsettedAssociations = "subsettedAssociations";

		public const string AttrRoles = "roles";

		public const string AttrValueNull = "null";

		#endregion
	}
}
