/*
 * Base for writers that store a document into a repository object of type T, leaving Write to
 * subclasses. A null repository is refused at construction, and the writer owns it afterwards.
 * Explicit disposal through IDisposable disposes a disposable repository and clears the reference.
 */
using System;

using Welletec.Reports.DataModels;

namespace Welletec.Reports.IO;

/// <summary>
/// Represents the document writer base.
/// </summary>
/// <typeparam name="T">The repository type.</typeparam>
internal abstract class DocumentWriterBase<T> : IDocumentWriter where T : class
{
    /// <summary>
    /// Gets a value indicating whether this instance is disposed.
    /// </summary>
    /// <value>Value indicating whether this instance is disposed.</value>
    protected bool IsDisposed { get; private set; }

    /// <summary>
    /// Gets the repository.
    /// </summary>
    /// <value>The repository.</value>
    protected T Repository { get; private set; }
    
    /// <summary>
    /// Initializes a new instance of the <see cref="DocumentWriterBase{T}"/> class.
    /// </summary>
    /// <param name="repository">The repository.</param>
    protected DocumentWriterBase(T repository)
    {
        // Throwing here guarantees Repository is non-null for every Write until the writer is
        // disposed.
        Repository = repository ?? throw new ArgumentNullException(nameof(repository));
    }

    /// <summary>
    /// Releases unmanaged resources and reports whether the unmanaged resources finalizer is used.
    /// </summary>
    ~DocumentWriterBase() => Dispose(disposing: false);

    #region IDocumentWriter implementation

    /// <exception cref="ObjectDisposedException"></exception>
    public abstract void Write(DataModels.Document document);

    /// <summary>
    /// Releases unmanaged and - optionally - managed resources.
    /// </summary>
    void IDisposable.Dispose()
    {
        Dispose(disposing: true);
        // No finalizer run is needed after the repository has been released here.
        GC.SuppressFinalize(this);
    }
    #endregion

    /// <summary>
    /// Releases unmanaged and - optionally - managed resources.
    /// </summary>
    /// <param name="disposing">Value indicating whether the function is invoked from the
    /// <see cref="M:IDisposable.Dispose()"/> method.</param>
    private void Dispose(bool disposing)
    {
        if (!IsDisposed)
        {
            if (disposing)
            {
                // Only a repository that implements IDisposable is disposed and dropped; other
                // repository types are left as they are.
                if (Repository is IDisposable repository)
                {
                    repository.Dispose();
                    Repository = null;
                }
            }
        }
        // Marked even when called from the finalizer, so repeated Dispose calls do nothing.
        IsDisposed = true;
    }
}
