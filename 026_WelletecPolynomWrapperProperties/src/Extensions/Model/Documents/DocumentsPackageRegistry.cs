/*
 * Creates and looks up documents, document catalogs, catalog groups and files on top of the core
 * object manager. New objects are built from a property dictionary and then wrapped by the
 * factory. Init must be called before CreateFile, CreateDocument or CreateDocumentCatalog, because
 * those methods use the properties registry it stores. File bodies are deduplicated: CreateFile
 * passes the body through EnsureInnerFile, which hashes it and reuses an existing inner file whose
 * bytes match. All public catalog-node overloads lead into one private builder, which receives
 * either a catalog or a parent group and leaves the other null.
 */
using Welletec.Polynom.Common.Hashes;
using Welletec.Polynom.Common.Helpers;
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Search;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Extensions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.SerialNumbersPackage;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;

public class DocumentsPackageRegistry : ModelRegistry, IDocumentsPackageRegistry
{
    public DocumentsPackageRegistry(IDocumentsPackageFactory modelObjectsFactory,
        ICoreObjectManager objectManager) : base(modelObjectsFactory, objectManager)
    {
        ModelObjectsFactory = modelObjectsFactory;
    }

    public IDocumentsPackageFactory ModelObjectsFactory { get; }
    /// <summary>
    /// Until this runs, _propertiesModelRegistry is null, and the create methods that dereference
    /// it would throw.
    /// </summary>
    public void Init(IPropertiesModelRegistry registry)
    {
        _propertiesModelRegistry = registry;
    }

    /// <summary>
    /// The given id becomes the persisted file's Id. The files owner is then registered as
    /// auto-modified with the flag false.
    /// </summary>
    public IFile CreateFile(byte[] body, string name, IFilesOwner filesOwner, Guid id)
    {
        var innerFile = EnsureInnerFile(body);

        // One timestamp is taken and used for both creation and modification, so a new file starts
        // with the two dates equal. It is local time.
        var creationDate = DateTime.Now;
        var fileDictionary = new Dictionary<string, object>
        {
            { nameof(FileData.Id), id },
            { nameof(FileData.FilesOwner), filesOwner.Data }
        };
        var data = _objectManager.Create<FileData>(CoreObjectStorageType.Persistent, fileDictionary);

        var file = ModelObjectsFactory.CreateFile(data);
        file.Name = name;
        file.CreationDate = creationDate;
        file.ModificationDate = creationDate;
        file.SetProtection(default);
        file.InnerFile = innerFile;

        _propertiesModelRegistry.RegisterAutoModifiedObject(filesOwner, false);

        return file;
    }

    public IDocumentGroup CreateDocumentCatalogNode(Guid id, IDocumentCatalog documentCatalog, string name)
    {
        // A group made under a catalog has no parent node. The private builder stores the catalog
        // both as Catalog and as WhereRootNode.
        return CreateDocumentCatalogNode(id, documentCatalog, (IDocumentGroup)null, name);
    }

    public IDocumentGroup CreateDocumentCatalogNode(Guid id, IDocumentGroup documentGroup, string name)
    {
        return CreateDocumentCatalogNode(id, (IDocumentCatalog)null, documentGroup, name);
    }

    public IDocumentGroup CreateDocumentCatalogNode(IDocumentCatalog documentCatalog, string name)
    {
        return CreateDocumentCatalogNode(CombGuidHelper.NewGuid(), documentCatalog, name);
    }

    public IDocumentGroup CreateDocumentCatalogNode(IDocumentGroup documentGroup, string name)
    {
        return CreateDocumentCatalogNode(CombGuidHelper.NewGuid(), documentGroup, name);
    }

    public IInnerFile EnsureInnerFile(byte[] body)
    {
        var searchHash = GetInnerFileHash(body);

        // Objects created in this session but not yet stored would not be found by the query
        // below. Checking both sources means a body added earlier in the same session is reused
        // too.
        var createdList = _objectManager.GetCreatedObjects<InnerFileData>(data => data.Hash == searchHash);

        var searchList = _objectManager.Select(typeof(InnerFileData))
            .Where(typeof(InnerFileData), nameof(InnerFileData.Hash), ComparisonMethod.Equal, searchHash)
            .Execute<InnerFileData>();

        foreach (var file in createdList.Union(searchList))
        {
            // Equal 32-bit hashes do not prove equal content, so the bytes are compared before an
            // existing inner file is reused.
            if (InnerFilesAreEquals(file.Body, body))
            {
                return ModelObjectsFactory.CreateInnerFile(file);
            }
        }

        // When nothing matches, a new InnerFileData is created without a property dictionary, and
        // only its body is set here.
        var innerFileData = _objectManager.Create<InnerFileData>();

        var innerFile = ModelObjectsFactory.CreateInnerFile(innerFileData);
        innerFile.Body = body;
        return innerFile;
    }

    public IEnumerable<IFile> RequestDocumentFilesLazy(IDocument document)
        => document.Data.Files.GetLazyObjects<IFileData>().Select(ModelObjectsFactory.CreateFile);

    /// <summary>
    /// A 32-bit FNV-1a hash of the bytes. Identical bodies always hash the same, but different
    /// bodies may also share a hash.
    /// </summary>
    public int GetInnerFileHash(byte[] body) => Fnv1A.ComputeHash32(body);

