/*
 * Exposes a formula catalog as a client-side object whose work is forwarded through ProxyClient,
 * with each call tagged by a descriptor from Meta. Creating a child group is a remote call, while
 * the child-group list is read through a base helper that gets the backing field by reference.
 */
#region

using System;
using System.ComponentModel;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Common;

#endregion

namespace Welletec.Polynom.Api.Objects;

internal class FormulaCatalog : BaseCatalog, IFormulaCatalog, IBaseCatalog, ILocateableApiObject, IAbleToHaveId, IApiObject, IApiEntity, INotifyPropertyChanged, IAbleToHaveName, IFormulaGroupOwner, IBaseGroupOwner
{
	/// <summary>
	/// Backing store for FormulaGroups; only EnsureManagedCollection assigns it, through the ref
	/// argument.
	/// </summary>
	private ManagedApiCollection _formulaGroups;

	#region Constructors

	public FormulaCatalog(ApiObjectMeta apiObjectMeta, int objectId)
        : base(apiObjectMeta, objectId)
	{
	}

	#endregion

	#region Methods

	public IFormulaGroup CreateFormulaGroup(string name, Guid? id = null, ObjectStorageType storageType = ObjectStorageType.Persistent)
	{
		// The storage type enum is cast to byte before it is sent along with the name and optional
		// id.
		return ProxyClient.Execute<IFormulaGroup, IFormulaCatalog>(this, Meta.FormulaCatalog.CreateFormulaGroupByNameAndIdAndStorageType, name, id, (byte)storageType);
	}

	#endregion

	#region Properties

    public IApiReadOnlyCollection<IFormulaGroup> FormulaGroups
	{
		get { return EnsureManagedCollection<IFormulaGroup>(Meta.IntfFormulaGroupOwner.FormulaGroups, ref _formulaGroups); }
	}

	#endregion
}
