/*
 * Serializes a model into an XML string. The public XmlModelSaver checks the format version and
 * that the model is not null, then delegates to XmlModelSaver10. XmlModelSaver10 walks the model
 * from SaveModel through SaveModelInfo and SavePackageContent and recurses into nested packages.
 * Per element kind, a writer indents, opens the element, writes its attributes, then its children,
 * and closes it. The writer Wr and the current Model are instance state set at the start of each
 * save. Many flags are written only when they differ from their XmlModelFormat default, and child
 * writers report whether they wrote nothing.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using Welletec.Polynom.Engine.Metamodel.Classes;
using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Engine.Metamodel.Resources;

namespace Welletec.Polynom.Engine.Metamodel.Xml
{
    public class XmlModelSaver : IModelSaver
    {
        /// <summary>
        /// Version-specific writer chosen once in the constructor; every Save call is handed to it.
        /// </summary>
        private readonly BaseXmlModelSaver _saver;

        /// <summary>
        /// Only the exact string "1.0" is accepted. Any other value, including null, makes the
        /// constructor throw, so a constructed saver always has a writer.
        /// </summary>
        public XmlModelSaver(string version)
        {
            if (version == "1.0")
            {
                _saver = new XmlModelSaver10();
            }
            else
            {
                throw new ArgumentException(ErrorStrings.SaveUnknownVersion);
            }
        }


        public string Save(IModel model)
        {
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }
            return _saver.Save(model);
        }
    }

    /// <summary>
    /// Writer for format version 1.0. Element writers put all attributes before any child element,
    /// because XmlWriter rejects attributes once an element has content. This is why description,
    /// operations, parameters and other children are always written last.
    /// </summary>
    class XmlModelSaver10 : BaseXmlModelSaver
    {
        private const string FormatVersion = "1.0";

        #region Enumerations

        /// <summary>
        /// Writes only the item's id, name, stereotypes and description. SaveDescription returns
        /// true when it wrote nothing: the indent level is then just restored. Otherwise the
        /// whitespace returned by DecreaseWhitespace is written before the end tag.
        /// </summary>
        protected virtual void SaveEnumerationItem(IEnumerationItem enumerationItem)
        {
            WriteWhitespace(IncreaseWhitespace());
            Wr.WriteStartElement("enumerationItem");
            SaveModelElement(enumerationItem);

            if (SaveDescription(enumerationItem))
            {
                DecreaseWhitespace();
            }
            else
            {
                WriteWhitespace(DecreaseWhitespace());
            }
            Wr.WriteEndElement();
        }

        /// <summary>
        /// Returns true when the collection is empty, that is, when no child elements were written.
        /// Callers use this to decide whether whitespace goes before their end tag.
        /// </summary>
        protected virtual bool SaveEnumerationItems(IElementCollection<IEnumerationItem> items)
        {
            foreach (var item in items)
            {
                SaveEnumerationItem(item);
            }

            return items.Count == 0;
        }

        protected virtual void SaveEnumeration(IEnumeration enumeration)
        {
            WriteWhitespace(IncreaseWhitespace());
            Wr.WriteStartElement("enumeration");

            SaveModelElement(enumeration);
            SaveVisibility(enumeration.Visibility);

            // areFlags is always written, unlike the flags further down that are left out at their
            // default.
            WriteAttribute("areFlags", enumeration.AreFlags);

            var noItems = SaveEnumerationItems(enumeration.Items);
            var noDescription = SaveDescription(enumeration);

            // Whitespace is skipped only when both kinds of children are absent. For example, an
            // enumeration with items but no description still gets whitespace before its end tag.
            if (noItems && noDescription)
            {
                DecreaseWhitespace();
            }
            else
            {
                WriteWhitespace(DecreaseWhitespace());
            }
            Wr.WriteEndElement();
        }

        protected virtual void SaveEnumerations(IElementCollection<IEnumeration> enumerations)
        {
            foreach (var enumeration in enumerations)
            {
                SaveEnumeration(enumeration);
            }
        }

        #endregion

        #region Parameters

        protected virtual void SaveParameter(IParameter parameter)
        {
            WriteWhitespace(IncreaseWhitespace());
            Wr.WriteStartElement("parameter");

            SaveModelElement(parameter);
            // Direction is always written, converted through ToUmlString.
            WriteAttribute("direction", parameter.Direction.ToUmlString());

            SaveTypedElement(parameter);

            if (SaveDescription(parameter))
            {
                DecreaseWhitespace();
            }
            else
            {
                WriteWhitespace(DecreaseWhitespace());
            }
            Wr.WriteEndElement();
        }

        protected virtual bool SaveParameters(IElementCollection<IParameter> parameters)
        {
            foreach (var parameter in parameters)
            {
                SaveParameter(parameter);
            }

            return parameters.Count == 0;
        }

        #endregion

        #region Interfaces

        protected virtual void SaveOperation(IOperation operation)
        {
            WriteWhitespace(IncreaseWhitespace());
            Wr.WriteStartElement("operation");

            SaveModelElement(operation);
            WriteAttribute("isStatic", operation.IsStatic);
            // isAbstract is written only when it differs from its default, while isStatic and
            // isVirtual are always written.
            if (operation.IsAbstract != XmlModelFormat.AttrIsAbstractDefVal)
            {
                WriteAttribute("isAbstract", operation.IsAbstract);
            }
            WriteAttribute("isVirtual", operation.IsVirtual);
            SaveVisibility(operation.Visibility);

            var hasRedefined = operation.RedefinedOperation != null;
            if (hasRedefined)
            {
                WriteAttribute("redefinedOperation",
                               operation.RedefinedOperation.Id);
            }

            // When the operation redefines another, the || short-circuits: its parameters are not
            // written and noParameters is true. Otherwise noParameters tells whether AllParameters
            // was empty.
            var noParameters = hasRedefined || SaveParameters(operation.AllParameters);
            var noDescription = SaveDescription(operation);

            if (noParameters && noDescription)
            {
                DecreaseWhitespace();
            }
            else
            {
                WriteWhitespace(DecreaseWhitespace());
            }
            Wr.WriteEndElement();
        }

        protected virtual void SaveOperations(IElementCollection<IOperation> operations)
        {
            foreach (var operation in operations)
            {
                SaveOperation(operation);
            }
        }

        /// <summary>
        /// Produces one comma-separated attribute of the super interfaces' ids, each passed through
        /// GetId. An empty collection writes nothing. Because it writes an attribute, it must run
        /// before any child element.
        /// </summary>
        protected virtual void SaveSuperInterfaces(IElementCollection<IInterface> superInterfaces)
        {
            if (superInterfaces.Count == 0)
            {
                return;
            }
            var ids = superInterfaces
                    .Select(superInterface => GetId(superInterface.Id))
                    .ToList();
            var value = string.Join(",", ids);

            WriteAttribute("superInterfaces", value);
        }

        /// <summary>
        /// Returns true when there are no operations; classes reuse it through
        /// IBehavioredClassifier.
        /// </summary>
        protected virtual bool SaveInterfaceContent(IBehavioredClassifier intf)
        {
            SaveOperations(intf.Operations);

            return intf.Operations.Count == 0;
        }

        protected virtual void SaveInterface(IInterface intf)
        {
            WriteWhitespace(IncreaseWhitespace());
            Wr.WriteStartElement("interface");

            SaveModelElement(intf);
            SaveVisibility(intf.Visibility);

            SaveSuperInterfaces(intf.SuperInterfaces);
            var noContent = SaveInterfaceContent(intf);
            // Attributes of the interface are written as children after its operations.
            var noAttributes = SaveClassAttributes(intf);

            var noDescription = SaveDescription(intf);

            if (noContent && noAttributes && noDescription)
            {
                DecreaseWhitespace();
            }
            else
            {
                WriteWhitespace(DecreaseWhitespace());
            }
            Wr.WriteEndElement();
        }

        protected virtual void SaveInterfaces(IElementCollection<IInterface> interfaces)
        {
            foreach (var intf in interfaces)
            {
                SaveInterface(intf);
            }
        }

        #endregion

        #region Associations

        /// <summary>
        /// A qualifier gets the full property attribute set. SaveProperty returns true when no
        /// description child was written, and that decides the closing whitespace.
        /// </summary>
        protected virtual void SaveQualifier(IQualifier qualifier)
        {
            WriteWhitespace(IncreaseWhitespace());
            Wr.WriteStartElement("qualifier");

            var noDesc = SaveProperty(qualifier);

            if (noDesc)
            {
                DecreaseWhitespace();
            }
            else
            {
                WriteWhitespace(DecreaseWhitespace());
            }
            Wr.WriteEndElement();
        }

        protected virtual bool SaveQualifiers(IElementCollection<IQualifier> qualifiers)
        {
            foreach (var qualifier in qualifiers)
            {
                SaveQualifier(qualifier);
            }

            return qualifiers.Count == 0;
        }

        protected virtual void SaveAssociationEnd(IAssociationEnd associationEnd)
        {
            WriteWhitespace(IncreaseWhitespace());
            Wr.WriteStartElement("associationEnd");

            // SaveProperty ends by writing the description element, so qualifier elements come
            // after the description in the output.
            var noDesc = SaveProperty(associationEnd);
            var noQual = SaveQualifiers(associationEnd.Qualifiers);

            if (noDesc && noQual)
            {
                DecreaseWhitespace();
            }
            else
            {
                WriteWhitespace(DecreaseWhitespace());
            }
            Wr.WriteEndElement();
        }

        protected virtual void SaveAssociationEnds(IElementCollection<IAssociationEnd> associationEnds)
        {
            foreach (var associationEnd in associationEnds)
            {
                SaveAssociationEnd(associationEnd);
            }
        }

        protected virtual void SaveAssociation(IAssociation association)
        {
            WriteWhitespace(IncreaseWhitespace());
            Wr.WriteStartElement("association");

            SaveModelElement(association);

            // isBinary is written only when false and isUnion only when true, so a binary,
            // non-union association carries neither attribute.
            if (!association.IsBinary)
            {
                WriteAttribute("isBinary", association.IsBinary);
            }

            if (association.IsUnion)
            {
                WriteAttribute("isUnion", association.IsUnion);
            }

            if (association.SuperAssociation != null)
            {
                WriteAttribute("superAssociation",
                    association.SuperAssociation.Id);
            }

            // The super association is written as its raw Id, while subsetted associations go
            // through GetId and are joined with commas.
            if (association.SubsettedAssociations.Count > 0)
            {
                var ids = association.SubsettedAssociations
                                     .Select(item => GetId(item.Id))
                                     .ToList();
                var value = string.Join(",", ids);

                WriteAttribute("subsettedAssociations", value);
            }

            SaveAssociationEnds(association.AssociationEnds);

            // Whitespace is always written before this end tag, even when the association has no
            // ends.
            WriteWhitespace(DecreaseWhitespace());
            Wr.WriteEndElement();
        }

        protected virtual void SaveAssociations(IElementCollection<IAssociation> associations)
        {
            foreach (var association in associations)
            {
                SaveAssociation(association);
            }
        }

        #endregion

        #region Classes

        /// <summary>
        /// Left out only for exactly one, with both bounds one. For example, a lower bound of zero
        /// fails IsLowOne, so that multiplicity is written through ToString.
        /// </summary>
        protected virtual void SaveMultiplicity(IMultiplicityType multiplicity)
        {
            if (!multiplicity.IsLowOne() || !multiplicity.IsHighOne())
            {
                WriteAttribute("multiplicity", multiplicity.ToString());
            }
        }

        /// <summary>
        /// A primitive data type is referenced by its Name, any other classifier by its Id passed
        /// through GetId. TypeClassifier must be set, because both branches dereference it.
        /// </summary>
        protected virtual void SaveTypeClassifier(ITypedElement element)
        {
            var isDataType = element.TypeClassifier is IPrimitiveDataType;
            WriteAttribute("classifier",
                isDataType
                    ? element.TypeClassifier.Name
                    : GetId(element.TypeClassifier.Id));
        }

        /// <summary>
        /// isOrdered and isUnique are written only at non-default values; classifier and
        /// multiplicity always follow.
        /// </summary>
        protected virtual void SaveTypedElement(ITypedElement element)
        {
            if (element.IsOrdered != XmlModelFormat.AttrIsOrderedDefVal)
            {
                WriteAttribute("isOrdered", element.IsOrdered);
            }
            if (element.IsUnique != XmlModelFormat.AttrIsUniqueDefVal)
            {
                WriteAttribute("isUnique", element.IsUnique);
            }
            SaveTypeClassifier(element);
            SaveMultiplicity(element.Multiplicity);
        }

        /// <summary>
        /// Common attributes of model elements: id always, name only when non-empty, and
        /// stereotypes as a comma-separated list of GetId results when any are applied. Writers
        /// call it right after their start tag, before their other attributes.
        /// </summary>
        protected virtual void SaveModelElement(IModelElement element)
        {
            WriteAttribute("id", element.Id);
            if (!string.IsNullOrEmpty(element.Name))
            {
                WriteAttribute("name", element.Name);
            }
            if (element.AppliedStereotypes.Count > 0)
            {
                var ids = element.AppliedStereotypes
                                 .Select(stereotype => GetId(stereotype.Id))
                                 .ToList();
                var value = string.Join(",", ids);
                WriteAttribute("stereotypes", value);
            }
        }

        /// <summary>
        /// Returns true when the description is null or empty and nothing was written. It returns
        /// false after writing a description child that holds the text as CDATA. Because it adds a
        /// child element, callers run it after all their attributes.
        /// </summary>
        private bool SaveDescription(IModelElement element)
        {
            if (string.IsNullOrEmpty(element.Description))
            {
                return true;
            }

            WriteWhitespace(IncreaseWhitespace());
            Wr.WriteStartElement("description");
            WriteWhitespace(Whitespace());
            Wr.WriteCData(element.Description);
            WriteWhitespace(DecreaseWhitespace());
            Wr.WriteEndElement();
            return false;
        }

        /// <summary>
        /// Visibility is left out at its default; otherwise it is written through ToUmlVisibility.
        /// </summary>
        protected virtual void SaveVisibility(VisibilityKind visibility)
        {
            if (visibility != XmlModelFormat.AttrVisibilityDefVal)
            {
                WriteAttribute("visibility", visibility.ToUmlVisibility());
            }
        }

        /// <summary>
        /// Shared by class attributes, qualifiers and association ends. It writes the common and
        /// flag attributes, then the ones for the matched subtype, then default value, visibility
        /// and type. The description child comes last. It returns SaveDescription's result, which
        /// is true when no description was written.
        /// </summary>
        protected virtual bool SaveProperty(IProperty property)
        {
            SaveModelElement(property);
            if (XmlModelFormat.AttrIsDerivedDefVal != property.IsDerived)
            {
                WriteAttribute("isDerived", property.IsDerived);
            }
            if (XmlModelFormat.AttrIsStaticDefVal != property.IsStatic)
            {
                WriteAttribute("isStatic", property.IsStatic);
            }
            if (XmlModelFormat.AttrIsReadOnlyDefVal != property.IsReadOnly)
            {
                WriteAttribute("isReadOnly", property.IsReadOnly);
            }

            switch (property)
            {
                case IClassAttribute attribute:
                    // Persistence is written only at non-default values, and a redefined attribute
                    // is referenced by its raw Id.
                    if (XmlModelFormat.AttrIsPersistentDefVal != attribute.IsPersistent)
                    {
                        WriteAttribute("isPersistent", attribute.IsPersistent);
                    }

                    if (attribute.RedefinedAttribute != null)
                    {
                        WriteAttribute(
                            "redefinedAttribute",
                            attribute.RedefinedAttribute.Id);
                    }
                    break;

                case IAssociationEnd associationEnd:
                    // Aggregation is written only when it is not None, converted through
                    // ToUmlAggregation.
                    if (AggregationKind.None != associationEnd.Aggregation)
                    {
                        WriteAttribute(
                            "aggregation",
                            associationEnd.Aggregation.ToUmlAggregation());
                    }
                    if (XmlModelFormat.AttrIsNavigableDefVal != associationEnd.IsNavigable)
                    {
                        WriteAttribute(
                            "isNavigable",
                            associationEnd.IsNavigable);
                    }
                    // The redefined end is written only when the owning association has no super
                    // association. With a super association set, this attribute is left out even
                    // if RedefinedAssociationEnd is set.
                    if (associationEnd.RedefinedAssociationEnd != null
                        && associationEnd.Owner.SuperAssociation == null)
                    {
                        WriteAttribute(
                            "redefinedAssociationEnd",
                            associationEnd.RedefinedAssociationEnd.Id);
                    }
                    break;
            }

            // Only literal and instance values produce an attribute, so a null default value
            // writes nothing.
            SaveValue(property.DefaultValue);
            SaveVisibility(property.Visibility);
            SaveTypedElement(property);

            return SaveDescription(property);
        }

        protected virtual void SaveClassAttribute(IClassAttribute attribute)
        {
            WriteWhitespace(IncreaseWhitespace());
            Wr.WriteStartElement("attribute");
            var noDesc = SaveProperty(attribute);

            if (noDesc)
            {
                DecreaseWhitespace();
            }
            else
            {
                WriteWhitespace(DecreaseWhitespace());
            }
            Wr.WriteEndElement();
        }

        protected virtual bool SaveClassAttributes(IBehavioredClassifier cls)
        {
            foreach (var attribute in cls.Attributes)
            {
                SaveClassAttribute(attribute);
            }

            return cls.Attributes.Count == 0;
        }

        protected virtual void SaveClass(IClass cls)
        {
            WriteWhitespace(IncreaseWhitespace());
            Wr.WriteStartElement("class");

            SaveModelElement(cls);
            if (cls.IsAbstract != XmlModelFormat.AttrIsAbstractDefVal)
            {
                WriteAttribute("isAbstract", cls.IsAbstract);
            }
            if (cls.IsLeaf != XmlModelFormat.AttrIsLeafDefVal)
            {
                WriteAttribute("isLeaf", cls.IsLeaf);
            }
            if (cls.IsPersistent != XmlModelFormat.AttrIsPersistentDefVal)
            {
                WriteAttribute("isPersistent", cls.IsPersistent);
            }
            // superClass is skipped when it is the system model's core object class. It is also
            // skipped whenever SysModel is null, because the condition requires a non-null
            // sysModel.
            if (cls.SuperClass != null)
            {
                var sysModel = Model.ModelManager.SysModel;

                // do not write super class for core object class
                if (sysModel != null && cls.SuperClass != sysModel.CoreObjectClass)
                {
                    WriteAttribute("superClass", cls.SuperClass.Id);
                }
            }

            if (cls.Association != null)
            {
                WriteAttribute("association", cls.Association.Id);
            }
            if (cls.Roles.Count > 0)
            {
                // Roles are joined with commas using each role's string form.
                WriteAttribute("roles", string.Join(",", cls.Roles));
            }

            SaveVisibility(cls.Visibility);
            // Super interfaces become an attribute, so they are written before operations,
            // attributes and description, which are children.
            SaveSuperInterfaces(cls.SuperInterfaces);
            var noContent = SaveInterfaceContent(cls);
            var noAttributes = SaveClassAttributes(cls);

            var noDescription = SaveDescription(cls);

            if (noContent && noAttributes && noDescription)
            {
                DecreaseWhitespace();
            }
            else
            {
                WriteWhitespace(DecreaseWhitespace());
            }
            Wr.WriteEndElement();
        }

        protected virtual void SaveClasses(IElementCollection<IClass> classes)
        {
            foreach (var cls in classes)
            {
                SaveClass(cls);
            }
        }

        #endregion

        #region Packages

        /// <summary>
        /// Writes package attributes, then its content, then its description. Unlike most writers,
        /// it ignores SaveDescription's result and always writes whitespace before the end tag.
        /// </summary>
        protected virtual void SavePackage(IPackage package)
        {
            WriteWhitespace(IncreaseWhitespace());
            Wr.WriteStartElement("package");

            SaveModelElement(package);
            SaveVisibility(package.Visibility);

            SavePackageContent(package);

            SaveDescription(package);

            WriteWhitespace(DecreaseWhitespace());
            Wr.WriteEndElement();
        }

        #endregion

        #region Instances

        protected virtual void SaveInstanceValue(IInstanceValue instance)
        {
            // A missing instance is written as the literal text "null", not by leaving out the
            // attribute.
            WriteAttribute("instanceValue",
                           instance.Instance != null
                               ? GetId(instance.Instance.Id)
                               : "null");
        }

        protected virtual void SaveLiteralValue(ILiteralValue literal)
        {
            WriteAttribute("literalValue", literal.ToString());
        }

        protected virtual void SaveValue(IValueSpecification value)
        {
            // Dispatches on the runtime type. A null value, or any other value kind, matches no
            // case and writes nothing.
            switch (value)
            {
                case ILiteralValue literalValue:
                    SaveLiteralValue(literalValue);
                    break;
                case IInstanceValue instanceValue:
                    SaveInstanceValue(instanceValue);
                    break;
            }
        }

        /// <summary>
        /// A slot has no child elements, so the level is restored without writing whitespace before
        /// the end tag. The property is referenced by its raw Id.
        /// </summary>
        protected virtual void SaveSlot(ISlot slot)
        {
            WriteWhitespace(IncreaseWhitespace());
            Wr.WriteStartElement("slot");

            WriteAttribute("property", slot.Property.Id);

            SaveValue(slot.ValueSpecification);

            DecreaseWhitespace();
            Wr.WriteEndElement();
        }

        protected virtual bool SaveSlots(IPureCollection<ISlot> slots)
        {
            foreach (var slot in slots)
            {
                SaveSlot(slot);
            }

            return slots.Count == 0;
        }

        protected virtual void SaveInstance(IInstanceSpecification instance)
        {
            WriteWhitespace(IncreaseWhitespace());
            Wr.WriteStartElement("instance");

            SaveModelElement(instance);

            WriteAttribute("classifier", instance.Classifier.Id);
            SaveVisibility(instance.Visibility);

            bool noSlots;
            // one slot of enum instance specification is simply a literal value
            if (instance is IEnumerationItem)
            {
                // Slots[0] must exist for an enumeration item. Its value becomes an attribute of
                // the instance element itself and no slot children are written, so noSlots is set
                // to true.
                SaveValue(instance.Slots[0].ValueSpecification);
                noSlots = true;
            }
            else
            {
                noSlots = SaveSlots(instance.Slots);
            }

            var noDescription = SaveDescription(instance);

            if (noSlots && noDescription)
            {
                DecreaseWhitespace();
            }
            else
            {
                WriteWhitespace(DecreaseWhitespace());
            }
            Wr.WriteEndElement();
        }

        protected virtual void SaveInstances(IElementCollection<IInstanceSpecification> instances)
        {
            foreach (var instance in instances)
            {
                SaveInstance(instance);
            }
        }

        #endregion

        #region Stereotypes

        /// <summary>
        /// Tagged values carry id, name, stereotypes, type, default value and description, but no
        /// flags, visibility or multiplicity.
        /// </summary>
        protected virtual void SaveStereotypeAttribute(IStereotypeAttribute stereotypeAttribute)
        {
            WriteWhitespace(IncreaseWhitespace());
            Wr.WriteStartElement("taggedValue");

            SaveModelElement(stereotypeAttribute);
            SaveTypeClassifier(stereotypeAttribute);
            SaveValue(stereotypeAttribute.DefaultValue);
            if (SaveDescription(stereotypeAttribute))
            {
                DecreaseWhitespace();
            }
            else
            {
                WriteWhitespace(DecreaseWhitespace());
            }

            Wr.WriteEndElement();
        }

        protected virtual void SaveStereotypeAttributes(
            IElementCollection<IStereotypeAttribute> taggedValues)
        {
            foreach (var taggedValue in taggedValues)
            {
                SaveStereotypeAttribute(taggedValue);
            }
        }

        protected virtual void SaveStereotype(IStereotype stereotype)
        {
            WriteWhitespace(IncreaseWhitespace());
            Wr.WriteStartElement("stereotype");

            SaveModelElement(stereotype);
            if (stereotype.SuperStereotype != null)
            {
                WriteAttribute(
                    "superStereotype",
                    stereotype.SuperStereotype.Id);
            }

            // Kinds are written as enum member names joined by commas; for example, two kinds give
            // two names separated by one comma. An empty set writes no attribute.
            if (stereotype.ElementKinds.Count != 0)
            {
                var names = stereotype.ElementKinds
                                      .Select(item => Enum.GetName(typeof(ElementKind), item));
                var value = string.Join(",", names);

                WriteAttribute("kinds", value);
            }

            SaveVisibility(stereotype.Visibility);
            SaveStereotypeAttributes(stereotype.Attributes);
            // The description result is ignored, and whitespace always comes before this end tag.
            SaveDescription(stereotype);

            WriteWhitespace(DecreaseWhitespace());
            Wr.WriteEndElement();
        }

        protected virtual void SaveStereotypes(IElementCollection<IStereotype> stereotypes)
        {
            foreach (var stereotype in stereotypes)
            {
                SaveStereotype(stereotype);
            }
        }

        #endregion

        #region Model

        /// <summary>
        /// Fixes the order of children inside a package: stereotypes, interfaces, classes,
        /// enumerations, associations, instances, then nested packages. SavePackages leads back
        /// here through SavePackage, so subpackages are written depth-first.
        /// </summary>
        protected virtual void SavePackageContent(IPackage package)
        {
            SaveStereotypes(package.Stereotypes);
            SaveInterfaces(package.Interfaces);
            SaveClasses(package.Classes);
            SaveEnumerations(package.Enumerations);
            SaveAssociations(package.Associations);
            SaveInstances(package.Instances);
            SavePackages(package.Packages);
        }

        protected virtual void SavePackages(IElementCollection<IPackage> packages)
        {
            foreach (var package in packages)
            {
                SavePackage(package);
            }
        }

        /// <summary>
        /// A using element holds only a model Id reference and no children, so no whitespace is
        /// written before its end tag.
        /// </summary>
        protected virtual void SaveUsedModel(IModel usedModel)
        {
            WriteWhitespace(IncreaseWhitespace());
            Wr.WriteStartElement("using");
            WriteAttribute("model", usedModel.Id);
            DecreaseWhitespace();
            Wr.WriteEndElement();
        }

        protected virtual void SaveUsedModels()
        {
            // sys model must be excluded from the list
            var models = Model.UsedModels
                              .Where(model => model != Model.ModelManager.SysModel.Model);
            // Each remaining used model produces one using element, in UsedModels order. The
            // system model is recognised by reference comparison with SysModel.Model.
            foreach (var model in models)
            {
                SaveUsedModel(model);
            }
        }

        /// <summary>
        /// Writes the root element with zero whitespace and no IncreaseWhitespace. It then writes
        /// the common attributes and the version attribute, the model's description, and the using
        /// references. Last comes the model's own content, with the model passed as an IPackage.
        /// </summary>
        protected virtual void SaveModelInfo()
        {

            WriteWhitespace(0);
            Wr.WriteStartElement("model");

            SaveModelElement(Model);

            WriteAttribute("version", FormatVersion);

            SaveDescription(Model);
            SaveUsedModels();
            SavePackageContent(Model);

            WriteWhitespace(DecreaseWhitespace());
            Wr.WriteEndElement();
        }

        /// <summary>
        /// Model must be set before writing starts, because SaveModelInfo, SaveUsedModels and
        /// SaveClass read it. WriteStartDocument emits the XML declaration.
        /// </summary>
        protected virtual void SaveModel(IModel model)
        {
            Model = model;
            Wr.WriteStartDocument();

            SaveModelInfo();

            Wr.WriteEndDocument();
        }

        #endregion

        /// <summary>
        /// Wr is assigned per call and disposed at the end of the inner using, which flushes the
        /// XmlWriter into the string writer. The string is read only after that, so it holds the
        /// complete document.
        /// </summary>
        public override string Save(IModel model)
        {
            StringWriterWithEncoding result;
            using (result = new StringWriterWithEncoding(System.Text.Encoding.UTF8))
            {
                using (Wr = XmlWriter.Create(result))
                {
                    SaveModel(model);
                }
                return result.ToString();
            }
        }
    }

}