    /// <summary>
    /// The document is placed under documentGroup and given the requested protection with all
    /// serial-number flags cleared. It then receives the group's mandatory contracts and is
    /// registered as auto-modified with the flag true.
    /// </summary>
    public IDocument CreateDocument(Guid id, IDocumentGroup documentGroup, string name, byte protection)
    {
        var documentDictionary = new Dictionary<string, object>
        {
            {nameof(DocumentData.Id), id},
            {nameof(DocumentData.OwnerNode), documentGroup.Data}
        };

        var data = _objectManager.Create<DocumentData>(CoreObjectStorageType.Persistent, documentDictionary);
        var document = ModelObjectsFactory.CreateDocument(data);
        document.Name = name;
        document.SetProtection(protection);
        document.SetSerialNumbers(SerialNumberFlags.All, false);
        documentGroup.RealizeMandatoryContractsFor(document);

        _propertiesModelRegistry.RegisterAutoModifiedObject(document, true);

        return document;
    }

    public IDocument CreateDocument(IDocumentGroup documentGroup, string name, byte protection)
        => CreateDocument(CombGuidHelper.NewGuid(), documentGroup, name, protection);

    /// <summary>
    /// The lookup is limited to the given runtime class. The cast throws if the object found is of
    /// another type.
    /// </summary>
    public IDocumentCatalog GetDocumentCatalog(Guid id) => (IDocumentCatalog)GetAbleToHaveIdObject(id, new[] { DocumentCatalogData.RunTimeClass() });
    public IDocumentCatalog GetDocumentCatalog(IDocumentCatalogData data) => ModelObjectsFactory.CreateDocumentCatalog(data);

    public IDocumentGroup GetDocumentCatalogNode(Guid id) => (IDocumentGroup)GetAbleToHaveIdObject(id, new[] { DocumentGroupData.RunTimeClass() });
    public IDocumentGroup GetDocumentCatalogNode(IDocumentGroupData data) => ModelObjectsFactory.CreateDocumentCatalogNode(data);

    public IDocument GetDocument(Guid id) => (IDocument)GetAbleToHaveIdObject(id, new[] { DocumentData.RunTimeClass() });
    public IDocument GetDocument(IDocumentData data) => ModelObjectsFactory.CreateDocument(data);

    public IFile GetFile(Guid id) => (IFile)GetAbleToHaveIdObject(id, new[] { FileData.RunTimeClass() });
    public IFile GetFile(IFileData data) => ModelObjectsFactory.CreateFile(data);

    /// <summary>
    /// Owners are searched across every implementor of the owner proxy interface, not across a
    /// single class.
    /// </summary>
    public IDocumentOwner GetDocumentOwner(Guid id) => (IDocumentOwner)GetAbleToHaveIdObject(id, IDocumentOwnerDataProxy.RunTimeInterface().Implementors);
    public IDocumentOwner GetDocumentOwner(IDocumentOwnerData data) => (IDocumentOwner)ModelObjectsFactory.Create(data);


    public IDocumentCatalog CreateDocumentCatalog(IReference reference)
        => CreateDocumentCatalog(CombGuidHelper.NewGuid(), reference);

    public IDocumentCatalog CreateDocumentCatalog(
        Guid id,
        IReference reference)
    {
        var catalogDictionary = new Dictionary<string, object>
        {
            {nameof(DocumentCatalogData.Id), id},
            {nameof(DocumentCatalogData.StandardReference), reference.Data},

        };

        var data = _objectManager.Create<DocumentCatalogData>(CoreObjectStorageType.Persistent, catalogDictionary);

        var documentCatalog = ModelObjectsFactory.CreateDocumentCatalog(data);

        // Every new catalog gets a sequence keyed by its own id.
        _propertiesModelRegistry.CommonModelRegistry.CreateSequence(documentCatalog.Id);
        return documentCatalog;
    }

    /// <summary>
    /// For example, a top-level group gets Catalog = catalog, WhereRootNode = catalog and
    /// ParentNode = null. A child group gets both catalog fields null and ParentNode = its parent.
    /// </summary>
    private IDocumentGroup CreateDocumentCatalogNode(
        Guid id,
        IDocumentCatalog documentCatalog,
        IDocumentGroup parentNode,
        string name)
    {
        var nodeDictionary = new Dictionary<string, object>
        {
            { nameof(DocumentGroupData.Id), id },
            { nameof(DocumentGroupData.Catalog), documentCatalog?.Data },
            // A top-level group is also its catalog's root node (the catalog's DocumentGroups).
            { nameof(DocumentGroupData.WhereRootNode), documentCatalog?.Data },
            { nameof(DocumentGroupData.ParentNode), parentNode?.Data }
        };

        var data = _objectManager.Create<DocumentGroupData>(CoreObjectStorageType.Persistent, nodeDictionary);
        var node = ModelObjectsFactory.CreateDocumentCatalogNode(data);
        node.Init(name);

        return node;
    }

    /// <summary>
    /// If both bodies are null they count as equal, and if only one is null they do not. Otherwise
    /// the lengths are compared first, so bodies of different sizes are rejected before any bytes
    /// are compared.
    /// </summary>
    private static bool InnerFilesAreEquals(IReadOnlyCollection<byte>? lhsBody, IReadOnlyCollection<byte>? rhsBody)
    {
        if (lhsBody == null || rhsBody == null)
        {
            return lhsBody == rhsBody;
        }

        return lhsBody.Count == rhsBody.Count && lhsBody.SequenceEqual(rhsBody);
    }

    private IPropertiesModelRegistry _propertiesModelRegistry;
}
