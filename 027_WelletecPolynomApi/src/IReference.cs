using System;

namespace Welletec.Polynom.Api
{
  /// <summary>
  /// Reference
  /// </summary>
  public interface IReference : IPropertyOwnerScope, ILocateableApiObject, IStructureItem, IDeleteableApiObject, IAbleToHaveRtfDescription
  {
      // Read by the application server on its in-process objects (the wrapper member of the same name).
      string Description { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
      int IconCode { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
      global::System.Guid Id { get => throw new NotSupportedException(); }
      string Name { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
    /// <summary>
    /// Reference entries
    /// </summary>
    IApiReadOnlyCollection<IReferenceEntry> Entries { get; }

    /// <summary>
    /// Catalogs
    /// </summary>
    IApiReadOnlyCollection<ICatalog> Catalogs { get; }

    /// <summary>
    /// Document catalog
    /// </summary>
    IDocumentCatalog DocumentCatalog { get; }

    /// <summary>
    /// Reference rights
    /// </summary>
    IReferenceSecurity Security { get; }

    /// <summary>
    /// Dictionary catalog
    /// </summary>
    IViewpointCatalog ViewpointCatalog { get; }

    /// <summary>
    /// Add entry into to current reference.
    /// </summary>
    /// <param name="entry">Instance of <see cref="IReferenceEntry"/></param>
    void AddEntry(IReferenceEntry entry);

    /// <summary>
    /// Remove entry from current reference.
    /// </summary>
    /// <param name="entry">Instance of <see cref="IReferenceEntry"/></param>
    void RemoveEntry(IReferenceEntry entry);

    /// <summary>
    /// Create new catalog for current reference.
    /// </summary>
    /// <param name="name">Catalog name</param>
    /// <param name="iconCode">Indentifier of catalog's icon. Optional.</param>
    /// <param name="isEntry">Determinces that created catalog become reference entry. Optional. Default <value>false</value></param>
    /// <param name="id">Guid of new catalog. By default will be generated automaticaly.</param>
    /// <param name="storageType">The object storage type</param>
    /// <returns>Instance of <see cref="ICatalog"/>.</returns>
    ICatalog CreateCatalog(string name,
                      int? iconCode = null,
                      bool? isEntry = null,
                      Guid? id = null,
                      ObjectStorageType storageType = ObjectStorageType.Persistent);

    /// <summary>
    /// Copy reference
    /// and clones all its objects
    /// </summary>
    /// <param name="nameOfTheCopy">Name of the copy</param>
    /// <param name="options">Copying options</param>
    /// <returns>Copy</returns>
    IReference Copy(string nameOfTheCopy, ClassificationCopyingOptions options);
  }
}
