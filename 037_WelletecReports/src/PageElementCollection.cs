/*
 * Keeps the ordered elements of one Page and keeps the page's state in step with edits. Elements
 * are created, loaded and copied through PageElementFactory. The public add, copy and remove paths
 * refuse to work on a destroyed page and mark the page Changed after the edit. Removing a markable
 * element also clears its entries from the page's MarkableEntities. The collection listens to its
 * owner's StateChanged event and empties itself once the page is destroyed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Welletec.Collections;
using Welletec.Reports.DataModels;

namespace Welletec.Reports
{
  /// <summary>
  /// Коллекция элементов страницы
  /// </summary>
  public class PageElementCollection : ProtectedObservableCollection<PageElement>
  {
    #region Construction

    internal PageElementCollection(Page page)
    {
      if (page == null)
        throw new ArgumentNullException(nameof(page));

      Page = page;
      Page.StateChanged += OnOwnerStateChanged;
    }

    /// <summary>
    /// Loads every data model through PageElementFactory.Load in list order and leaves the data
    /// list itself untouched.
    /// </summary>
    internal PageElementCollection(List<DataModels.PageElement> data, Page page)
    {
      if (data == null)
        throw new ArgumentNullException(nameof(data));
      if (page == null)
        throw new ArgumentNullException(nameof(page));

      Page = page;
      foreach (var item in data)
        base.Add(PageElementFactory.Load(item, Page));

      Page.StateChanged += OnOwnerStateChanged;
    }

    #endregion Construction

    #region Public properties

    public Page Page { get; }

    /// <summary>
    /// Linear search by Id that returns the first match, or null when no element has that Id.
    /// </summary>
    public PageElement this[Guid id] => this.FirstOrDefault(item => item.Id == id);

    #endregion Public properties

    #region Public methods

    /// <summary>
    /// Создание и добавление элемента
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public PageElement Add(PageElementType type)
    {
      if (Page.State == StatefulElementState.Destroyed)
        throw new ElementDestroyedException();

      // The factory builds the element for the requested type, which is then appended at the end.
      var item = PageElementFactory.Create(type, Page);

      Add(item);
      Page.SetState(StatefulElementState.Changed);

      return item;
    }

    /// <summary>
    /// Создание и добавление объекта указанного типа
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public T Add<T>() where T : PageElement
    {
      if (Page.State == StatefulElementState.Destroyed)
        throw new ElementDestroyedException();

      // Same path as Add(PageElementType), with the element class chosen by the type argument.
      var item = PageElementFactory.Create<T>(Page);

      Add(item);
      Page.SetState(StatefulElementState.Changed);

      return item;
    }

    /// <summary>
    /// Добавляет в конец коллекции копию элемента
    /// </summary>
    /// <param name="source"></param>
    /// <returns></returns>
    public PageElement AddCopy(PageElement source)
    {
      if (Page.State == StatefulElementState.Destroyed)
        throw new ElementDestroyedException();

      var element = PageElementFactory.CreateCopy(source, Page);

      Add(element);
      Page.SetState(StatefulElementState.Changed);
      return element;
    }

    /// <summary>
    /// Вставляет копию элемента в указанное место
    /// </summary>
    /// <param name="index"></param>
    /// <param name="source"></param>
    /// <returns></returns>
    public PageElement InsertCopy(int index, PageElement source)
    {
      if (Page.State == StatefulElementState.Destroyed)
        throw new ElementDestroyedException();

      // The copy goes in at index, and the elements from that position onward move one place
      // towards the end.
      var element = PageElementFactory.CreateCopy(source, Page);

      Insert(index, element);
      Page.SetState(StatefulElementState.Changed);

      return element;
    }

    /// <summary>
    /// Проверка наличия в коллекции элемента с указанным id
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool Contains(Guid id)
    {
      return this.FirstOrDefault(item => item.Id == id) != null;
    }

    /// <summary>
    /// Удаляет указанный элемент
    /// </summary>
    /// <param name="item">Удаляемый элемент</param>
    /// <returns></returns>
    public new bool Remove(PageElement item)
    {
      if (item == null)
        return false;
      if (Page.State == StatefulElementState.Destroyed)
        throw new ElementDestroyedException();

      bool removed = base.Remove(item);

      // Markers are cleared for any markable element passed in, even when it was not in this
      // collection. The page is marked Changed only on an actual removal.
      if (item is IMarkableEntity entity)
        Page.MarkableEntities.Clear(entity);

      if (removed)
        Page.SetState(StatefulElementState.Changed);

      return removed;
    }

    #endregion Public methods

    #region Internal methods

    /// <summary>
    /// Appends without a destroyed check or a state change. It is used by the public Add overloads
    /// and by PageElementGroup.MoveTo.
    /// </summary>
    internal void Add(PageElement item)
    {
      if (item == null)
        throw new ArgumentNullException(nameof(item));

      base.Add(item);
    }

    internal void Insert(int index, PageElement item)
    {
      base.Insert(index, item);
    }

    #endregion Internal methods

    #region Private methods

    /// <summary>
    /// Acts only when the owning page becomes Destroyed. CollectionChanged invocations are cleared
    /// first, then the list is emptied.
    /// </summary>
    private void OnOwnerStateChanged(object sender, EventArgs args)
    {
      if (Page.State == StatefulElementState.Destroyed)
      {
        Globals.ClearEventInvocations(this, nameof(CollectionChanged));
        Clear();
      }
    }

    #endregion Private methods
  }
}
