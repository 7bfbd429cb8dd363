/*
 * Wraps a stored department record as a model object. Simple properties read and write the
 * underlying data directly, except that descriptions are converted to RTF on write. The parent,
 * child-department and position views are built through the registry and a members factory. Moves
 * in the hierarchy go through CanMoveTo, which refuses a move onto the department itself, onto its
 * current parent, or under one of its own descendants. Change notifications from the data layer
 * become PropertyChanged events for the matching property names.
 */
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model
{
	public class Department : ModelObject, IDepartment
	{
		public Department(IDepartmentData data, ISecurityModelRegistry registry, ISubscriptionsManager subscriptionsManager, IRtfTools rtfTools)
			: base(data, subscriptionsManager, registry)
		{
			_registry = registry;
			_collectionWrappersFactory = _registry.CommonModelRegistry.MembersFactory;
			_rtfTools = rtfTools;
		}

		public IDepartmentData Data
		{
			get { return (IDepartmentData)base.Data; }
		}

		public string Name
		{
			get { return Data.Name; }
			set { Data.Name = value; }
		}

		public string Code
		{
			get { return Data.Code; }
			set { Data.Code = value; }
		}

		public string Description
		{
			get { return Data.Description; }
			// Values are stored in RTF form, so reading Description back returns the converted
			// text rather than the string that was assigned.
			set { Data.Description = _rtfTools.ToRtf(value); }
		}

		public string Phone
		{
			get { return Data.Phone; }
			set { Data.Phone = value; }
		}

		public string Web
		{
			get { return Data.Web; }
			set { Data.Web = value; }
		}

		public IDepartment SuperDepartment
		{
			get
			{
				// A wrapper is requested from the factory on each read, built from the data's
				// current parent link.
				return _registry.ModelObjectsFactory.CreateDepartment(Data.SuperDepartment);
			}
		}

		public void MoveTo(IDepartment department)
		{
			// An invalid target is ignored without notice, so callers that need to know should
			// call CanMoveTo first; a null target detaches the data from its parent.
			if (CanMoveTo(department))
			{
				Data.SuperDepartment = department != null ? department.Data : null;
			}
		}

		public bool CanMoveTo(IDepartment department)
		{
			var result = (!ReferenceEquals(department, this) && !ReferenceEquals(department, SuperDepartment));
			if (result == false)
			{
				return false;
			}
			if (department == null && SuperDepartment != null)
			{
				return true;
			}

			// Collects every ancestor of the target, not the target itself; if this department is
			// among them, the move would form a cycle. Example: with A above B above C, moving A
			// under C finds [B, A], so the result is false.
			var tempDepartment = department;
			var listDepartment = new List<IDepartment>();
			while (tempDepartment.SuperDepartment != null)
			{
				tempDepartment = tempDepartment.SuperDepartment;
				listDepartment.Add(tempDepartment);
			}
			return !listDepartment.Contains(this);
		}

		public IModelCollection<IDepartment> SubDepartments
		{
			get { return GetSubDepartmentsMember().Collection; }
		}

		public IModelCollection<IPosition> Positions
		{
			get { return GetPositionsMember().Collection; }
		}

		public IDepartment CreateSubDepartment(Guid id, string name)
		{
			return _registry.CreateDepartment(id, this, name);
		}

		public IDepartment CreateSubDepartment(string name)
		{
			return _registry.CreateDepartment(this, name);
		}

		public void Delete()
		{
			Data.PrivateDelete();
		}

		public IEnumerable<ICodeableApiObject> Siblings
		{
			// Returns every department known to the registry, not only those under the same
			// parent.
			get { return _registry.AllDepartments; }
		}

		ISecurityElementData ISecurityElement.Data
		{
			get { return Data; }
		}

		public ISecurityManager SecurityManager
		{
			get { return _registry.SecurityManager; }
		}

		#region " Работа с подчиненными мемберами "

		private readonly IMembersFactory _collectionWrappersFactory;

		/// <summary>
		/// Passed by ref so the factory can fill this cache; the WeakReference lets the member
		/// wrapper be collected when nothing else holds it.
		/// </summary>
		private WeakReference<IStoredCollectionMember<IPosition>> _positionsMember;
		private IStoredCollectionMember<IPosition> GetPositionsMember()
		{
			return _collectionWrappersFactory.EnsureStoredCollectionMember(ref _positionsMember, Data.Positions, this, "Positions");
		}

		private WeakReference<IStoredCollectionMember<IDepartment>> _subDepartmentsMember;
		private IStoredCollectionMember<IDepartment> GetSubDepartmentsMember()
		{
			return _collectionWrappersFactory.EnsureStoredCollectionMember(ref _subDepartmentsMember, Data.SubDepartments, this, "SubDepartments");
		}

		#endregion // " Работа с подчиненными мемберами "

		protected override void ProcessMemberChangedEvent(string memberName)
		{
			base.ProcessMemberChangedEvent(memberName);

			// Names not listed here, such as the collection members, reach only the base handling.
			switch (memberName)
			{
				case "SuperDepartment":
					OnPropertyChanged("SuperDepartment");
					break;
				case "Name":
					OnPropertyChanged("Name");
					break;
				case "Phone":
					OnPropertyChanged("Phone");
					break;
				case "Web":
					OnPropertyChanged("Web");
					break;
				case "Description":
					OnPropertyChanged("Description");
					break;
				case "Code":
					OnPropertyChanged("Code");
					break;
				case "ExternalId":
					OnPropertyChanged("ExternalId");
					break;
			}
		}

		private readonly ISecurityModelRegistry _registry;
		private readonly IRtfTools _rtfTools;

		public Guid Id => Data.Id;

		public Guid ExternalId
		{
			get { return Data.ExternalId; }
			set { Data.ExternalId = value; }
		}

		IAbleToHaveExternalIdData IAbleToHaveExternalId.Data => Data;
	}
}
