/*
 * Link object tying one user options object to one item that can be recent. Both ends are
 * single-valued roles, read and written through the base member-value calls. They are found at
 * positions 0 and 1 of the class's AllMembers list. Delete removes the link itself through
 * PrivateDelete.
 */
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Exceptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Concurrency;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Runtimemodel;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Security
{
	public class UserRecent : CoreObject, IUserRecent
	{

		#region Constructors of the UserRecent class CODE SKELETON VER 4.0.23.1

		/// <summary>
		/// Protected constructor. By default the object is Persistent and starts in the Proxy
		/// state.
		/// </summary>
		protected UserRecent(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Proxy) : base(objectManager, cls, identifier, storageType, state)
		{
		}


		/// <summary>
		/// Deletes current object.
		/// </summary>
		public void Delete()
		{
			PrivateDelete();
		}


		#endregion
		#region IStringInstanceRunTimeClass CODE SKELETON VER 4.0.23.1

		public static IRunTimeClass RunTimeClass()
		{
			// Resolved on every call from the factory by this CLR type, so both role accessors
			// repeat the lookup.
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(UserRecent));
		}
		#endregion

		#region RTM - Properties CODE SKELETON VER 4.0.23.1

		public static IRunTimeRole RoleUserOptions
		{
			get
			{
				// Index 0 is the user-options end and index 1 the recent end, although the
				// properties below are declared in the other order.
				return (IRunTimeRole)RunTimeClass().AllMembers[0];
			}
		}


		public static IRunTimeRole RoleRecent
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[1];
			}
		}


		#endregion
		#region RTM - XmlDocProperties CODE SKELETON VER 4.0.23.1

		public IAbleToBeRecentData Recent
		{
			get
			{
				// The getter casts to IAbleToBeRecentData, so any object stored in this role must
				// implement that interface or the cast throws.
				return (IAbleToBeRecentData)GetMemberValue(RoleRecent);
			}
			set
			{
				SetMemberValue(RoleRecent, value);
			}
		}

		public IUserOptionsData UserOptions
		{
			get
			{
				return (IUserOptionsData)GetMemberValue(RoleUserOptions);
			}
			set
			{
				SetMemberValue(RoleUserOptions, value);
			}
		}

		#endregion
	}
}
