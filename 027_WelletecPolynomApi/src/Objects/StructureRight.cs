/*
 * Represents one access right as a proxy object whose members are fetched from, or pushed to, the
 * API through the ApiObject base. Each property reads through RequestData, and the three flags
 * with setters write through SendData, always passing the member's meta descriptor and its backing
 * field by reference. SetValue and GetValue are the index-based hooks the base uses to fill or
 * read those backing fields. SetValue accepts every member, while GetValue exposes only Read,
 * ReadWrite and CreatingDeleting, the members that have setters.
 */
using System;
using Welletec.Polynom.Api.Metadata;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Objects
{
  #region Type: StructureRight
  /// <summary>
  /// Structure right
  /// </summary>
  internal class StructureRight : ApiObject, IStructureRight
  {
    /// <summary>
    /// The meta and object id go unchanged to ApiObject. No field is initialised here, so every
    /// backing field starts at its default (false or null).
    /// </summary>
    public StructureRight(
        Welletec.Polynom.Api.Metadata.Metas.ApiObjectMeta apiObjectMeta
      , Int32 objectId
      ) :
      base
      (
        apiObjectMeta
      , objectId
      )
    {
    }

    private Boolean _read;
    public Boolean Read
    {
      // The descriptor names which member is meant, and the ref argument lets RequestData work on
      // _read directly rather than on a copy.
      get => RequestData<Boolean>(Meta.StructureRight.Read, ref _read);
      set => SendData<Boolean>(Meta.StructureRight.Read, ref _read, value);
    }

    private Boolean _readWrite;
    public Boolean ReadWrite
    {
      get => RequestData<Boolean>(Meta.StructureRight.ReadWrite, ref _readWrite);
      set => SendData<Boolean>(Meta.StructureRight.ReadWrite, ref _readWrite, value);
    }

    private Boolean _creatingDeleting;
    public Boolean CreatingDeleting
    {
      get => RequestData<Boolean>(Meta.StructureRight.CreatingDeleting, ref _creatingDeleting);
      set => SendData<Boolean>(Meta.StructureRight.CreatingDeleting, ref _creatingDeleting, value);
    }

    private ISecurityAccessSubject _subject;
    /// <summary>
    /// Subject of right
    /// </summary>
    public ISecurityAccessSubject Subject
    {
      // Subject has no setter, like the CanChange flags and the override flag below, so clients
      // can only read it; its index is still handled in SetValue so the base can store a received
      // value.
      get => RequestData<ISecurityAccessSubject>(Meta.StructureRight.Subject, ref _subject);
    }

    private Boolean _canChangeRead;
    /// <summary>
    /// Can change "Read" member
    /// </summary>
    public Boolean CanChangeRead
    {
      get => RequestData<Boolean>(Meta.StructureRight.CanChangeRead, ref _canChangeRead);
    }

    private Boolean _canChangeReadWrite;
    /// <summary>
    /// Can change "ReadWrite" member
    /// </summary>
    public Boolean CanChangeReadWrite
    {
      get => RequestData<Boolean>(Meta.StructureRight.CanChangeReadWrite, ref _canChangeReadWrite);
    }

    private Boolean _canChangeCreatingDeleting;
    /// <summary>
    /// Can change "CreatingDeleting" member
    /// </summary>
    public Boolean CanChangeCreatingDeleting
    {
      get => RequestData<Boolean>(Meta.StructureRight.CanChangeCreatingDeleting, ref _canChangeCreatingDeleting);
    }

    private Boolean _isOverriddenByReferenceAdministratorRight;
    /// <summary>
    /// Право предопределено сотрудникам, обладающим правами администратора справочника
    /// </summary>
    public Boolean IsOverriddenByReferenceAdministratorRight
    {
      get => RequestData<Boolean>(Meta.StructureRight.IsOverriddenByReferenceAdministratorRight, ref _isOverriddenByReferenceAdministratorRight);
    }

    /// <summary>
    /// Gives the base class first chance at the index, then tests it against each member descriptor
    /// in turn, stores the value in the matching field and returns true; an index that nothing
    /// claims returns false. The casts are unboxing or reference casts, so a value of another type
    /// throws InvalidCastException, and a null value for a Boolean member throws
    /// NullReferenceException.
    /// </summary>
    protected override Boolean SetValue(Byte index, Object value)
    {
      if (base.SetValue(index, value))
        return true;
      if (Meta.StructureRight.Read.Match(index))
      {
        _read = (Boolean)value;
        return true;
      }
      if (Meta.StructureRight.ReadWrite.Match(index))
      {
        _readWrite = (Boolean)value;
        return true;
      }
      if (Meta.StructureRight.CreatingDeleting.Match(index))
      {
        _creatingDeleting = (Boolean)value;
        return true;
      }
      if (Meta.StructureRight.Subject.Match(index))
      {
        _subject = (ISecurityAccessSubject)value;
        return true;
      }
      if (Meta.StructureRight.CanChangeRead.Match(index))
      {
        _canChangeRead = (Boolean)value;
        return true;
      }
      if (Meta.StructureRight.CanChangeReadWrite.Match(index))
      {
        _canChangeReadWrite = (Boolean)value;
        return true;
      }
      if (Meta.StructureRight.CanChangeCreatingDeleting.Match(index))
      {
        _canChangeCreatingDeleting = (Boolean)value;
        return true;
      }
      if (Meta.StructureRight.IsOverriddenByReferenceAdministratorRight.Match(index))
      {
        _isOverriddenByReferenceAdministratorRight = (Boolean)value;
        return true;
      }
      return false;
    }

    /// <summary>
    /// Mirrors SetValue but covers only the three settable flags, so an index for Subject or for a
    /// read-only flag returns false unless the base claims it.
    /// </summary>
    protected override Boolean GetValue(Byte index, out Object value)
    {
      if (base.GetValue(index, out value))
        return true;
      if (Meta.StructureRight.Read.Match(index))
      {
        value = _read;
        return true;
      }
      if (Meta.StructureRight.ReadWrite.Match(index))
      {
        value = _readWrite;
        return true;
      }
      if (Meta.StructureRight.CreatingDeleting.Match(index))
      {
        value = _creatingDeleting;
        return true;
      }
      return false;
    }
  }
  #endregion
}
