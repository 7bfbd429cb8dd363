/*
 * Wraps a stored core object as a lane definition with a type, permissions, a nature string, an
 * owning business process and collections of process items and lanes. The static handles pick
 * members of the runtime class by fixed positions 0 to 5, the same ones ILaneDefinitionDataProxy
 * reads from the interface, and the instance properties hand those handles to GetMemberValue and
 * SetMemberValue. Both enum properties are written as int and read back through int and uint
 * before the enum conversion.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Tickets;
using Welletec.RDM.Verification;
namespace Welletec.Polynom.Wrapper.Tickets
{
    public class LaneDefinitionData : CoreObject, ILaneDefinitionData
    {
          /// <summary>
          /// Protected, so only this class and its subclasses can call it; every argument passes
          /// unchanged to CoreObject.
          /// </summary>
          protected LaneDefinitionData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = default, ObjectState state = ObjectState.Loaded) : base(objectManager, cls, identifier, storageType, state)
                { }

        public void Delete()
        {
            // All removal logic lives in the base PrivateDelete.
            this.PrivateDelete();
        }

        public static IRunTimeClass RunTimeClass()
        {
            // Looked up by CLR type rather than by GUID as the proxies do, and repeated on every
            // handle read.
            return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(LaneDefinitionData));
        }

        public static IRunTimeAttribute AttributeLaneDefinitionType
        {
            // Positions 0 to 2 are attributes; a role there would make the cast throw.
            get { return (IRunTimeAttribute)RunTimeClass().AllMembers[0]; }
        }
        public static IRunTimeAttribute AttributePermissions
        {
            get { return (IRunTimeAttribute)RunTimeClass().AllMembers[1]; }
        }
        public static IRunTimeAttribute AttributeNature
        {
            get { return (IRunTimeAttribute)RunTimeClass().AllMembers[2]; }
        }
        /// <summary>Имя роли Lanes в модели.</summary>
        public const string LanesRTEName = "Lanes";

        /// <summary>
        /// Position 3 is the first role, directly after the three attributes.
        /// </summary>
        public static IRunTimeRole RoleLanes
        {
            get { return (IRunTimeRole)RunTimeClass().AllMembers[3]; }
        }
        public static IRunTimeRole RoleBusinessProcessItems
        {
            get { return (IRunTimeRole)RunTimeClass().AllMembers[4]; }
        }
        public static IRunTimeRole RoleBusinessProcess
        {
            get { return (IRunTimeRole)RunTimeClass().AllMembers[5]; }
        }
        public LaneDefinitionType LaneDefinitionType
		{
			// The stored object is unboxed as int, which throws InvalidCastException if it is not
			// a boxed int and NullReferenceException if it is null, then reinterpreted as uint; in
			// an unchecked context a stored -1 reaches the enum conversion as 4294967295.
			get { return (LaneDefinitionType)(uint)(int)this.GetMemberValue(AttributeLaneDefinitionType); }
			// Written as int to match the unboxing in the getter.
			set { this.SetMemberValue(AttributeLaneDefinitionType, (int)value); }
		}
		public string Nature
		{
			get { return (string)this.GetMemberValue(AttributeNature); }
			set { this.SetMemberValue(AttributeNature, value); }
		}
		public LanePermissions Permissions
		{
			// Same int and uint round trip as LaneDefinitionType, so the bit pattern is kept: an
			// int -1 comes back with all 32 bits set.
			get { return (LanePermissions)(uint)(int)this.GetMemberValue(AttributePermissions); }
			set { this.SetMemberValue(AttributePermissions, (int)value); }
		}
		public IBusinessProcessDefinitionData BusinessProcess
		{
			// Typed as IBusinessProcessDefinitionData, the interface BusinessProcessDefinitionData
			// implements; single-valued, so it has a setter.
			get { return (IBusinessProcessDefinitionData)this.GetMemberValue(RoleBusinessProcess); }
			set { this.SetMemberValue(RoleBusinessProcess, value); }
		}
		public ICoreObjectWrapperCollection<IBusinessProcessItemDefinitionData> BusinessProcessItems
		{
			// Read-only collection role; items are added or removed through the returned
			// collection.
			get { return (ICoreObjectWrapperCollection<IBusinessProcessItemDefinitionData>)this.GetMemberValue(RoleBusinessProcessItems); }
		}
		public ICoreObjectWrapperCollection<ILaneData> Lanes
		{
			// Elements are ILaneData, not ILaneDefinitionData, so this collection holds a
			// different interface than BusinessProcessDefinitionData.Lanes.
			get { return (ICoreObjectWrapperCollection<ILaneData>)this.GetMemberValue(RoleLanes); }
		}
    }
}
