using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Security
{
	/// <summary>Подразделение</summary>
	public class DepartmentData : CoreObject, IDepartmentData
	{
		protected DepartmentData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Original) : base(objectManager, cls, identifier, storageType, state)
		{
		}

		public void Delete()
		{
			PrivateDelete();
		}

		public static IRunTimeClass RunTimeClass()
		{
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(DepartmentData));
		}

		/// <summary>
		/// Positions in the run-time class; 2 and 3 are the roles the Tickets model adds to ISecurityElementData.
		/// </summary>
		public static IRunTimeAttribute AttributeDescription => (IRunTimeAttribute)RunTimeClass().AllMembers[0];
		public static IRunTimeAttribute AttributeCode => (IRunTimeAttribute)RunTimeClass().AllMembers[1];
		public static IRunTimeAttribute AttributeName => (IRunTimeAttribute)RunTimeClass().AllMembers[4];
		public static IRunTimeAttribute AttributeId => (IRunTimeAttribute)RunTimeClass().AllMembers[5];
		public static IRunTimeAttribute AttributeExternalId => (IRunTimeAttribute)RunTimeClass().AllMembers[6];
		public static IRunTimeAttribute AttributePhone => (IRunTimeAttribute)RunTimeClass().AllMembers[7];
		public static IRunTimeAttribute AttributeWeb => (IRunTimeAttribute)RunTimeClass().AllMembers[8];
		public static IRunTimeRole RolePositions => (IRunTimeRole)RunTimeClass().AllMembers[9];
		public static IRunTimeRole RoleSubDepartments => (IRunTimeRole)RunTimeClass().AllMembers[10];
		public static IRunTimeRole RoleSuperDepartment => (IRunTimeRole)RunTimeClass().AllMembers[11];

		public string Description
		{
			get => (string)GetMemberValue(AttributeDescription);
			set => SetMemberValue(AttributeDescription, value);
		}

		public string Code
		{
			get => (string)GetMemberValue(AttributeCode);
			set => SetMemberValue(AttributeCode, value);
		}

		public string Name
		{
			get => (string)GetMemberValue(AttributeName);
			set => SetMemberValue(AttributeName, value);
		}

		public System.Guid Id
		{
			get => (System.Guid)GetMemberValue(AttributeId);
			set => SetMemberValue(AttributeId, value);
		}

		public System.Guid ExternalId
		{
			get => (System.Guid)GetMemberValue(AttributeExternalId);
			set => SetMemberValue(AttributeExternalId, value);
		}

		public string Phone
		{
			get => (string)GetMemberValue(AttributePhone);
			set => SetMemberValue(AttributePhone, value);
		}

		public string Web
		{
			get => (string)GetMemberValue(AttributeWeb);
			set => SetMemberValue(AttributeWeb, value);
		}

		public ICoreObjectWrapperCollection<IPositionData> Positions => (ICoreObjectWrapperCollection<IPositionData>)GetMemberValue(RolePositions);

		public ICoreObjectWrapperCollection<IDepartmentData> SubDepartments => (ICoreObjectWrapperCollection<IDepartmentData>)GetMemberValue(RoleSubDepartments);

		public IDepartmentData SuperDepartment
		{
			get => (IDepartmentData)GetMemberValue(RoleSuperDepartment);
			set => SetMemberValue(RoleSuperDepartment, value);
		}
	}
}
