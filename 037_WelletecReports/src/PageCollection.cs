/*
 * Holds the ordered pages of one Document and keeps the document's state in step with edits. The
 * public mutators refuse to work on a destroyed document and mark the document Changed after a
 * successful edit. Pages are built either fresh or from data models. A copy is made by converting
 * a page to its data model and back, and the images it references are registered with the target
 * document's files manager. The collection listens to the document's StateChanged event and
 * empties itself once the document is destroyed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Welletec.Collections;
using Welletec.Reports.DataModels;

namespace Welletec.Reports
{
  public class PageCollection : ProtectedObservableCollection<Page>
  {
    #region Construction

    /// <summary>
    /// Creates an empty collection for a new document and subscribes to the document's state, so
    /// the pages can be dropped when it is destroyed.
    /// </summary>
    internal PageCollection(Document doc)
    {
      if (doc == null)
        throw new ArgumentNullException(nameof(doc));

      Document = doc;
      Document.StateChanged += OnOwnerStateChanged;
    }

    /// <summary>
    /// Builds a Page for each data model in list order and sets that list entry to null once its
    /// page exists, so the caller's list ends up holding only nulls. The StateChanged subscription
    /// is made only after loading.
    /// </summary>
    internal PageCollection(List<DataModels.Page> data, Document doc)
    {
      if (data == null)
        throw new ArgumentNullException(nameof(data));
      if (doc == null)
        throw new ArgumentNullException(nameof(doc));

      Document = doc;

      for (int i = 0; i < data.Count; i++)
      {
        Add(new Page(data[i], Document));
        data[i] = null;
      }

      Document.StateChanged += OnOwnerStateChanged;
    }

    #endregion Construction

    #region Public properties

    public Document Document { get; }

    /// <summary>
    /// Linear search by Id that returns the first match, or null when no page has that Id.
    /// </summary>
    public Page this[Guid id] => this.FirstOrDefault(item => item.Id == id);

    #endregion Public properties

    #region Public methods

    /// <summary>
    /// Appends an empty page and marks the document Changed. Throws ElementDestroyedException once
    /// the document is destroyed.
    /// </summary>
    public Page Add()
    {
      if (Document.State == StatefulElementState.Destroyed)
        throw new ElementDestroyedException();

      var page = new Page(Document);
      Add(page);
      Document.SetState(StatefulElementState.Changed);

      return page;
    }

    public Page AddCopy(Page page)
    {
      return InsertCopy(Count, page);
    }

    /// <summary>
    /// Copies a page, possibly from another document, by converting it to a data model and building
    /// a new Page from that. Only the page gets a fresh Id; element Ids are kept as they were in
    /// the source.
    /// </summary>
    public Page InsertCopy(int index, Page page)
    {
      if (page == null)
        throw new ArgumentNullException(nameof(page));
      if (Document.State == StatefulElementState.Destroyed)
        throw new ElementDestroyedException();

      var pageData = page.ToDataModel();

      pageData.Id = Guid.NewGuid();

      // Template data is dropped when the source document is of type Company and the target is
      // not. In that case it is cleared from the page, from every rectangle and from every table
      // cell.
      bool changePageType = page.Document.Description.Type == DocumentType.Company && Document.Description.Type != DocumentType.Company;
      if (changePageType)
        pageData.TemplateData = null;

      foreach (var elementData in pageData.Elements)
      {
        if (elementData is DataModels.Rectangle rectangleData)
        {
          if (changePageType)
            rectangleData.TemplateData = null;
          CreateImageFileCopy(rectangleData.Image);
        }
        else if (elementData is DataModels.Table tableData)
        {
          foreach (var cell in tableData.Cells.SelectMany(row => row))
          {
            if (changePageType)
              cell.TemplateData = null;
            CreateImageFileCopy(cell.Image);
          }
        }
      }

      var p = new Page(pageData, Document);
      Insert(index, p);

      Document.SetState(StatefulElementState.Changed);

      return p;

      // Takes the file path from the source page's document, registers that file with this
      // document's files manager and stores the returned FileId in the data model. Images with an
      // empty or null file name are left unchanged.
      void CreateImageFileCopy(DataModels.Image image)
      {
        if (string.IsNullOrEmpty(image.FileName))
          return;

        var filePath = page.Document.FilesManager.GetFilePath(image.FileId);

        image.FileId = Document.FilesManager.Add(filePath);
      }
    }

    public bool Contains(Guid id)
    {
      return this.FirstOrDefault(item => item.Id == id) != null;
    }

    public void Move(int oldIndex, int newIndex)
    {
      if (Document.State == StatefulElementState.Destroyed)
        throw new ElementDestroyedException();

      base.Move(oldIndex, newIndex);

      Document.SetState(StatefulElementState.Changed);
    }

    /// <summary>
    /// Returns false for null before the destroyed check. The document is marked Changed only when
    /// the page was actually removed.
    /// </summary>
    public new bool Remove(Page item)
    {
      if (item == null)
        return false;
      if (Document.State == StatefulElementState.Destroyed)
        throw new ElementDestroyedException();

      bool removed = base.Remove(item);

      if (removed)
        Document.SetState(StatefulElementState.Changed);

      return removed;
    }

    #endregion Public methods

    #region Internal methods

    internal void Add(Page item)
    {
      if (item == null)
        throw new ArgumentNullException(nameof(item));

      base.Add(item);
    }

    internal void Insert(int index, Page item)
    {
      base.Insert(index, item);
    }

    #endregion Internal methods

    #region Private methods

    /// <summary>
    /// Runs on every state change of the owning document but acts only on Destroyed.
    /// CollectionChanged invocations are cleared first, then the list is emptied.
    /// </summary>
    private void OnOwnerStateChanged(object sender, EventArgs args)
    {
      if (Document.State == StatefulElementState.Destroyed)
      {
        Globals.ClearEventInvocations(this, nameof(CollectionChanged));
        Clear();
      }
    }

    #endregion Private methods
  }
}
