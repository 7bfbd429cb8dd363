// Message texts of the metamodel (ErrorStrings, WarningStrings, InfoStrings), kept as constants
// rather than in a resource file.
namespace Welletec.Polynom.Engine.Metamodel.Resources
{
    internal static class ErrorStrings
    {
        public const string AssociationEndNotExists = "The association end does not exist.";
        public const string AssociationNotExists = "The association does not exist.";
        public const string AttributeClassifiersMismatch = "The attribute belongs to another classifier.";
        public const string CantDeletePrimitiveClass = "A primitive type cannot be deleted.";
        public const string CantDeleteSysModel = "The system model cannot be deleted.";
        public const string ClassAssociationNotInOnePackage = "The class and the association must be in one package.";
        public const string ClassAttributeNotExists = "The class attribute does not exist.";
        public const string ClassNotExists = "The class does not exist.";
        public const string EnumerationNotExists = "The enumeration does not exist.";
        public const string EnumerationItemNotExists = "The enumeration item does not exist.";
        public const string InstanceClassifierNotFound = "The classifier \"{0}\" of the instance was not found.";
        public const string InterfaceNotExists = "The interface does not exist.";
        public const string InvalidElementId = "\"{0}\" is not a valid element id.";
        public const string InvalidFullClassName = "\"{0}\" is not a valid full class name.";
        public const string InvalidLiteralType = "No literal exists for this type.";
        public const string InvalidLiteralValue = "The literal value is not valid.";
        public const string InvalidMultiplicity = "Invalid multiplicity [{0}..{1}].";
        public const string InvalidSuperAssociation = "The association cannot be its own ancestor.";
        public const string InvalidSuperClass = "The class cannot be its own ancestor.";
        public const string InvalidSuperInterface = "The interface cannot be its own ancestor.";
        public const string InvalidSuperStereotype = "The stereotype cannot be its own ancestor.";
        public const string InvalidUsedModel = "The model cannot use itself.";
        public const string LoadUnknownVersion = "Unknown model file version.";
        public const string ModelAlreadyUsed = "The model \"{0}\" ({1}) is already used.";
        public const string ModelElementAlreadyOwned = "The model element already has an owner.";
        public const string ModelNotExists = "The model does not exist.";
        public const string ModelNotFound = "The model {0} was not found.";
        public const string NotStereotypeInstance = "The instance is not an instance of a stereotype.";
        public const string NullElementName = "The element name must not be empty.";
        public const string NullTypeClassifier = "The type must not be null.";
        public const string OperationClassifiersMismatch = "The operation belongs to another classifier.";
        public const string OperationNotExists = "The operation does not exist.";
        public const string PackageNotExists = "The package does not exist.";
        public const string ParameterAlreadyExists = "The parameter \"{0}\" already exists.";
        public const string ParameterNotExists = "The parameter does not exist.";
        public const string PropertiesTypesMismatch = "The property types do not match.";
        public const string QualifierNotExists = "The qualifier does not exist.";
        public const string SaveUnknownVersion = "Unknown model file version.";
        public const string StereotypeAlreadyExists = "The stereotype is already applied.";
        public const string StereotypeNotExists = "The stereotype does not exist.";
        public const string SuperClassIsLeaf = "The class \"{0}\" is final and cannot be a super class.";
        public const string TaggedValueNotExists = "The tagged value does not exist.";
        public const string XMLWrongRedefiningOperation = "Operation \"{0}\" ({1}): cannot redefine \"{2}\" ({3}): {4}";
        public const string XMLWrongSuperAssociation = "Association \"{0}\" ({1}): cannot set super association \"{2}\" ({3}): {4}";
        public const string XMLWrongSuperClass = "Class \"{0}\" ({1}): cannot set super class \"{2}\" ({3}): {4}";
        public const string XMLWrongSuperInterfaceClass = "Class \"{0}\" ({1}): cannot set super interface \"{2}\" ({3}): {4}";
        public const string XMLWrongSuperInterfaceInterface = "Interface \"{0}\" ({1}): cannot set super interface \"{2}\" ({3}): {4}";
        public const string XMLWrongSuperStereotype = "Stereotype \"{0}\" ({1}): cannot set super stereotype \"{2}\" ({3}): {4}";
        public const string XMLWrongTypeClassifier = "Element \"{0}\" ({1}): cannot set type \"{2}\" ({3}): {4}";
    }

    internal static class WarningStrings
    {
        public const string XMLRedefinedOperationNotFound = "Redefined operation {0} of \"{1}\" ({2}) not found.";
        public const string XMLSuperAssociationNotFound = "Super association {0} of \"{1}\" ({2}) not found.";
        public const string XMLSuperClassNotFound = "Super class {0} of \"{1}\" ({2}) not found.";
        public const string XMLSuperInterfaceClassNotFound = "Super interface {0} of class \"{1}\" ({2}) not found.";
        public const string XMLSuperInterfaceInterfaceNotFound = "Super interface {0} of interface \"{1}\" ({2}) not found.";
        public const string XMLSuperStereotypeNotFound = "Super stereotype {0} of \"{1}\" ({2}) not found.";
        public const string XMLTypeClassifierNotFound = "Type {0} of \"{1}\" ({2}) not found.";
    }

    internal static class InfoStrings
    {
        public const string ModelLoadTime = "Model \"{0}\" loaded in {1} ms.";
    }
}
