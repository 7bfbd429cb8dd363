/*
 * Represents a formula group that can hold nested groups and formulas and sits under a parent
 * group. Create, move and delete are forwarded through ProxyClient with descriptors from Meta. The
 * parent and both collections are read through base helpers that get their backing fields by
 * reference. SetValue lets an incoming parent value land in the cached field.
 */
#region

using System;
using System.ComponentModel;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Common;

#endregion

namespace Welletec.Polynom.Api.Objects;

internal class FormulaGroup : BaseGroup, IFormulaGroup, IBaseGroup, ILocateableApiObject, IAbleToHaveId, IApiObject, IApiEntity, INotifyPropertyChanged, IAbleToHaveChangeableName, IAbleToHaveName, IAbleToHaveDescription, IDeleteableApiObject, IFormulaGroupOwner, IBaseGroupOwner
{
    #region Fields

    private ManagedApiCollection _formulaGroups;
    /// <summary>
    /// Cached parent, filled either by RequestData or by SetValue when an incoming index matches
    /// the parent-group descriptor.
    /// </summary>
    private IFormulaGroup _parentGroup;
    private ManagedApiCollection _formulas;

    #endregion

    #region Constructors

	public FormulaGroup(ApiObjectMeta apiObjectMeta, int objectId)
        : base(apiObjectMeta, objectId)
	{
	}
#endregion

	#region Properties

    public IApiReadOnlyCollection<IFormulaGroup> FormulaGroups
	{
		get { return EnsureManagedCollection<IFormulaGroup>(Meta.IntfFormulaGroupOwner.FormulaGroups, ref _formulaGroups); }
	}

	public IFormulaGroup ParentGroup
	{
		get { return RequestData(Meta.FormulaGroup.ParentGroup, ref _parentGroup); }
	}

	public IApiReadOnlyCollection<IFormula> Formulas
	{
		get { return EnsureManagedCollection<IFormula>(Meta.FormulaGroup.Formulas, ref _formulas); }
	}

	#endregion

	#region Methods

	public void MoveTo(IFormulaGroupOwner destinationGroupOwner)
	{
        ProxyClient.Execute<IFormulaGroup>(this, Meta.FormulaGroup.MoveToByDestinationGroupOwner, destinationGroupOwner);
	}

    /// <summary>
    /// Takes the same destination argument as MoveTo, so a caller can check a destination before
    /// moving to it.
    /// </summary>
    public bool CanMoveTo(IFormulaGroupOwner destinationGroupOwner)
	{
        return ProxyClient.Execute<bool, IFormulaGroup>(this, Meta.FormulaGroup.CanMoveToByDestinationGroupOwner, destinationGroupOwner);
	}

	public IFormulaGroup CreateFormulaGroup(string name, Guid? id = null, ObjectStorageType storageType = ObjectStorageType.Persistent)
	{
		return ProxyClient.Execute<IFormulaGroup, IFormulaGroup>(this, Meta.FormulaGroup.CreateFormulaGroupByNameAndIdAndStorageType, name, id, (byte)storageType);
	}

	public IFormula CreateFormula(string name, string body, string code = null, string description = null, Guid? id = null, ObjectStorageType storageType = ObjectStorageType.Persistent)
	{
		// Code, description and id may be left null; the storage type is sent as a byte, as for
		// groups.
		return ProxyClient.Execute<IFormula, IFormulaGroup>(this, Meta.FormulaGroup.CreateFormulaByNameAndBodyAndCodeAndDescriptionAndIdAndStorageType, name, body, code, description, id, (byte)storageType);
	}

	public void Delete()
	{
		DeleteThis();
	}

	/// <summary>
	/// Base handlers are tried first, and only an index they reject is compared with the
	/// parent-group descriptor. Returning false tells the caller that no handler in this chain took
	/// the index.
	/// </summary>
	protected override bool SetValue(byte index, object value)
	{
		if (base.SetValue(index, value))
		{
			return true;
		}
		else if (Meta.FormulaGroup.ParentGroup.Match(index))
		{
			_parentGroup = (IFormulaGroup)value;
			return true;
		}

		return false;
	}

	#endregion
}
