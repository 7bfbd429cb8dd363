/*
 * Gives typed access to property definitions, their groups and catalog, enum and set items, and
 * table columns and rows, all kept by the core object manager. Each Create method builds a
 * persistent data object from a dictionary of starting attribute values, beginning with its Id. It
 * hands that object to ModelObjectsFactory to get the model wrapper, then sets any remaining
 * values through the wrapper. Each Get method either wraps data it is given or looks an id up
 * through the base class, limited to the runtime classes it accepts. Lookup by code and creation
 * of catalog nodes both go through the registry passed to Init, so Init must run before them.
 */
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.StringAttributes;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.BooleanProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.ColorProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.DateTimeProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.ImageProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.NumericProperties.DoubleProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.NumericProperties.IntegerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Enum;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Set;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Bool;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Double;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Int;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.String;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TextBasedProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Deployment;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;
using System.Collections.Generic;
using System.Linq;
using System;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Search;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Extensions;
using Welletec.Polynom.Engine.Metamodel;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Common.Helpers;
using Welletec.Polynom.Common.Hashes;
using System.Text;

/*
 * НЕ ИЗМЕНЯЙТЕ ЭТОТ ФАЙЛ
 * This file is generated automatically. Do not change it manually.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions
{
    /// <summary>
    /// The object manager comes through the base class and is used here as the inherited
    /// _objectManager. The only state kept between calls is the three weakly held collection
    /// members and the registry set by Init. Every named definition property repeats its lookup on
    /// each read.
    /// </summary>
    public class PropertyDefinitionsPackageRegistry : ModelRegistry, IPropertyDefinitionsPackageRegistry
    {
        /// <summary>
        /// Builds the stored collection members behind the All... collections. The constructor sets
        /// it and nothing reassigns it.
        /// </summary>
        private readonly IMembersFactory _collectionWrappersFactory;

        /// <summary>
        /// Collection member behind AllPropertyDefinitions. It is passed by ref so that
        /// EnsureStoredCollectionMember can store a member in it. Being a WeakReference, it does
        /// not keep that member alive between reads.
        /// </summary>
        private WeakReference<IStoredCollectionMember<IPropertyDefinition>> _allPropertyDefinitionsMember;

        /// <summary>
        /// Set only by Init, never by the constructor, so it stays null until Init runs. The
        /// catalog-node creators and GetPropertyDefinitionByCode both dereference it.
        /// </summary>
        private IPropertiesModelRegistry _propertiesModelRegistry;

        /// <summary>
        /// Weak collection member behind AllDoublePropertyDefinitions, handled like the field
        /// above.
        /// </summary>
        private WeakReference<IStoredCollectionMember<IDoublePropertyDefinition>> _allDoublePropertyDefinitionsMember;

        /// <summary>
        /// Weak collection member behind AllPropDefGroups, handled like the fields above.
        /// </summary>
        private WeakReference<IStoredCollectionMember<IPropDefGroup>> _allPropDefGroupsMember;
        

        /// <summary>
        /// Name of the string attribute that GetPropertyDefinitionByCode passes, together with the
        /// code, to the common registry's string-attribute lookup.
        /// </summary>
        public string PropertyDefinitionCodeAttribute { get; } = "PropertyDefinition.Code";
        
        /// <summary>
        /// The same factory goes both to the base class and into ModelObjectsFactory; the latter
        /// keeps the package-specific factory type that the Create and wrapper-returning Get
        /// methods below call. The members factory is kept separately for the All... collections.
        /// </summary>
        public PropertyDefinitionsPackageRegistry(ICoreObjectManager objectManager, IMembersFactory collectionWrappersFactory, IPropertyDefinitionsPackageFactory factory) : base(factory, objectManager)
        {
            // Only stored here; it is first used when one of the All... collections is read.
            _collectionWrappersFactory = collectionWrappersFactory;
            ModelObjectsFactory = factory;
        }

        /// <summary>
        /// Each named definition resolves a fixed id from PropertiesModelDeployer.Definitions
        /// through the typed getter for its kind. The getter decides which runtime class the id
        /// must belong to. Nothing is cached, so every read repeats the lookup.
        /// </summary>
        public IStringPropertyDefinition PermanentRegistrationAddress => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.PermanentRegistrationAddressId);

        public IStringPropertyDefinition ActualResidenceAddress => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.ActualResidenceAddressId);

        /// <summary>
        /// Table kinds resolve through GetTablePropertyDefinition, which accepts only
        /// TablePropertyDefinitionData objects for the id.
        /// </summary>
        public ITablePropertyDefinition EmailAddress => GetTablePropertyDefinition(PropertiesModelDeployer.Definitions.EmailAddressId);

        public IStringPropertyDefinition DriverLicense => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.DriverLicenseId);

        public IStringPropertyDefinition Citizenship => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.CitizenshipId);

        /// <summary>
        /// Enum kinds accept only EnumPropertyDefinitionData. An id belonging to an enum-string
        /// definition would not match here; those go through GetEnumStringPropertyDefinition.
        /// </summary>
        public IEnumPropertyDefinition EmailType => GetEnumPropertyDefinition(PropertiesModelDeployer.Definitions.EmailTypeId);

        /// <summary>
        /// Date-time kinds accept only DateTimePropertyDefinitionData objects.
        /// </summary>
        public IDateTimePropertyDefinition IssueDate => GetDateTimePropertyDefinition(PropertiesModelDeployer.Definitions.IssueDateId);

        public IDateTimePropertyDefinition PermanentRegistrationDate => GetDateTimePropertyDefinition(PropertiesModelDeployer.Definitions.PermanentRegistrationDateId);

        public IDateTimePropertyDefinition BirthDate => GetDateTimePropertyDefinition(PropertiesModelDeployer.Definitions.BirthDateId);

        public IDateTimePropertyDefinition ValidFrom => GetDateTimePropertyDefinition(PropertiesModelDeployer.Definitions.ValidFromId);

        public IEnumPropertyDefinition IdentityDocumentType => GetEnumPropertyDefinition(PropertiesModelDeployer.Definitions.IdentityDocumentTypeId);

        public ITablePropertyDefinition IdentityDocument => GetTablePropertyDefinition(PropertiesModelDeployer.Definitions.IdentityDocumentId);

        public IStringPropertyDefinition PersonName => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.PersonNameId);

        public IStringPropertyDefinition InnSeriesNumber => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.InnSeriesNumberId);

        public IStringPropertyDefinition WhomIssued => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.WhomIssuedId);

        public IStringPropertyDefinition SubdivisionCode => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.SubdivisionCodeId);

        public IEnumPropertyDefinition ContactType => GetEnumPropertyDefinition(PropertiesModelDeployer.Definitions.ContactTypeId);

        public IStringPropertyDefinition BirthPlace => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.BirthPlaceId);

        public IEnumPropertyDefinition Education => GetEnumPropertyDefinition(PropertiesModelDeployer.Definitions.EducationId);

        public IStringPropertyDefinition PatronymicName => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.PatronymicNameId);

        public IEnumPropertyDefinition Sex => GetEnumPropertyDefinition(PropertiesModelDeployer.Definitions.SexId);

        public IStringPropertyDefinition MedicalInsurancePolicy => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.MedicalInsurancePolicyId);

        public ITablePropertyDefinition InformationChangingName => GetTablePropertyDefinition(PropertiesModelDeployer.Definitions.InformationChangingNameId);

        public IStringPropertyDefinition FullName => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.FullNameId);

        public IEnumPropertyDefinition CivilStatus => GetEnumPropertyDefinition(PropertiesModelDeployer.Definitions.CivilStatusId);

        public IStringPropertyDefinition SeriesNumber => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.SeriesNumberId);

        public IStringPropertyDefinition Snils => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.SnilsId);

        public IDateTimePropertyDefinition Validity => GetDateTimePropertyDefinition(PropertiesModelDeployer.Definitions.ValidityId);

        public ITablePropertyDefinition ContactPhone => GetTablePropertyDefinition(PropertiesModelDeployer.Definitions.ContactPhoneId);

        public IStringPropertyDefinition ScientificDegreeRank => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.ScientificDegreeRankId);

        public IStringPropertyDefinition Surname => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.SurnameId);

        /// <summary>
        /// Image kinds resolve through GetImagePropertyDefinition, which accepts only
        /// ImagePropertyDefinitionData.
        /// </summary>
        public IImagePropertyDefinition Photo => GetImagePropertyDefinition(PropertiesModelDeployer.Definitions.PhotoId);

        /// <summary>
        /// Double kinds resolve through GetDoublePropertyDefinition, which accepts only
        /// DoublePropertyDefinitionData.
        /// </summary>
        public IDoublePropertyDefinition Parameter => GetDoublePropertyDefinition(PropertiesModelDeployer.Definitions.ParameterId);

        public IStringPropertyDefinition EuropeanArticleNumber => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.EuropeanArticleNumberId);

        public IStringPropertyDefinition ArticleNumber => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.ArticleNumberId);

        public IDoublePropertyDefinition Height => GetDoublePropertyDefinition(PropertiesModelDeployer.Definitions.HeightId);

        public IDoublePropertyDefinition PackingHeight => GetDoublePropertyDefinition(PropertiesModelDeployer.Definitions.PackingHeightId);

        public IDoublePropertyDefinition GuaranteePeriod => GetDoublePropertyDefinition(PropertiesModelDeployer.Definitions.GuaranteePeriodId);

        public IDoublePropertyDefinition Depth => GetDoublePropertyDefinition(PropertiesModelDeployer.Definitions.DepthId);

        public IDateTimePropertyDefinition ProductionDate => GetDateTimePropertyDefinition(PropertiesModelDeployer.Definitions.ProductionDateId);

        public IDoublePropertyDefinition Length => GetDoublePropertyDefinition(PropertiesModelDeployer.Definitions.LengthId);

        public IDoublePropertyDefinition PackageLength => GetDoublePropertyDefinition(PropertiesModelDeployer.Definitions.PackageLengthId);

        public IStringPropertyDefinition ManufacturerCode => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.ManufacturerCodeId);

        public IStringPropertyDefinition CompleteSet => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.CompleteSetId);

        public IDoublePropertyDefinition GrossMass => GetDoublePropertyDefinition(PropertiesModelDeployer.Definitions.GrossMassId);

        public IDoublePropertyDefinition NetMass => GetDoublePropertyDefinition(PropertiesModelDeployer.Definitions.NetMassId);

        public IStringPropertyDefinition ModelName => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.ModelNameId);

        public IDoublePropertyDefinition ValueAddedTax => GetDoublePropertyDefinition(PropertiesModelDeployer.Definitions.ValueAddedTaxId);

        public IDoublePropertyDefinition Volume => GetDoublePropertyDefinition(PropertiesModelDeployer.Definitions.VolumeId);

        public IStringPropertyDefinition Manufacturer => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.ManufacturerId);

        public IStringPropertyDefinition Series => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.SeriesId);

        public IDateTimePropertyDefinition ExpirationDate => GetDateTimePropertyDefinition(PropertiesModelDeployer.Definitions.ExpirationDateId);

        public IDoublePropertyDefinition ServiceLife => GetDoublePropertyDefinition(PropertiesModelDeployer.Definitions.ServiceLifeId);

        public IStringPropertyDefinition CountryManufacturer => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.CountryManufacturerId);

        public IDoublePropertyDefinition StorageTemperature => GetDoublePropertyDefinition(PropertiesModelDeployer.Definitions.StorageTemperatureId);

        public IEnumPropertyDefinition Colour => GetEnumPropertyDefinition(PropertiesModelDeployer.Definitions.ColourId);

        public IDoublePropertyDefinition Price => GetDoublePropertyDefinition(PropertiesModelDeployer.Definitions.PriceId);

        public IDoublePropertyDefinition Width => GetDoublePropertyDefinition(PropertiesModelDeployer.Definitions.WidthId);

        public IDoublePropertyDefinition PackingWidth => GetDoublePropertyDefinition(PropertiesModelDeployer.Definitions.PackingWidthId);

        public IImagePropertyDefinition Barcode => GetImagePropertyDefinition(PropertiesModelDeployer.Definitions.BarcodeId);

        public IStringPropertyDefinition Note => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.NoteId);

        public IStringPropertyDefinition Distributor => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.DistributorId);

        public IStringPropertyDefinition DocumentClass => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.DocumentClassId);

        public IStringPropertyDefinition NumberDesignationDocument => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.NumberDesignationDocumentId);

        public IEnumPropertyDefinition ChangeType => GetEnumPropertyDefinition(PropertiesModelDeployer.Definitions.ChangeTypeId);

        public IStringPropertyDefinition KgsGroup => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.KgsGroupId);

        public IStringPropertyDefinition MksCode => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.MksCodeId);

        public IStringPropertyDefinition OksCode => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.OksCodeId);

        public IStringPropertyDefinition ApprovingAuthority => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.ApprovingAuthorityId);

        public IStringPropertyDefinition PublicationInfo => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.PublicationInfoId);

        public IStringPropertyDefinition DeveloperDocument => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.DeveloperDocumentId);

        public IStringPropertyDefinition Approved => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.ApprovedId);

        public IDateTimePropertyDefinition StartDate => GetDateTimePropertyDefinition(PropertiesModelDeployer.Definitions.StartDateId);

        public IDateTimePropertyDefinition FinishDate => GetDateTimePropertyDefinition(PropertiesModelDeployer.Definitions.FinishDateId);

        public IDateTimePropertyDefinition ChangeRevisionDate => GetDateTimePropertyDefinition(PropertiesModelDeployer.Definitions.ChangeRevisionDateId);

        public IDateTimePropertyDefinition AcceptanceApprovalDate => GetDateTimePropertyDefinition(PropertiesModelDeployer.Definitions.AcceptanceApprovalDateId);

        public IStringPropertyDefinition ComplianceDocument => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.ComplianceDocumentId);

        public IEnumPropertyDefinition ReplacedByInsteadOf => GetEnumPropertyDefinition(PropertiesModelDeployer.Definitions.ReplacedByInsteadOfId);

        public IStringPropertyDefinition ReplacementDocument => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.ReplacementDocumentId);

        public ITablePropertyDefinition ReplacementDocuments => GetTablePropertyDefinition(PropertiesModelDeployer.Definitions.ReplacementDocumentsId);

        public IStringPropertyDefinition ChangeNumber => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.ChangeNumberId);

        public IEnumPropertyDefinition ApplicationFeatures => GetEnumPropertyDefinition(PropertiesModelDeployer.Definitions.ApplicationFeaturesId);

        public IEnumPropertyDefinition DsopBelonging => GetEnumPropertyDefinition(PropertiesModelDeployer.Definitions.DsopBelongingId);

        /// <summary>
        /// Enum-string kinds use their own getter and interface, separate from the plain enum
        /// getter used above.
        /// </summary>
        public IEnumStringPropertyDefinition DocumentStatus => GetEnumStringPropertyDefinition(PropertiesModelDeployer.Definitions.DocumentStatusId);

        public IEnumStringPropertyDefinition HarmonizationDegree => GetEnumStringPropertyDefinition(PropertiesModelDeployer.Definitions.HarmonizationDegreeId);

        public ITablePropertyDefinition DegreeComplianceStandard => GetTablePropertyDefinition(PropertiesModelDeployer.Definitions.DegreeComplianceStandardId);

        public ITablePropertyDefinition ProcedureApplicationDocument => GetTablePropertyDefinition(PropertiesModelDeployer.Definitions.ProcedureApplicationDocumentId);

        public IStringPropertyDefinition ApprovedDocument => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.ApprovedId);

        public IEnumPropertyDefinition DocumentIndex => GetEnumPropertyDefinition(PropertiesModelDeployer.Definitions.DocumentIndexId);

        /// <summary>
        /// Group ids are read from PropertiesModelDeployer itself rather than from its Definitions.
        /// They resolve through GetPropDefGroup, which accepts only PropDefGroupData.
        /// </summary>
        public IPropDefGroup CommonPropDefGroup => GetPropDefGroup(PropertiesModelDeployer.CommonPropertiesId);

        public IPropDefGroup DocumentsPropDefGroup => GetPropDefGroup(PropertiesModelDeployer.DocumentPropertiesId);

        /// <summary>
        /// The two dynamic-value definitions are string kinds. The element factory code below is a
        /// table kind.
        /// </summary>
        public IStringPropertyDefinition DynamicValueDimensionTypePropDef => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.DynamicValueDimensionTypeId);

        public IStringPropertyDefinition DynamicValueDesignationK3dPropDef => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.DynamicValueDesignationK3dId);

        public ITablePropertyDefinition ElementFactoryCodePropDef => GetTablePropertyDefinition(PropertiesModelDeployer.Definitions.ElementFactoryCodeId);

        /// <summary>
        /// Must be called once after construction and before any member that reaches
        /// _propertiesModelRegistry: both catalog-node creators taking an id, the overloads that
        /// call them, and GetPropertyDefinitionByCode with its absolute-code variant. Calling it
        /// again replaces the stored registry.
        /// </summary>
        public void Init(IPropertiesModelRegistry propertiesModelRegistry)
        {
            _propertiesModelRegistry = propertiesModelRegistry;
        }

        /// <summary>
        /// Typed view of the factory given to the constructor. It is set once there and read by
        /// every Create method and every Get method that wraps data.
        /// </summary>
        public IPropertyDefinitionsPackageFactory ModelObjectsFactory { get; }

        /// <summary>
        /// On every read, passes all IPropertyDefinitionData instances from the object manager, the
        /// weak field by ref, this registry and a label to EnsureStoredCollectionMember, then
        /// returns the Collection of the member it gives back. AllInstances is called anew on each
        /// read.
        /// </summary>
        public IModelCollection<IPropertyDefinition> AllPropertyDefinitions =>
            _collectionWrappersFactory.EnsureStoredCollectionMember<IPropertyDefinitionData, IPropertyDefinition>(ref _allPropertyDefinitionsMember, _objectManager.AllInstances<IPropertyDefinitionData>(), this, "AllPropertyDefinitions").Collection;

        /// <summary>
        /// Same pattern as AllPropertyDefinitions, but over IDoublePropertyDefinitionData instances
        /// and with its own weak field.
        /// </summary>
        public IModelCollection<IDoublePropertyDefinition> AllDoublePropertyDefinitions =>
            _collectionWrappersFactory.EnsureStoredCollectionMember<IDoublePropertyDefinitionData, IDoublePropertyDefinition>(ref _allDoublePropertyDefinitionsMember, _objectManager.AllInstances<IDoublePropertyDefinitionData>(), this, "AllDoublePropertyDefinitions").Collection;

        /// <summary>
        /// Same pattern again, over IPropDefGroupData instances and with its own weak field.
        /// </summary>
        public IModelCollection<IPropDefGroup> AllPropDefGroups =>
            _collectionWrappersFactory.EnsureStoredCollectionMember<IPropDefGroupData, IPropDefGroup>(ref _allPropDefGroupsMember, _objectManager.AllInstances<IPropDefGroupData>(), this, "AllPropDefGroups").Collection;
        
        
        /// <summary>
        /// Wraps catalog data that the caller already holds. No lookup by id takes place.
        /// </summary>
        public IPropDefCatalog GetPropertyDefinitionCatalog(IPropDefCatalogData data)
        {
            return ModelObjectsFactory.CreatePropertyDefinitionCatalog(data);
        }
        
        /// <summary>
        /// Wraps group data that the caller already holds. No lookup by id takes place.
        /// </summary>
        public IPropDefGroup GetPropertyDefinitionCatalogNode(IPropDefGroupData data)
        {
            return ModelObjectsFactory.CreatePropertyDefinitionCatalogNode(data);
        }
        
        /// <summary>
        /// Draws a new id from CombGuidHelper.NewGuid and creates the node directly under a
        /// catalog.
        /// </summary>
        public IPropDefGroup CreatePropertyDefinitionCatalogNode(IPropDefCatalog catalog, string name)
        {
            return CreatePropertyDefinitionCatalogNode(CombGuidHelper.NewGuid(), catalog, name);
        }
        
        /// <summary>
        /// Draws a new id from CombGuidHelper.NewGuid and creates the node under an existing group.
        /// </summary>
        public IPropDefGroup CreatePropertyDefinitionCatalogNode(IPropDefGroup parentNode, string name)
        {
            return CreatePropertyDefinitionCatalogNode(CombGuidHelper.NewGuid(), parentNode, name);
        }
        
        /// <summary>
        /// Creates a top-level node: the catalog goes in and the parent slot is null. The data
        /// object is made by DefinitionsPackageRegistry of the registry given to Init. The result
        /// is cast to IPropDefGroupData before wrapping, so that call must return data implementing
        /// it, otherwise InvalidCastException is thrown.
        /// </summary>
        public IPropDefGroup CreatePropertyDefinitionCatalogNode(Guid id, IPropDefCatalog catalog, string name)
        {
            // The generic argument fixes the data class to PropDefGroupData, which is what makes
            // the cast on the next line hold.
            var definition = _propertiesModelRegistry.DefinitionsPackageRegistry.CreateDefinitionCatalogNodeData<PropDefGroupData>(id, catalog, null, name);
            return GetPropertyDefinitionCatalogNode((IPropDefGroupData) definition);
        }
        
        /// <summary>
        /// Mirror of the catalog overload: here the catalog slot is null and the parent group is
        /// given. Nothing checks that parentNode is non-null.
        /// </summary>
        public IPropDefGroup CreatePropertyDefinitionCatalogNode(Guid id, IPropDefGroup parentNode, string name)
        {
            var definition = _propertiesModelRegistry.DefinitionsPackageRegistry.CreateDefinitionCatalogNodeData<PropDefGroupData>(id, null, parentNode, name);
            return GetPropertyDefinitionCatalogNode((IPropDefGroupData) definition);
        }

        /// <summary>
        /// Central creator that every typed definition creator in this class funnels into. The
        /// switch maps the requested kind to the runtime class of its data type. For example,
        /// PropertyDefinitionType.Double selects DoublePropertyDefinitionData, and
        /// CreatePropDefDouble then casts the returned wrapper to IDoublePropertyDefinition.
        /// </summary>
        public IPropertyDefinition CreatePropertyDefinition(Guid id, IPropDefGroup ownerNode, PropertyDefinitionType type, string name, string code)
        {
            // Starts as null; one of the switch branches below replaces it with the runtime class
            // for the requested kind.
            IRunTimeClass clazz = null;
            switch (type)
            {
                case PropertyDefinitionType.String:
                    clazz = StringPropertyDefinitionData.RunTimeClass();
                    break;
                case PropertyDefinitionType.Integer:
                    clazz = IntegerPropertyDefinitionData.RunTimeClass();
                    break;
                case PropertyDefinitionType.Double:
                    clazz = DoublePropertyDefinitionData.RunTimeClass();
                    break;
                case PropertyDefinitionType.Binary:
                    clazz = BinaryPropertyDefinitionData.RunTimeClass();
                    break;
                case PropertyDefinitionType.Boolean:
                    clazz = BooleanPropertyDefinitionData.RunTimeClass();
                    break;
                case PropertyDefinitionType.Color:
                    clazz = ColorPropertyDefinitionData.RunTimeClass();
                    break;
                case PropertyDefinitionType.DateTime:
                    clazz = DateTimePropertyDefinitionData.RunTimeClass();
                    break;
                case PropertyDefinitionType.Enum:
                    clazz = EnumPropertyDefinitionData.RunTimeClass();
                    break;
                case PropertyDefinitionType.Set:
                    clazz = SetPropertyDefinitionData.RunTimeClass();
                    break;
                case PropertyDefinitionType.Guid:
                    clazz = GuidPropertyDefinitionData.RunTimeClass();
                    break;
                case PropertyDefinitionType.Image:
                    clazz = ImagePropertyDefinitionData.RunTimeClass();
                    break;
                case PropertyDefinitionType.Optical:
                    clazz = OpticPropertyDefinitionData.RunTimeClass();
                    break;
                case PropertyDefinitionType.Rtf:
                    clazz = RtfPropertyDefinitionData.RunTimeClass();
                    break;
                case PropertyDefinitionType.EnumBool:
                    clazz = EnumBoolPropertyDefinitionData.RunTimeClass();
                    break;
                case PropertyDefinitionType.EnumDouble:
                    clazz = EnumDoublePropertyDefinitionData.RunTimeClass();
                    break;
                case PropertyDefinitionType.EnumInt:
                    clazz = EnumIntPropertyDefinitionData.RunTimeClass();
                    break;
                case PropertyDefinitionType.EnumString:
                    clazz = EnumStringPropertyDefinitionData.RunTimeClass();
                    break;
                case PropertyDefinitionType.Table:
                    clazz = TablePropertyDefinitionData.RunTimeClass();
                    break;
            }

            // Only Id goes into the creation dictionary. Owner, name and code are assigned
            // afterwards through the wrapper.
            Dictionary<string,object> propVal = new Dictionary<string, object> { { "Id", id } };
            // Created persistent and cast to the common base PropertyDefinitionData, so every
            // runtime class chosen in the switch has to produce a subclass of it.
            var propDef = (PropertyDefinitionData) _objectManager.Create(clazz, CoreObjectStorageType.Persistent, propVal);
            // The wrapper comes from the package factory. The returned interface is whatever that
            // factory builds for this data.
            var definition = ModelObjectsFactory.CreatePropertyDefinition(propDef);
            // Assigns the owner group through the wrapper. ownerNode is not checked for null here.
            definition.OwnerGroup = ownerNode;
            ((IAbleToHaveChangeableName) definition).Name = name;
            // A null code skips the assignment, so callers relying on the default null get no
            // explicit code. An empty string, by contrast, is still assigned.
            if (code != null)
            {
                ((ICodeableApiObject)definition).Code = code;
            }
            return definition;
        }
        
        public ITablePropertyDefinition CreatePropDefTable(IPropDefGroup ownerNode, string name, string code = null)
        {
            // Goes through the overload without an id, which supplies one from
            // CombGuidHelper.NewGuid. The cast holds because the Table kind selects
            // TablePropertyDefinitionData.
            return (ITablePropertyDefinition)CreatePropertyDefinition( ownerNode, PropertyDefinitionType.Table, name, code);
        }
        
        public ITablePropertyDefinition CreatePropDefTable(Guid id, IPropDefGroup ownerNode, string name, string code = null)
        {
            return (ITablePropertyDefinition)CreatePropertyDefinition(id, ownerNode, PropertyDefinitionType.Table, name, code);
        }
        
        /// <summary>
        /// Overload without an id; it supplies one from CombGuidHelper.NewGuid and passes
        /// everything else through unchanged.
        /// </summary>
        public IPropertyDefinition CreatePropertyDefinition(IPropDefGroup ownerNode, PropertyDefinitionType type, string name, string code)
        {
            return CreatePropertyDefinition(CombGuidHelper.NewGuid(), ownerNode, type, name, code);
        }
        
        /// <summary>
        /// The cast to IBooleanPropertyDefinition relies on the Boolean kind mapping to
        /// BooleanPropertyDefinitionData in the central creator.
        /// </summary>
        public IBooleanPropertyDefinition CreatePropDefBoolean(Guid id, IPropDefGroup ownerNode, string name, string code = null)
        {
            return (IBooleanPropertyDefinition)CreatePropertyDefinition(id, ownerNode, PropertyDefinitionType.Boolean, name, code);
        }
        
        public IBooleanPropertyDefinition CreatePropDefBoolean(IPropDefGroup ownerNode, string name, string code = null)
        {
            return CreatePropDefBoolean(CombGuidHelper.NewGuid(), ownerNode, name, code);
        }
        
        /// <summary>
        /// Relies on the DateTime kind mapping to DateTimePropertyDefinitionData in the central
        /// creator.
        /// </summary>
        public IDateTimePropertyDefinition CreateDateTimePropertyDefinition(Guid id, IPropDefGroup ownerNode, string name, string code = null)
        {
            return (IDateTimePropertyDefinition)CreatePropertyDefinition(id, ownerNode, PropertyDefinitionType.DateTime, name, code);
        }
        
        public IDateTimePropertyDefinition CreateDateTimePropertyDefinition(IPropDefGroup ownerNode, string name, string code = null)
        {
            return CreateDateTimePropertyDefinition(CombGuidHelper.NewGuid(), ownerNode, name, code);
        }
        
        /// <summary>
        /// Creates a Double-kind definition and attaches an optional unit of measure.
        /// </summary>
        public IDoublePropertyDefinition CreatePropDefDouble(Guid id, IPropDefGroup ownerNode, string name, IMeasureEntity measureEntity = null, string code = null)
        {
            var result = (IDoublePropertyDefinition) CreatePropertyDefinition(id, ownerNode, PropertyDefinitionType.Double, name, code);
            // A null measureEntity skips the assignment, leaving whatever measure the new
            // definition starts with.
            if (measureEntity != null)
            {
                result.MeasureEntity = measureEntity;
            }
            return result;
        }
        
        public IDoublePropertyDefinition CreatePropDefDouble(IPropDefGroup ownerNode, string name, IMeasureEntity measureEntity = null, string code = null)
        {
            return CreatePropDefDouble(CombGuidHelper.NewGuid(), ownerNode, name, measureEntity, code);
        }
        
        /// <summary>
        /// Relies on the Enum kind; its items are added afterwards with
        /// CreateEnumPropertyDefinitionItem.
        /// </summary>
        public IEnumPropertyDefinition CreateEnumPropertyDefinition(Guid id, IPropDefGroup ownerNode, string name, string code = null)
        {
            return (IEnumPropertyDefinition)CreatePropertyDefinition(id, ownerNode, PropertyDefinitionType.Enum, name, code);
        }
        
        public IEnumPropertyDefinition CreateEnumPropertyDefinition(IPropDefGroup ownerNode, string name, string code = null)
        {
            return CreateEnumPropertyDefinition(CombGuidHelper.NewGuid(), ownerNode, name, code);
        }
        
        /// <summary>
        /// The four typed-enum creators (bool, double, int, string) differ only in the kind they
        /// pass. Items for them are added later through CreateEnumBoolItem and the methods that
        /// follow it.
        /// </summary>
        public IEnumBoolPropertyDefinition CreatePropDefEnumBool(Guid id, IPropDefGroup ownerNode, string name, string code = null)
        {
            return (IEnumBoolPropertyDefinition)CreatePropertyDefinition(id, ownerNode, PropertyDefinitionType.EnumBool, name, code);
        }
        
        public IEnumBoolPropertyDefinition CreatePropDefEnumBool(IPropDefGroup ownerNode, string name, string code = null)
        {
            return CreatePropDefEnumBool(CombGuidHelper.NewGuid(), ownerNode, name, code);
        }
        
        public IEnumDoublePropertyDefinition CreatePropDefEnumDouble(Guid id, IPropDefGroup ownerNode, string name, string code = null)
        {
            return (IEnumDoublePropertyDefinition)CreatePropertyDefinition(id, ownerNode, PropertyDefinitionType.EnumDouble, name, code);
        }
        
        public IEnumDoublePropertyDefinition CreatePropDefEnumDouble(IPropDefGroup ownerNode, string name, string code = null)
        {
            return CreatePropDefEnumDouble(CombGuidHelper.NewGuid(), ownerNode, name, code);
        }
        
        public IEnumIntPropertyDefinition CreatePropDefEnumInt(Guid id, IPropDefGroup ownerNode, string name, string code = null)
        {
            return (IEnumIntPropertyDefinition)CreatePropertyDefinition(id, ownerNode, PropertyDefinitionType.EnumInt, name, code);
        }
        
        public IEnumIntPropertyDefinition CreatePropDefEnumInt(IPropDefGroup ownerNode, string name, string code = null)
        {
            return CreatePropDefEnumInt(CombGuidHelper.NewGuid(), ownerNode, name, code);
        }
        
        public IEnumStringPropertyDefinition CreatePropDefEnumString(Guid id, IPropDefGroup ownerNode, string name, string code = null)
        {
            return (IEnumStringPropertyDefinition)CreatePropertyDefinition(id, ownerNode, PropertyDefinitionType.EnumString, name, code);
        }
        
        public IEnumStringPropertyDefinition CreatePropDefEnumString(IPropDefGroup ownerNode, string name, string code = null)
        {
            return CreatePropDefEnumString(CombGuidHelper.NewGuid(), ownerNode, name, code);
        }
        
        /// <summary>
        /// Relies on the Image kind mapping to ImagePropertyDefinitionData.
        /// </summary>
        public IImagePropertyDefinition CreatePropDefImage(Guid id, IPropDefGroup ownerNode, string name, string code = null)
        {
            return (IImagePropertyDefinition)CreatePropertyDefinition(id, ownerNode, PropertyDefinitionType.Image, name, code);
        }
        
        public IImagePropertyDefinition CreatePropDefImage(IPropDefGroup ownerNode, string name, string code = null)
        {
            return CreatePropDefImage(CombGuidHelper.NewGuid(), ownerNode, name, code);
        }
        
        /// <summary>
        /// Relies on the Integer kind mapping to IntegerPropertyDefinitionData.
        /// </summary>
        public IIntegerPropertyDefinition CreatePropDefInteger(Guid id, IPropDefGroup ownerNode, string name, string code = null)
        {
            return (IIntegerPropertyDefinition)CreatePropertyDefinition(id, ownerNode, PropertyDefinitionType.Integer, name, code);
        }
        
        public IIntegerPropertyDefinition CreatePropDefInteger(IPropDefGroup ownerNode, string name, string code = null)
        {
            return CreatePropDefInteger(CombGuidHelper.NewGuid(), ownerNode, name, code);
        }
        
        /// <summary>
        /// Relies on the Rtf kind mapping to RtfPropertyDefinitionData.
        /// </summary>
        public IRtfPropertyDefinition CreatePropDefRtf(Guid id, IPropDefGroup ownerNode, string name, string code = null)
        {
            return (IRtfPropertyDefinition)CreatePropertyDefinition(id, ownerNode, PropertyDefinitionType.Rtf, name, code);
        }
        
        public IRtfPropertyDefinition CreatePropDefRtf(IPropDefGroup ownerNode, string name, string code = null)
        {
            return CreatePropDefRtf(CombGuidHelper.NewGuid(), ownerNode, name, code);
        }
        
        /// <summary>
        /// Relies on the String kind mapping to StringPropertyDefinitionData.
        /// </summary>
        public IStringPropertyDefinition CreateStringPropertyDefinition(Guid id, IPropDefGroup ownerNode, string name, string code = null)
        {
            return (IStringPropertyDefinition)CreatePropertyDefinition(id, ownerNode, PropertyDefinitionType.String, name, code);
        }
        
        public IStringPropertyDefinition CreateStringPropertyDefinition(IPropDefGroup ownerNode, string name, string code = null)
        {
            return CreateStringPropertyDefinition(CombGuidHelper.NewGuid(), ownerNode, name, code);
        }

        /// <summary>
        /// Wraps definition data that the caller already holds, whatever its kind, without any id
        /// lookup.
        /// </summary>
        public IPropertyDefinition GetPropertyDefinition(IPropertyDefinitionData propertyDefinitionData)
        {
            return ModelObjectsFactory.CreatePropertyDefinition(propertyDefinitionData);
        }
        
        /// <summary>
        /// Adds one item to an enum definition under a new id from CombGuidHelper.NewGuid.
        /// </summary>
        public IEnumPropertyDefinitionItem CreateEnumPropertyDefinitionItem(IEnumPropertyDefinition enumPropertyDefinition, string item)
        {
            return CreateEnumPropertyDefinitionItem(CombGuidHelper.NewGuid(), enumPropertyDefinition, item);
        }
        
        /// <summary>
        /// The item is linked to its definition through the PropertyDefinition attribute, using the
        /// definition's Data. Because of the null-conditional, a null definition yields an item
        /// with a null link rather than an exception at this point.
        /// </summary>
        public IEnumPropertyDefinitionItem CreateEnumPropertyDefinitionItem(Guid id, IEnumPropertyDefinition enumPropertyDefinition, string item)
        {
            var propVal = new Dictionary<string, object>
            {
                { "Id", id },
                { "PropertyDefinition", enumPropertyDefinition?.Data }
            };
            // Created persistent. The generic argument fixes the data class, so no runtime class
            // lookup is needed here.
            var data = _objectManager.Create<EnumPropertyDefinitionItemData>(CoreObjectStorageType.Persistent, propVal);
            var enumPropertyDefinitionItem = ModelObjectsFactory.CreateEnumPropertyDefinitionItem(data);
            ((ISimpleRowPropertyDefinitionItem)enumPropertyDefinitionItem).Value = item;
            return enumPropertyDefinitionItem;
        }
        
        /// <summary>
        /// Adds one item to a set definition under a new id from CombGuidHelper.NewGuid.
        /// </summary>
        public ISetPropertyDefinitionItem CreateSetPropertyDefinitionItem(ISetPropertyDefinition setPropertyDefinition, string item)
        {
            return CreateSetPropertyDefinitionItem(CombGuidHelper.NewGuid(), setPropertyDefinition, item);
        }
        
        /// <summary>
        /// Same steps as the enum item creator, but with SetPropertyDefinitionItemData and a set
        /// definition. A null definition again leaves the PropertyDefinition link null.
        /// </summary>
        public ISetPropertyDefinitionItem CreateSetPropertyDefinitionItem(Guid id, ISetPropertyDefinition setPropertyDefinition, string item)
        {
            var propVal = new Dictionary<string, object>
            {
                { "Id", id },
                { "PropertyDefinition", setPropertyDefinition?.Data }
            };
            var data = _objectManager.Create<SetPropertyDefinitionItemData>(CoreObjectStorageType.Persistent, propVal);
            var setPropertyDefinitionItem  = ModelObjectsFactory.CreateSetPropertyDefinitionItem(data);
            ((ISimpleRowPropertyDefinitionItem)setPropertyDefinitionItem).Value = item;
            return setPropertyDefinitionItem;
        }

        /// <summary>
        /// Second run of fixed definitions. As in the first run, each read resolves its id anew
        /// through the getter for its kind.
        /// </summary>
        public IStringPropertyDefinition NamePropDef => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.NameId);

        /// <summary>
        /// Description is an Rtf kind, so it resolves through GetRtfPropertyDefinition and accepts
        /// only RtfPropertyDefinitionData.
        /// </summary>
        public IRtfPropertyDefinition DescriptionPropDef => GetRtfPropertyDefinition(PropertiesModelDeployer.Definitions.DescriptionId);

        public IStringPropertyDefinition DesignationPropDef => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.DesignationId);

        public IStringPropertyDefinition DesignationKdPropDef => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.DesignationKdId);

        public IDateTimePropertyDefinition DateOfCreationPropDef => GetDateTimePropertyDefinition(PropertiesModelDeployer.Definitions.DateOfCreationId);

        public IDateTimePropertyDefinition DateOfLastChangePropDef => GetDateTimePropertyDefinition(PropertiesModelDeployer.Definitions.DateOfLastChangeId);

        public IEnumPropertyDefinition DocumentTypePropDef => GetEnumPropertyDefinition(PropertiesModelDeployer.Definitions.DocumentTypeId);

        public IDoublePropertyDefinition SizePropDef => GetDoublePropertyDefinition(PropertiesModelDeployer.Definitions.SizeId);

        public IStringPropertyDefinition CodePropDef => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.CodeId);

        public IStringPropertyDefinition UniqueIdPropDef => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.UniqueIdId);

        public IStringPropertyDefinition Creator => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.CreatorId);

        public IStringPropertyDefinition Editor => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.EditorId);

        public IEnumPropertyDefinition ApplicabilityPropDef => GetEnumPropertyDefinition(PropertiesModelDeployer.Definitions.ApplicabilityId);

        public IStringPropertyDefinition PartLibCodePropDef => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.PartLibCodeId);

        public IStringPropertyDefinition PartLibLocationPropDef => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.PartLibLocationId);

        public IStringPropertyDefinition PartLibMethodLocationPropDef => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.PartLibMethodLocationId);

        public IDoublePropertyDefinition PartLibMassPropDef => GetDoublePropertyDefinition(PropertiesModelDeployer.Definitions.PartLibMassId);

        public IStringPropertyDefinition PartLibProductClassPropDef => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.PartLibProductClassId);

        public IStringPropertyDefinition PartLibProductGroupPropDef => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.PartLibProductGroupId);

        public IStringPropertyDefinition OkpCodePropDef => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.OkpCodeId);

        public IStringPropertyDefinition Okpd2CodePropDef => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.Okpd2CodeId);

        /// <summary>
        /// The three picture definitions are image kinds, each with its own id.
        /// </summary>
        public IImagePropertyDefinition PicturePropDef => GetImagePropertyDefinition(PropertiesModelDeployer.Definitions.PictureId);

        public IImagePropertyDefinition Picture2PropDef => GetImagePropertyDefinition(PropertiesModelDeployer.Definitions.Picture2Id);

        public IImagePropertyDefinition Picture3PropDef => GetImagePropertyDefinition(PropertiesModelDeployer.Definitions.Picture3Id);

        public IStringPropertyDefinition PartLibDocDesignationPropDef => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.PartLibDocDesignationId);

        public IStringPropertyDefinition PartLibDimensionTypePropDef => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.PartLibDimensionTypeId);

        /// <summary>
        /// Integer kinds resolve through GetIntegerPropertyDefinition, which accepts only
        /// IntegerPropertyDefinitionData.
        /// </summary>
        public IIntegerPropertyDefinition PartLibSpcSectionPropDef => GetIntegerPropertyDefinition(PropertiesModelDeployer.Definitions.PartLibSpcSectionId);

        public IIntegerPropertyDefinition PartLibSpcSubSectionPropDef => GetIntegerPropertyDefinition(PropertiesModelDeployer.Definitions.PartLibSpcSubSectionId);

        public IIntegerPropertyDefinition PartLibSpcNestedSectionPropDef => GetIntegerPropertyDefinition(PropertiesModelDeployer.Definitions.PartLibSpcNestedSectionId);

        public IIntegerPropertyDefinition PartLibSpcNestedBlockPropDef => GetIntegerPropertyDefinition(PropertiesModelDeployer.Definitions.PartLibSpcNestedBlockId);

        public IIntegerPropertyDefinition PartLibSpcAdditionalBlockPropDef => GetIntegerPropertyDefinition(PropertiesModelDeployer.Definitions.PartLibSpcAdditionalBlockId);

        public IEnumPropertyDefinition PartLibSpcSectionNamePropDef => GetEnumPropertyDefinition(PropertiesModelDeployer.Definitions.PartLibSpcSectionNameId);

        public IStringPropertyDefinition PartLibSpcColumnsPropDef => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.PartLibSpcColumnsId);

        public IEnumPropertyDefinition PartLibViewPropDef => GetEnumPropertyDefinition(PropertiesModelDeployer.Definitions.PartLibViewId);

        public IEnumPropertyDefinition PartLibDetalizationPropDef => GetEnumPropertyDefinition(PropertiesModelDeployer.Definitions.PartLibDetalizationId);

        public IStringPropertyDefinition PartLibFragmentNamePropDef => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.PartLibFragmentNameId);

        public IEnumPropertyDefinition PartLibInstrumentPropDef => GetEnumPropertyDefinition(PropertiesModelDeployer.Definitions.PartLibInstrumentId);

        /// <summary>
        /// Boolean kinds resolve through GetBooleanPropertyDefinition, which accepts only
        /// BooleanPropertyDefinitionData.
        /// </summary>
        public IBooleanPropertyDefinition PartLibShowAxisPropDef => GetBooleanPropertyDefinition(PropertiesModelDeployer.Definitions.PartLibShowAxisId);

        public IStringPropertyDefinition PartLibUrlPropDef => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.PartLibUrlId);

        public IStringPropertyDefinition PartLibMethodBodyPropDef => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.PartLibMethodBodyId);

        public IEnumPropertyDefinition PartLibPresentationTypePropDef => GetEnumPropertyDefinition(PropertiesModelDeployer.Definitions.PartLibPresentationTypeId);

        public IEnumPropertyDefinition PartLibTransferMSourceExternalVariables => GetEnumPropertyDefinition(PropertiesModelDeployer.Definitions.PartLibTransferMSourceExternalVariablesId);

        public IBooleanPropertyDefinition DefaultView => GetBooleanPropertyDefinition(PropertiesModelDeployer.Definitions.DefaultViewId);

        public IEnumPropertyDefinition PartLibTransferMSourceContent => GetEnumPropertyDefinition(PropertiesModelDeployer.Definitions.PartLibTransferMSourceContentId);

        /// <summary>
        /// The hot-point definitions mix string, double and boolean kinds, so each one uses the
        /// getter that matches its own kind.
        /// </summary>
        public IStringPropertyDefinition PartLibHotPointAttrCodePropDef => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.PartLibHotPointAttrCodeId);

        public IDoublePropertyDefinition PartLibHotPointAttrValuePropDef => GetDoublePropertyDefinition(PropertiesModelDeployer.Definitions.PartLibHotPointAttrValueId);

        public IStringPropertyDefinition PartLibHotPointHintPropDef => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.PartLibHotPointHintId);

        public IDoublePropertyDefinition PartLibHotPointKxPropDef => GetDoublePropertyDefinition(PropertiesModelDeployer.Definitions.PartLibHotPointKxId);

        public IDoublePropertyDefinition PartLibHotPointKyPropDef => GetDoublePropertyDefinition(PropertiesModelDeployer.Definitions.PartLibHotPointKyId);

        public IDoublePropertyDefinition PartLibHotPointKzPropDef => GetDoublePropertyDefinition(PropertiesModelDeployer.Definitions.PartLibHotPointKzId);

        public IStringPropertyDefinition PartLibHotPointTitlePropDef => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.PartLibHotPointTitleId);

        public IBooleanPropertyDefinition PartLibHotPointVisiblePropDef => GetBooleanPropertyDefinition(PropertiesModelDeployer.Definitions.PartLibHotPointVisibleId);

        public IDoublePropertyDefinition PartLibHotPointXPropDef => GetDoublePropertyDefinition(PropertiesModelDeployer.Definitions.PartLibHotPointXId);

        public IDoublePropertyDefinition PartLibHotPointYPropDef => GetDoublePropertyDefinition(PropertiesModelDeployer.Definitions.PartLibHotPointYId);

        public IDoublePropertyDefinition PartLibHotPointZPropDef => GetDoublePropertyDefinition(PropertiesModelDeployer.Definitions.PartLibHotPointZId);

        /// <summary>
        /// Contact and organisation definitions are string kinds, apart from the logo, which is an
        /// image kind.
        /// </summary>
        public IStringPropertyDefinition EmailPropDef => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.EmailId);

        public IStringPropertyDefinition WebSitePropDef => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.WebSiteId);

        public IStringPropertyDefinition AddressPropDef => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.AddressId);

        public IImagePropertyDefinition LogoPropDef => GetImagePropertyDefinition(PropertiesModelDeployer.Definitions.LogoId);

        public IStringPropertyDefinition FullOrgNamePropDef => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.FullOrgNameId);

        public IStringPropertyDefinition PhonePropDef => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.PhoneId);

        public IStringPropertyDefinition FaxPropDef => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.FaxId);

        public IStringPropertyDefinition DesignationK3DPropDef => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.DesignationK3DId);

        public IStringPropertyDefinition DesignationSwPropDef => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.DesignationSwId);

        public IStringPropertyDefinition Library1CPropDef => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.Library1CId);

        public IStringPropertyDefinition Code1СPropDef => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.Code1СId);

        public IStringPropertyDefinition Name1СPropDef => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.Name1СId);

        public IStringPropertyDefinition PartLibConfigurationPropDef => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.PartLibConfigurationId);

        public IStringPropertyDefinition PartLibExchangeFilePropDef => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.PartLibExchangeFileId);

        public IStringPropertyDefinition ExternalObjectsParamsPropDef => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.ExternalObjectsParamsId);

        public IStringPropertyDefinition ExternalObjectsLocationPropDef => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.ExternalObjectsLocationId);

        public IStringPropertyDefinition LoodsmanNamePropDef => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.LoodsmanNameId);

        public IStringPropertyDefinition LoodsmanObjectPropDef => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.LoodsmanObjectId);

        public IStringPropertyDefinition LoodsmanVersionPropDef => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.LoodsmanVersionId);

        public IStringPropertyDefinition LoodsmanTypePropDef => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.LoodsmanTypeId);

        public IDoublePropertyDefinition LoodsmanNumericIDPropDef => GetDoublePropertyDefinition(PropertiesModelDeployer.Definitions.LoodsmanNumericIDId);

        public IBooleanPropertyDefinition CutIntoSectionsPropDef => GetBooleanPropertyDefinition(PropertiesModelDeployer.Definitions.CutIntoSectionsId);

        public IStringPropertyDefinition ProductNameInOrderPropDef => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.ProductNameInOrderId);

        public IEnumPropertyDefinition DeliveryDocumentTypePropDef => GetEnumPropertyDefinition(PropertiesModelDeployer.Definitions.DeliveryDocumentTypeId);

        public IEnumPropertyDefinition OriginPlacePropDef => GetEnumPropertyDefinition(PropertiesModelDeployer.Definitions.OriginPlaceId);

        public IStringPropertyDefinition VariantPropDef => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.VariantId);

        /// <summary>
        /// Wraps whatever PropDefCatalogData instance the object manager returns from Instance.
        /// CreatePropDefCatalog is the method in this class that creates such an object. Each read
        /// wraps it anew.
        /// </summary>
        public IPropDefCatalog AllPropDefsCatalog => ModelObjectsFactory.CreatePropertyDefinitionCatalog(_objectManager.Instance<PropDefCatalogData>());
        
        /// <summary>
        /// Looks the id up through the base class, accepting only the table data class. A direct
        /// cast passes a null result through as null and throws InvalidCastException for any other
        /// type.
        /// </summary>
        public ITablePropertyDefinition GetTablePropertyDefinition(Guid id)
        {
            return (ITablePropertyDefinition) GetAbleToHaveIdObject(id, new[] { TablePropertyDefinitionData.RunTimeClass() });
        }
        
        /// <summary>
        /// Accepts only PropDefGroupData; this matches GetPropDefGroup further down.
        /// </summary>
        public IPropDefGroup GetPropertyDefinitionCatalogNode(Guid id)
        {
            return (IPropDefGroup) GetAbleToHaveIdObject(id, new[] { PropDefGroupData.RunTimeClass() });
        }
        
        /// <summary>
        /// Passes AllSubClasses of PropertyDefinitionData, so an id of any definition kind matches.
        /// The other getters narrow the search to one class.
        /// </summary>
        public IPropertyDefinition GetPropertyDefinition(Guid id)
        {
            return (IPropertyDefinition) GetAbleToHaveIdObject(id, PropertyDefinitionData.RunTimeClass().AllSubClasses);
        }
        
        /// <summary>
        /// Accepts only StringPropertyDefinitionData; every string-kind named property above
        /// resolves through here.
        /// </summary>
        public IStringPropertyDefinition GetStringPropertyDefinition(Guid id)
        {
            return (IStringPropertyDefinition) GetAbleToHaveIdObject(id, new[] { StringPropertyDefinitionData.RunTimeClass() });
        }
        
        /// <summary>
        /// Accepts only RtfPropertyDefinitionData; DescriptionPropDef uses it.
        /// </summary>
        public IRtfPropertyDefinition GetRtfPropertyDefinition(Guid id)
        {
            return (IRtfPropertyDefinition) GetAbleToHaveIdObject(id, new[] { RtfPropertyDefinitionData.RunTimeClass() });
        }
        
        /// <summary>
        /// Accepts only DateTimePropertyDefinitionData.
        /// </summary>
        public IDateTimePropertyDefinition GetDateTimePropertyDefinition(Guid id)
        {
            return (IDateTimePropertyDefinition) GetAbleToHaveIdObject(id, new[] { DateTimePropertyDefinitionData.RunTimeClass() });
        }
        
        /// <summary>
        /// Accepts only EnumPropertyDefinitionData.
        /// </summary>
        public IEnumPropertyDefinition GetEnumPropertyDefinition(Guid id)
        {
            return (IEnumPropertyDefinition) GetAbleToHaveIdObject(id, new[] { EnumPropertyDefinitionData.RunTimeClass() });
        }
        
        /// <summary>
        /// Accepts only EnumStringPropertyDefinitionData.
        /// </summary>
        public IEnumStringPropertyDefinition GetEnumStringPropertyDefinition(Guid id)
        {
            return (IEnumStringPropertyDefinition) GetAbleToHaveIdObject(id, new[] { EnumStringPropertyDefinitionData.RunTimeClass() });
        }
        
        /// <summary>
        /// Accepts only DoublePropertyDefinitionData.
        /// </summary>
        public IDoublePropertyDefinition GetDoublePropertyDefinition(Guid id)
        {
            return (IDoublePropertyDefinition) GetAbleToHaveIdObject(id, new[] { DoublePropertyDefinitionData.RunTimeClass() });
        }
        
        /// <summary>
        /// Accepts only ImagePropertyDefinitionData.
        /// </summary>
        public IImagePropertyDefinition GetImagePropertyDefinition(Guid id)
        {
            return (IImagePropertyDefinition) GetAbleToHaveIdObject(id, new[] { ImagePropertyDefinitionData.RunTimeClass() });
        }
        
        /// <summary>
        /// Accepts only PropDefGroupData; the two group properties near the top use it.
        /// </summary>
        public IPropDefGroup GetPropDefGroup(Guid id)
        {
            return (IPropDefGroup) GetAbleToHaveIdObject(id, new[] { PropDefGroupData.RunTimeClass() });
        }
        
        /// <summary>
        /// Accepts only IntegerPropertyDefinitionData.
        /// </summary>
        public IIntegerPropertyDefinition GetIntegerPropertyDefinition(Guid id)
        {
            return (IIntegerPropertyDefinition) GetAbleToHaveIdObject(id, new[] { IntegerPropertyDefinitionData.RunTimeClass() });
        }
        
        /// <summary>
        /// Accepts only BooleanPropertyDefinitionData.
        /// </summary>
        public IBooleanPropertyDefinition GetBooleanPropertyDefinition(Guid id)
        {
            return (IBooleanPropertyDefinition) GetAbleToHaveIdObject(id, new[] { BooleanPropertyDefinitionData.RunTimeClass() });
        }
        
        /// <summary>
        /// Accepts only ColorPropertyDefinitionData. No named property in this class uses it.
        /// </summary>
        public IColorPropertyDefinition GetColorPropertyDefinition(Guid id)
        {
            return (IColorPropertyDefinition) GetAbleToHaveIdObject(id, new[] { ColorPropertyDefinitionData.RunTimeClass() });
        }
        
        /// <summary>
        /// Accepts only PropDefCatalogData, unlike AllPropDefsCatalog, which does not take an id.
        /// </summary>
        public IPropDefCatalog GetPropertyDefinitionCatalog(Guid id)
        {
            return (IPropDefCatalog) GetAbleToHaveIdObject(id, new[] { PropDefCatalogData.RunTimeClass() });
        }
        
        /// <summary>
        /// Finds a bool enum item by id, accepting only EnumBoolItemData.
        /// </summary>
        public IEnumBoolItem GetEnumBoolItem(Guid id)
        {
            return (IEnumBoolItem) GetAbleToHaveIdObject(id, new[] { EnumBoolItemData.RunTimeClass() });
        }
        
        /// <summary>
        /// Wraps item data the caller already holds, without a lookup.
        /// </summary>
        public IEnumBoolItem GetEnumBoolItem(IEnumBoolItemData data)
        {
            return ModelObjectsFactory.CreateEnumBoolItem(data);
        }
        
        /// <summary>
        /// Finds a double enum item by id, accepting only EnumDoubleItemData.
        /// </summary>
        public IEnumDoubleItem GetEnumDoubleItem(Guid id)
        {
            return (IEnumDoubleItem) GetAbleToHaveIdObject(id, new[] { EnumDoubleItemData.RunTimeClass() });
        }
        
        public IEnumDoubleItem GetEnumDoubleItem(IEnumDoubleItemData data)
        {
            return ModelObjectsFactory.CreateEnumDoubleItem(data);
        }
        
        /// <summary>
        /// Finds an int enum item by id, accepting only EnumIntItemData.
        /// </summary>
        public IEnumIntItem GetEnumIntItem(Guid id)
        {
            return (IEnumIntItem) GetAbleToHaveIdObject(id, new[] { EnumIntItemData.RunTimeClass() });
        }
        
        public IEnumIntItem GetEnumIntItem(IEnumIntItemData data)
        {
            return ModelObjectsFactory.CreateEnumIntItem(data);
        }
        
        /// <summary>
        /// Finds a string enum item by id, accepting only EnumStringItemData.
        /// </summary>
        public IEnumStringItem GetEnumStringItem(Guid id)
        {
            return (IEnumStringItem) GetAbleToHaveIdObject(id, new[] { EnumStringItemData.RunTimeClass() });
        }
        
        public IEnumStringItem GetEnumStringItem(IEnumStringItemData data)
        {
            return ModelObjectsFactory.CreateEnumStringItem(data);
        }
        
        /// <summary>
        /// Unlike enum and set items, typed enum items receive Value and Description in the
        /// creation dictionary, and their id comes from Guid.NewGuid rather than CombGuidHelper.
        /// The definition's Data is read without a null check, so a null definition throws
        /// NullReferenceException before anything is created.
        /// </summary>
        public IEnumBoolItem CreateEnumBoolItem(IEnumBoolPropertyDefinition enumBoolPropertyDefinition, bool newValue, string newDescription)
        {
            var propVal = new Dictionary<string, object>
            {
                { "Id", Guid.NewGuid() },
                { "PropertyDefinition", enumBoolPropertyDefinition.Data },
                { "Value", newValue },
                { "Description", newDescription }
            };
            // Created persistent with all four attributes at once; nothing is set on the wrapper
            // afterwards.
            var data = _objectManager.Create<EnumBoolItemData>(CoreObjectStorageType.Persistent, propVal);
            return ModelObjectsFactory.CreateEnumBoolItem(data);
        }
        
        /// <summary>
        /// Same as CreateEnumBoolItem, but the value is a double, boxed into the Value entry.
        /// </summary>
        public IEnumDoubleItem CreateEnumDoubleItem(IEnumDoublePropertyDefinition enumDoublePropertyDefinition, double newValue, string newDescription)
        {
            var propVal = new Dictionary<string, object>
            {
                { "Id", Guid.NewGuid() },
                { "PropertyDefinition", enumDoublePropertyDefinition.Data },
                { "Value", newValue },
                { "Description", newDescription }
            };
            var data = _objectManager.Create<EnumDoubleItemData>(CoreObjectStorageType.Persistent, propVal);
            return ModelObjectsFactory.CreateEnumDoubleItem(data);
        }
        
        /// <summary>
        /// Same as CreateEnumBoolItem, but the value is an int.
        /// </summary>
        public IEnumIntItem CreateEnumIntItem(IEnumIntPropertyDefinition enumIntPropertyDefinition, int newValue, string newDescription)
        {
            var propVal = new Dictionary<string, object>
            {
                { "Id", Guid.NewGuid() },
                { "PropertyDefinition", enumIntPropertyDefinition.Data },
                { "Value", newValue },
                { "Description", newDescription }
            };
            var data = _objectManager.Create<EnumIntItemData>(CoreObjectStorageType.Persistent, propVal);
            return ModelObjectsFactory.CreateEnumIntItem(data);
        }
        
        /// <summary>
        /// Same as CreateEnumBoolItem, but the value is a string; a null newValue is stored as
        /// given.
        /// </summary>
        public IEnumStringItem CreateEnumStringItem(IEnumStringPropertyDefinition enumStringPropertyDefinition, string newValue, string newDescription)
        {
            var propVal = new Dictionary<string, object>
            {
                { "Id", Guid.NewGuid() },
                { "PropertyDefinition", enumStringPropertyDefinition.Data },
                { "Value", newValue },
                { "Description", newDescription }
            };
            var data = _objectManager.Create<EnumStringItemData>(CoreObjectStorageType.Persistent, propVal);
            return ModelObjectsFactory.CreateEnumStringItem(data);
        }
        
        /// <summary>
        /// Creates a column whose PropertySource attribute points at the source's Data and whose
        /// Contract attribute points at the table definition's Data. Neither argument is
        /// null-checked, so a null one throws NullReferenceException.
        /// </summary>
        public ITablePropertyDefinitionColumn CreateTablePropertyDefinitionColumn(ITablePropertyDefinition tablePropertyDefinition, IPropertySource propertySource)
        {
            var propVal = new Dictionary<string, object>
            {
                { "Id", Guid.NewGuid() },
                { "PropertySource", propertySource.Data },
                { "Contract", tablePropertyDefinition.Data }
            };
            var data = _objectManager.Create<TablePropertyDefinitionColumnData>(CoreObjectStorageType.Persistent, propVal);
            return ModelObjectsFactory.CreateTablePropertyDefinitionColumn(data);
        }
        
        /// <summary>
        /// Asks the common registry for the string attribute whose name is
        /// PropertyDefinitionCodeAttribute and whose value is code. This needs Init to have run.
        /// </summary>
        public IPropertyDefinition GetPropertyDefinitionByCode(string code)
        {
            var attribute = _propertiesModelRegistry.CommonModelRegistry.GetStringAttribute(PropertyDefinitionCodeAttribute, code);
            // No attribute with this code means no definition, so null is returned.
            if (attribute == null)
            {
                return null;
            }
            // The as cast yields null when the attribute's owner is some other object type rather
            // than a property definition.
            return attribute.StringAttributeOwner as IPropertyDefinition;
        }
        
        /// <summary>
        /// Accepts a code qualified with the property-definition prefix and looks up the part after
        /// the colon by plain code.
        /// </summary>
        public IPropertyDefinition GetPropertyDefinitionByAbsoluteCode(string absoluteCode)
        {
            // Null or empty input returns null before any prefix or lookup work is done.
            if(string.IsNullOrEmpty(absoluteCode))
            {
                return null;
            }

            // The prefix comes from CodeableApiObjectBehavior for the PropertyDefinition type.
            // Input carrying any other prefix returns null.
            if (!absoluteCode.StartsWith(CodeableApiObjectBehavior.GetPrefixByTypeStatic(AbleToHaveCodeType.PropertyDefinition)))
            {
                return null;
            }

            // Splits on colons and drops empty pieces. For example, "P:Mass" gives two parts and
            // the code "Mass". "P:" gives one part and "P:a:b" gives three, so both of those
            // return null.
            var codeArray = absoluteCode.Split(new [] {":"}, StringSplitOptions.RemoveEmptyEntries);
            if(codeArray.Length != 2)
            {
                return null;
            }

            // The second part is the plain code, which is resolved through
            // GetPropertyDefinitionByCode.
            var code = codeArray[1];
            return GetPropertyDefinitionByCode(code);
        }
        
        /// <summary>
        /// Finds a column by its absolute code: first through a hash index, then by a query if the
        /// index finds nothing.
        /// </summary>
        public ITablePropertyDefinitionColumn GetTablePropertyDefinitionColumnByAbsoluteCode(string absoluteCode)
        {
            // Null or empty input returns null before any hashing.
            if (string.IsNullOrEmpty(absoluteCode))
            {
                return null;
            }

            // 32-bit FNV-1a hash of the UTF-8 bytes of the code. The same code always yields the
            // same hash, but different codes can share one.
            var hash = Fnv1A.ComputeHash32(Encoding.UTF8.GetBytes(absoluteCode));
            // Index over the column class's AbsCodeHash attribute; the next line searches it by
            // the computed hash.
            var index = TablePropertyDefinitionColumnData.RunTimeClass().GetIndex(TablePropertyDefinitionColumnData.AttributeAbsCodeHash);
            var ids = _objectManager.FindByIndex(index, new object[] { hash });
            // Loads attribute values for the ids found and keeps only those whose AbsoluteCode
            // equals the input exactly. This weeds out other codes that happen to share the hash.
            var result = _objectManager.GetObjects(ids, DataObjectLoadType.AttributeValues)
                .OfType<TablePropertyDefinitionColumnData>()
                .Where(t => t.AbsoluteCode == absoluteCode)
                .ToList();
            // A match found through the index is returned at once, and the query below is skipped.
            if (result.Count > 0)
            {
                return ModelObjectsFactory.CreateTablePropertyDefinitionColumn(result.First());
            }

            // Second route, taken only when the index gave no exact match: a query filtering on
            // both the hash and the full code.
            var columnData = _objectManager.Select(typeof(TablePropertyDefinitionColumnData))
                .Where(typeof(TablePropertyDefinitionColumnData), nameof(TablePropertyDefinitionColumnData.AbsCodeHash), ComparisonMethod.eq, hash)
                .Where(typeof(TablePropertyDefinitionColumnData), nameof(TablePropertyDefinitionColumnData.AbsoluteCode), ComparisonMethod.eq, absoluteCode)
                .Execute<TablePropertyDefinitionColumnData>(DataObjectLoadType.AttributeValues);
            // The exact-code filter is applied again on the results. When nothing matches,
            // FirstOrDefault passes null on to the factory.
            return ModelObjectsFactory.CreateTablePropertyDefinitionColumn(columnData.FirstOrDefault(t => t.AbsoluteCode == absoluteCode));
        }

        /// <summary>
        /// Creates a row linked to its table value through the TablePropertyValue attribute. A null
        /// value leaves that link null because of the null-conditional.
        /// </summary>
        public ITablePropertyRow CreateTablePropertyRow(Guid id, ITablePropertyValue tablePropertyValue)
        {
            var propVal = new Dictionary<string, object>
            {
                { "Id", id },
                { "TablePropertyValue", tablePropertyValue?.Data },
            };
            var data = _objectManager.Create<TablePropertyRowData>(CoreObjectStorageType.Persistent, propVal);
            var tablePropertyRow  = ModelObjectsFactory.CreateTablePropertyRow(data);
            return tablePropertyRow;
        }
        
        /// <summary>
        /// Overload that draws the row id from CombGuidHelper.NewGuid.
        /// </summary>
        public ITablePropertyRow CreateTablePropertyRow(ITablePropertyValue tablePropertyValue)
        {
            return CreateTablePropertyRow(CombGuidHelper.NewGuid(), tablePropertyValue);
        }
        
        /// <summary>
        /// Finds a row by id, accepting only TablePropertyRowData.
        /// </summary>
        public ITablePropertyRow GetTablePropertyRow(Guid id)
        {
            return (ITablePropertyRow) GetAbleToHaveIdObject(id, new[] { TablePropertyRowData.RunTimeClass() });
        }
        
        /// <summary>
        /// Wraps row data the caller already holds, without a lookup.
        /// </summary>
        public ITablePropertyRow GetTablePropertyRow(ITablePropertyRowData data)
        {
            return ModelObjectsFactory.CreateTablePropertyRow(data);
        }

        /// <summary>
        /// Finds a column by id, accepting only TablePropertyDefinitionColumnData.
        /// </summary>
        public ITablePropertyDefinitionColumn GetTablePropertyDefinitionColumn(Guid id)
        {
            return (ITablePropertyDefinitionColumn)GetAbleToHaveIdObject(id, new[] { TablePropertyDefinitionColumnData.RunTimeClass() });
        }

        /// <summary>
        /// Wraps column data the caller already holds, without a lookup.
        /// </summary>
        public ITablePropertyDefinitionColumn GetTablePropertyDefinitionColumn(ITablePropertyDefinitionColumnData data)
        {
            return ModelObjectsFactory.CreateTablePropertyDefinitionColumn(data);
        }

        /// <summary>
        /// Creates the catalog under the fixed id
        /// PropertiesModelDeployer.Catalogs.AllPropertyDefinitionsId, so every call uses that same
        /// id.
        /// </summary>
        public IPropDefCatalog CreatePropDefCatalog()
        {
            var propVal = new Dictionary<string, object>
            {
                { "Id", PropertiesModelDeployer.Catalogs.AllPropertyDefinitionsId }
            };
            var data = _objectManager.Create<PropDefCatalogData>(CoreObjectStorageType.Persistent, propVal);
            return ModelObjectsFactory.CreatePropertyDefinitionCatalog(data);
        }

        /// <summary>
        /// Reads the DoublePropertyDefinitionData.RoleDirectPropValueData role from each
        /// definition's Data in a single GetObjects call. Each object found is wrapped with
        /// ModelObjectsFactory.Create, and only the wrappers that are IDirectPropValue are kept.
        /// The Select and OfType steps are deferred LINQ, so the wrapping runs only when the caller
        /// enumerates the result.
        /// </summary>
        public IEnumerable<IDirectPropValue> GetDoubleDirectPropValues(IEnumerable<IDoublePropertyDefinition> doublePropertyDefinitions)
        {
            return _objectManager
                .GetObjects(doublePropertyDefinitions.Select(i => i.Data), DoublePropertyDefinitionData.RoleDirectPropValueData, DataObjectLoadType.AttributeValues)
                .Select(ModelObjectsFactory.Create)
                .OfType<IDirectPropValue>();
        }

        
		#region Packages members

		/// <summary>
		/// These definitions are string kinds, apart from the source-documents table, which
		/// resolves through the table getter. Like the others, each read repeats its lookup.
		/// </summary>
		public IStringPropertyDefinition LoodsmanDocGuid => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.LoodsmanDocGuidId);
		public IStringPropertyDefinition LoodsmanDocKeyAttr => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.LoodsmanDocKeyAttrId);
		public IStringPropertyDefinition LoodsmanDocType => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.LoodsmanDocTypeId);
		public IStringPropertyDefinition LoodsmanDocVersion => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.LoodsmanDocVersionId);
		public ITablePropertyDefinition LoodsmanSrcDocsTable => GetTablePropertyDefinition(PropertiesModelDeployer.Definitions.LoodsmanSrcDocsTableId);
		public IStringPropertyDefinition LoodsmanDocName => GetStringPropertyDefinition(PropertiesModelDeployer.Definitions.LoodsmanDocNameId);
		#endregion
	}
}
