using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Security
{
	/// <summary>Связь пользователя с должностью</summary>
	public class UserPosition : CoreObject, IUserPosition
	{
		protected UserPosition(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Original) : base(objectManager, cls, identifier, storageType, state)
		{
		}

		public void Delete()
		{
			PrivateDelete();
		}

		public static IRunTimeClass RunTimeClass()
		{
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(UserPosition));
		}

		/// <summary>
		/// Positions in the run-time class: the attributes first, then the roles, in this order.
		/// </summary>
		public static IRunTimeRole RolePositions => (IRunTimeRole)RunTimeClass().AllMembers[0];
		public static IRunTimeRole RoleUsers => (IRunTimeRole)RunTimeClass().AllMembers[1];

		public IPositionData Positions
		{
			get => (IPositionData)GetMemberValue(RolePositions);
			set => SetMemberValue(RolePositions, value);
		}

		public IUserData Users
		{
			get => (IUserData)GetMemberValue(RoleUsers);
			set => SetMemberValue(RoleUsers, value);
		}
	}
}
